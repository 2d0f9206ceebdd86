public enum TrophyUnlock
{
    GoalsOverall,
    GoalsInGame,
    WinsOverall,
    WinGame,
    WinsDaily,
    WinDivision,
    Master,
}
