// Stand-in for the maker's framework: achievements of the platform's game service (plain: none is sent).
public class GameEngineGameCenter : GameEngineSingleton<GameEngineGameCenter>
{
    public void UnlockAchievement(string achievementId)
    {
    }
}
