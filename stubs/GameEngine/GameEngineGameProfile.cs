// Stand-in for the maker's framework: the base of the game's profile (the scene's settings object).
public class GameEngineGameProfile<T> : GameEngineSingleton<T> where T : GameEngineGameProfile<T>
{
    public bool isDebugBuild;
    public bool presentationMode;
}
