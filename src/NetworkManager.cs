using System;
using System.Collections;
using System.Collections.Generic;

#if PLATFORM_ANDROID
using NativeSocialShare;
#endif

using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class NetworkManager : GameEngineNetworkManager<NetworkManager>, ExitGames.Client.Photon.Chat.IChatClientListener
{
	public NetworkPlayer opponentPlayer = null;
    public RankDefinition rankDefinition = null;

    public bool isRevenge = false;
    public string revengeRoomName = null;
    public int revengeNr = 0;

    public string cachedRevengeMessage = null;

    public bool disconnectedInGame = false;
    
    public override void Awake()
    {
        base.Awake();
    }

    public override void PlayerAccountChanged()
    {
        base.PlayerAccountChanged();
    }

    public void ConnectWithPlayerAccount(bool forceReconnect = false)
    {
        if (!GameEngineSingleton<NetworkManager>.Instance.IsConnectedAndReady())
            GameEngineSingleton<NetworkManager>.Instance.Connect();

        GameEngineSingleton<NetworkManager>.Instance.ConnectChat(
            GameEngineSingleton<PlayerAccount>.Instance.userProfile.userPlayerAccountID);
    }

    void PrepareMatch()
    {
        this.Reset();

        PhotonNetwork.playerName = GameEngineSingleton<PlayerAccount>.Instance.userProfile.userDisplayName;
        string profilePictureString = GameEngineMisc.TextureToString(
            GameEngineSingleton<PlayerAccount>.Instance.userProfile.userProfilePicture.texture,
            TextureFormat.RGB24, true, 30000);

        int rank = GameEngineSingleton<GameProfile>.Instance.rankDefinition.xpToRank(
            GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);

        string avatarURL = GameEngineSingleton<PlayerAccount>.Instance.GetLocalUserAvatarURL();


        ExitGames.Client.Photon.Hashtable cp = new ExitGames.Client.Photon.Hashtable
        {
            {"Rank", rank},
            {"ProfileImage", profilePictureString == null ? string.Empty : profilePictureString},
            {"AvatarURL", avatarURL == null ? string.Empty : avatarURL},
            {"Location", GameEngineSingleton<PlayerAccount>.Instance.userProfile.userCountryCode},
            {"Bet", GameEngineSingleton<GameProfile>.Instance.selectedBet},
            {"PlayFabId", GameEngineSingleton<PlayerAccount>.Instance.userProfile.userAccountInfo.PlayFabId}
        };

        
        cp.Add("Team", GameEngineSingleton<GameProfile>.Instance.selectedTeam1.uniqueID);

        for (int i = 0; i < 11; i++)
        {
            PlayerDefinition playerDefinition = GameEngineSingleton<GameProfile>.Instance.selectedTeam1.players[i];

            cp.Add("Player" + i + "Name", playerDefinition.playerName);
            cp.Add("Player" + i + "No", playerDefinition.no.ToString());
			cp.Add("Player"+i+"Default", playerDefinition.defaultCharacterDefinition.itemID);
			cp.Add("Player"+i+"Purchased", playerDefinition.purchasedCharacterDefinition == null ? string.Empty : playerDefinition.purchasedCharacterDefinition.itemID);
        }

        PhotonNetwork.player.SetCustomProperties(cp);
    }

	RoomOptions GetCustomRoomOptions()
    {
        int localRank = GameEngineSingleton<GameProfile>.Instance.rankDefinition.xpToRank(
            GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp);
        
        return new RoomOptions
        {
            CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { {"C0", localRank} }
        };
    }

	public void JoinRoom(string room)
	{
		this.PrepareMatch();

        RoomOptions roomOptions = GetCustomRoomOptions();
        roomOptions.MaxPlayers = 2;
        roomOptions.IsVisible = false;
        
        PhotonNetwork.JoinOrCreateRoom(room, roomOptions, null);
	}

    public void FindRoom(int minRank, int maxRank)
    {
        this.PrepareMatch();

        minRank = Mathf.Max(minRank, 0);
        maxRank = Mathf.Min(maxRank, rankDefinition.maxRank);

        string sqlLobbyFilter = "(C0 >= " + minRank + " AND C0 <= " + maxRank + ")";
        PhotonNetwork.JoinRandomRoom(null, 2, MatchmakingMode.FillRoom, null, sqlLobbyFilter, null);
    }

    public bool IsMultiPlayer(bool testConnected=false)
	{
        if (localPlayer == null)
            return false;

        if (testConnected)
            return IsConnectedAndReady();

        return true;
	}

	public void CreateRoom()
	{
		this.PrepareMatch();
        
        UnityEngine.Random.seed = DateTime.Now.Second;

        RoomOptions roomOptions = GetCustomRoomOptions();
        roomOptions.CustomRoomPropertiesForLobby = new string[] {"C0"};
		GameEngineSingleton<NetworkManager>.Instance.CreateRoom(null, 2, null, roomOptions);
	}

    public override void Reset()
    {
        base.Reset();

        opponentPlayer = null;
        isRevenge = false;
        cachedRevengeMessage = null;
        disconnectedInGame = false;
    }

    public bool IsRoomActiveAndFull()
    {
        return PhotonNetwork.room != null && PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers;
    }

	public override void OnNetworkPlayerJoined (NetworkPlayer player)
	{
        string profilePictureString = null;
        string avatarURL = null;

        Sprite spriteProfilePicture = GameEngineSingleton<PlayerAccount>.Instance.userDefaultProfilePicture;

        var props = player.photonPlayer.CustomProperties;
        if (props != null)
        {
            player.location 			= props["Location"] as string;
            if (props["Rank"] is int)
                player.rank 			= (int)props["Rank"];
            if (props["Bet"] is int)
                player.bet				= (int)props["Bet"];

            string avatarURLProperty = props["AvatarURL"] as string;
            if (!string.IsNullOrEmpty(avatarURLProperty))
                avatarURL = avatarURLProperty;

            string profileImageProperty = props["ProfileImage"] as string;
            if (!string.IsNullOrEmpty(profileImageProperty))
            {
                profilePictureString 	= profileImageProperty;

                Texture2D profilePicture = GameEngineMisc.StringToTexture(profilePictureString);
                if (profilePicture != null)
                {
                    spriteProfilePicture = Sprite.Create(
                        profilePicture,
                        new Rect(0, 0, profilePicture.width, profilePicture.height),
                        new Vector2(0, 0));
                }
            }

            player.playFabId = props["PlayFabId"] as string;

            string teamId = props["Team"] as string;
            player.teamDefinition = teamId == null ? null : GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(teamId);

            if (player != localPlayer && player.teamDefinition != null)
            {
				// Create a copy of the team...
                GameEngineSingleton<GameProfile>.Instance.selectedTeam2 = GameObject.Instantiate(player.teamDefinition);
                player.teamDefinition = GameEngineSingleton<GameProfile>.Instance.selectedTeam2;

                for (int i = 0; i < 11; i++)
                {
				player.teamDefinition.players[i].playerName = props["Player" + i + "Name"] as string;
				int playerNo;
				if (Int32.TryParse(props["Player" + i + "No"] as string, out playerNo))
				player.teamDefinition.players[i].no = playerNo;

                    string defaultItemID = props["Player" + i + "Default"] as string;
					CharacterDefinition defaultCharacter = String.IsNullOrEmpty(defaultItemID) ? null : GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(defaultItemID) as CharacterDefinition;
					if (defaultCharacter != null)
					player.teamDefinition.players[i].defaultCharacterDefinition = defaultCharacter;
                        
                                                    
                    string purchasedItemID = props["Player" + i + "Purchased"] as string;
                        
					if (!String.IsNullOrEmpty(purchasedItemID))
					player.teamDefinition.players[i].purchasedCharacterDefinition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(purchasedItemID) as CharacterDefinition;
                }
            }
        }
            
		if (player != localPlayer)
		{
			opponentPlayer = player;
			opponentPlayer.isOpponent = true;
			opponentPlayer.spriteProfilePicture	= spriteProfilePicture;
            opponentPlayer.avatarURL = avatarURL;
		}


		// If the room is full, close it...
		if (PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers)
		{
			PhotonNetwork.room.IsOpen = false;
		}

        base.OnNetworkPlayerJoined(player);
    }

	public PlayerState GetPlayerState(PhotonView photonView)
	{
		if (photonView == null)
			return PlayerState.SinglePlayer;

		if (GameEngineSingleton<NetworkManager>.Instance.IsMultiPlayer())
		{
			if (photonView.isMine)
				return PlayerState.MultiplayerMine;
			else
				return PlayerState.MultiplayerRemote;
		}
		else
		{
			return PlayerState.SinglePlayer;
		}
	}

	public string GetNewRevengeRoomName()
	{
		return localPlayer.id + "_" + opponentPlayer.id + "_" + ++revengeNr + "_" + UnityEngine.Random.Range(0, 100000000);
	}

	public override void BuildMatchProperties(Dictionary<string, object> properties)
    {
        properties.Add("RevengeRoomName", GetNewRevengeRoomName());
    }

    public override void OnMatchPropertiesReceived()
    {
        base.OnMatchPropertiesReceived();

        revengeRoomName = matchProperties["RevengeRoomName"].ToString();
    }
}
