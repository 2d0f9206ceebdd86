public class PlayerAccountTitleDataXPQuickGame
{
	public float InitialXP;
	public float MinStatsDifference;
	public float MaxStatsDifference;
	public float MinStatsDifferenceFactor;
	public float MaxStatsDifferenceFactor;
	public float[] FactorDifficulty;
}
