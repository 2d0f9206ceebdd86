/// <summary>
/// Menu whose SetChallengeRequest returns true for any request given.
/// </summary>
public class MenuChallengeRequest : Menu
{
    public bool SetChallengeRequest(GameEngineChallengeRequest request)
    {
        return true;
    }
}
