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
    Count,
    // The quick-game tile's mode is the fast game that Game plays.
    QuickGame = FastGame,
}
