public class PlayerAccountTitleDataPrizeMoneyQuickGame
{
	public float InitialPrizeMoney;
	public int Rounder;
	public float MinStatsDifference;
	public float MaxStatsDifference;
	public float MinStatsDifferenceFactor;
	public float MaxStatsDifferenceFactor;
	public float[] FactorDifficulty;
}
