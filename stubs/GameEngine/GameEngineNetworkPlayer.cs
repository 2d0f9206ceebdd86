// Stand-in for the maker's framework: a player of the network room, made for each Photon player.
public class GameEngineNetworkPlayer
{
    public enum ConnectionState
    {
        Connected,
        Disconnected
    }

    public PhotonPlayer photonPlayer;
    public int id;
    public string name;
    public string playFabId;
    public ConnectionState connectionState = ConnectionState.Connected;
}
