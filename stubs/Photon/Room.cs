// Stand-in for Photon PUN (classic API): the room the client is in, its players and custom properties.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room
{
    internal readonly Dictionary<int, PhotonPlayer> players = new Dictionary<int, PhotonPlayer>();
    internal int masterClientId;

    public int PlayerCount => players.Count;
    public int MaxPlayers { get; set; }
    public bool IsOpen { get; set; } = true;
    public Hashtable CustomProperties { get; } = new Hashtable();

    internal Room(RoomOptions options, PhotonPlayer master)
    {
        MaxPlayers = options.MaxPlayers;
        if (options.CustomRoomProperties != null) CustomProperties.Merge(options.CustomRoomProperties);
        players[master.ID] = master;
        masterClientId = master.ID;
    }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        CustomProperties.Merge(propertiesToSet);
        PhotonNetwork.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
    }
}
