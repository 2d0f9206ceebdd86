public class PlayerAccountTitleDataXPDivision
{
	public float InitialXP;
	public float MinStats;
	public float MaxStats;
	public float MinStatsFactor;
	public float MaxStatsFactor;
	public float[] FactorDifficulty;
}
