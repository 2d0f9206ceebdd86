// Stand-in for Photon PUN (classic API): the room the client is in, its players and custom properties.
// Changes made here go to the server when the client is online.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using ExitGames.Client.Photon;

public class Room
{
    readonly PhotonClient client;
    internal readonly Dictionary<int, PhotonPlayer> players = new Dictionary<int, PhotonPlayer>();
    internal int masterClientId;
    bool open = true;

    public int PlayerCount => players.Count;
    public int MaxPlayers { get; set; }
    public Hashtable CustomProperties { get; } = new Hashtable();

    public bool IsOpen
    {
        get => open;
        set
        {
            open = value;
            client.Send(new JsonObject { ["op"] = "roomOpen", ["open"] = value });
        }
    }

    internal Room(PhotonClient client, int maxPlayers, int masterClientId)
    {
        this.client = client;
        MaxPlayers = maxPlayers;
        this.masterClientId = masterClientId;
    }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        CustomProperties.Merge(propertiesToSet);
        client.Send(new JsonObject { ["op"] = "roomProps", ["props"] = PhotonCodec.EncodeTable(propertiesToSet) });
        client.Callback("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
    }
}
