// Stand-in for the maker's framework: signing in with a Zendator ID or Facebook. No sign-in service is here:
// every sign-in is refused, and the player stays the device's guest.
using System;

public static class GameEngineSignIn
{
    public static void LoginZendatorID(string email, string password, Action onLoggedIn, Action<GameEnginePlayerAccountError> onError)
    {
        onError(new GameEnginePlayerAccountError("SIGN-IN NOT AVAILABLE"));
    }

    public static void LoginFacebook(Action onLoggedIn, Action<GameEnginePlayerAccountError> onError)
    {
        onError(new GameEnginePlayerAccountError("FACEBOOK NOT AVAILABLE"));
    }
}
