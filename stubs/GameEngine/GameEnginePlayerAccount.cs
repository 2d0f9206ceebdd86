// Stand-in for the maker's framework: the base of the game's account (PlayerAccount). The account's state and calls
// are GameEnginePlayerAccountPlayFab's, so that both singletons are the same object.
public class GameEnginePlayerAccount<T> : GameEnginePlayerAccountPlayFab where T : GameEnginePlayerAccount<T>
{
    public static T Instance => GameEngineSingleton<T>.Instance;
}
