// Stand-in for the PlayFab client SDK: the error a refused call reports.
namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        Unknown,
        NotAuthenticated,
        AccountNotFound,
        ItemNotFound,
        WrongVirtualCurrency,
        WrongPrice,
        InsufficientFunds,
        NoRemainingUses,
        UsersAlreadyFriends,
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public int HttpCode = 400;
    }
}
