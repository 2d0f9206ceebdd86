// Stand-in for the maker's framework: what a log-out reports.
public class GameEnginePlayerAccountLogOutResult
{
}
