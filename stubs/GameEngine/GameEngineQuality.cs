// Stand-in for the maker's framework: the graphics quality setting, kept in the device storage (nothing is drawn).
public class GameEngineQuality : GameEngineSingleton<GameEngineQuality>
{
    public enum QualityLevel { Low, Medium, High }

    static GameEngineStorage Storage => GameEngineSingleton<GameEngineStorage>.Instance;

    public QualityLevel GetQualityLevelEnum() => (QualityLevel)Storage.plist.getInt("QualityLevel", (int)QualityLevel.High);

    public void SetQualityLevel(int level)
    {
        Storage.plist.setInt("QualityLevel", level);
        Storage.Save();
    }
}
