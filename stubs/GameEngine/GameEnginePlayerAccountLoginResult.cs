// Stand-in for the maker's framework: what a login reports to the account's hooks.
public class GameEnginePlayerAccountLoginResult
{
    public string playFabId;
    public bool newlyCreated;
}
