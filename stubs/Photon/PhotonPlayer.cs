// Stand-in for Photon PUN (classic API): a player of the room, with the custom properties set on it.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    public readonly bool IsLocal;
    public int ID { get; internal set; }
    public string NickName { get; set; } = string.Empty;
    public Hashtable CustomProperties { get; } = new Hashtable();
    public bool IsMasterClient => PhotonNetwork.room != null && PhotonNetwork.room.masterClientId == ID;

    public PhotonPlayer(bool isLocal, int actorID)
    {
        IsLocal = isLocal;
        ID = actorID;
    }

    public void SetCustomProperties(Hashtable propertiesToSet) => CustomProperties.Merge(propertiesToSet);
}
