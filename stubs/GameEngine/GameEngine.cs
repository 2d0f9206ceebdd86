// Stand-in for the maker's framework: the engine object, with the screen it is on and the build's switches.
public class GameEngine : GameEngineSingleton<GameEngine>
{
    public static GameEngineBuildConfiguration buildConfiguration = new GameEngineBuildConfiguration();

    public string location;
}

public class GameEngineBuildConfiguration
{
    public bool HasFriendSupport = true;
    public bool isFacebookSDKSupported;
}
