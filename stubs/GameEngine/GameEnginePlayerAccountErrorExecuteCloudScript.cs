// Stand-in for the maker's framework: a cloud script call that failed or could not be made.
using PlayFab;

public class GameEnginePlayerAccountErrorExecuteCloudScript : GameEnginePlayerAccountError
{
    public string functionName;

    public GameEnginePlayerAccountErrorExecuteCloudScript(string functionName, string message, PlayFabError playFabError = null) : base(message, playFabError)
    {
        this.functionName = functionName;
    }
}
