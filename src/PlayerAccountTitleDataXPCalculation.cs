public class PlayerAccountTitleDataXPCalculation
{
	public PlayerAccountTitleDataXPQuickGame QuickGame;
	public PlayerAccountTitleDataXPDivision Division;
	public PlayerAccountTitleDataXPOnline Online;
}
