public class PlayerAccountTitleDataNetwork
{
	public bool ShowPlayerCount;
	public float PhotonBackgroundTimeout;
}
