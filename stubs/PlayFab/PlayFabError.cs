// Stand-in for the PlayFab client SDK: the error a refused call reports.
namespace PlayFab
{
    public class PlayFabError
    {
    }
}
