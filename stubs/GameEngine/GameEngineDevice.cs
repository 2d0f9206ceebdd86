// Stand-in for the maker's framework: facts about the device (not a TV box here).
public class GameEngineDevice : GameEngineSingleton<GameEngineDevice>
{
    public bool IsAndroidTV() => false;
}
