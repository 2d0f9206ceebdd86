public enum GameMode
{
    Tutorial,
    FastGame,
    Event,
    Shootout,
    Season,
    League,
    Worldcup,
    Online,
    QuickGame,
    Count,
}
