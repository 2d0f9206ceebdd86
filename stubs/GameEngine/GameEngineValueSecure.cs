// Stand-in for the maker's framework: a guarded int (kept plain here).
public class GameEngineValueSecure
{
    public int Value { get; set; }
}
