public class RankInfo {
    public int rank;
    public RankDefinition.League league;
}
