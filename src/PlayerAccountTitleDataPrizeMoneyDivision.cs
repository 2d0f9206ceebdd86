public class PlayerAccountTitleDataPrizeMoneyDivision
{
	public float InitialPrizeMoney;
	public int Rounder;
	public float MinStats;
	public float MaxStats;
	public float MinStatsFactor;
	public float MaxStatsFactor;
	public float[] FactorDifficulty;
}
