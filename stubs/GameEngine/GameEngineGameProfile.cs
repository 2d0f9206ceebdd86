// Stand-in for the maker's framework: the base of the game's profile (the scene's settings object).
// A debug build is one run with the environment variable GAME_DEBUG=1.
public class GameEngineGameProfile<T> : GameEngineSingleton<T> where T : GameEngineGameProfile<T>
{
    public bool isDebugBuild = System.Environment.GetEnvironmentVariable("GAME_DEBUG") == "1";
    public bool presentationMode;
}
