// Stand-in for Photon PUN (classic API): a player of the room, with the custom properties set on it.
// The local player's properties go to the others in the room through its client.
using System.Text.Json.Nodes;
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    internal PhotonClient client;
    public readonly bool IsLocal;
    public int ID { get; internal set; }
    public string NickName { get; set; } = string.Empty;
    public Hashtable CustomProperties { get; } = new Hashtable();
    public bool IsMasterClient => client?.room != null && client.room.masterClientId == ID;

    public PhotonPlayer(bool isLocal, int actorID)
    {
        IsLocal = isLocal;
        ID = actorID;
    }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        CustomProperties.Merge(propertiesToSet);
        if (IsLocal && client != null)
            client.Send(new JsonObject { ["op"] = "playerProps", ["props"] = PhotonCodec.EncodeTable(propertiesToSet) });
    }
}
