// Stand-in for the maker's framework: an account call that failed, with the backend's error where it gave one.
using PlayFab;

public class GameEnginePlayerAccountError
{
    public string message;
    public PlayFabError playFabError;

    public GameEnginePlayerAccountError(string message, PlayFabError playFabError = null)
    {
        this.message = message;
        this.playFabError = playFabError;
    }
}
