// Stand-in for the maker's framework: the graphics quality setting, kept (nothing is drawn).
public class GameEngineQuality : GameEngineSingleton<GameEngineQuality>
{
    public enum QualityLevel { Low, Medium, High }

    int qualityLevel = (int)QualityLevel.High;

    public QualityLevel GetQualityLevelEnum() => (QualityLevel)qualityLevel;

    public void SetQualityLevel(int level) => qualityLevel = level;
}
