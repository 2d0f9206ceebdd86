/*
 * Constants of the game. Online timers count in frames of 1/60 s.
 */
public static class Defs
{
    public const float replayTimeInSeconds = 5f;
    public const float kVolumeBallStop = 0.5f;

    public const float kOnlineMatchTime = 2f * 60f * 60f;
    public const float kTimeHeartbeat = 1f;

    public const float kDefaultGameSpeedEasy = 0f;
    public const float kDefaultGameSpeedMedium = 0f;
    public const float kDefaultGameSpeedHard = 0.05f;
    public const float kDefaultGameSpeedPro = 0.1f;

    public const string kEnergyNamePlural = "Energy";
}
