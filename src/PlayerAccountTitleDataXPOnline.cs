public class PlayerAccountTitleDataXPOnline
{
	public float InitialXP;
}
