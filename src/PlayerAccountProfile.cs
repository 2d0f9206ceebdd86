using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

// A player's profile as the backend gives it: the local player's (PlayerAccount.userProfile) or another's.
public class PlayerAccountProfile
{
	public string userPlayerAccountID;
	public string userDisplayName;
	public string userCountryCode;
	public string userAvatarURL;
	public Sprite userProfilePicture;
	public UserAccountInfo userAccountInfo;
	public List<ItemInstance> userInventory;
	public Dictionary<string, int> userVirtualCurrency = new Dictionary<string, int>();
	public List<string> playedEvents = new List<string>();
	public int xp;
	public int gamesPlayed;

	public int rank
	{
		get { return GameEngineSingleton<GameProfile>.Instance.rankDefinition.xpToRank(xp); }
	}

	public int coins
	{
		get { return GetBalance("CN"); }
	}

	public int energy
	{
		get { return GetBalance("EN"); }
	}

	int GetBalance(string currency)
	{
		int balance;
		return userVirtualCurrency.TryGetValue(currency, out balance) ? balance : 0;
	}

	public bool IsFacebookAccount()
	{
		return userAccountInfo != null && userAccountInfo.FacebookInfo != null;
	}

	public bool DidPlayEvent(string eventUniqueID)
	{
		return playedEvents.Contains(eventUniqueID);
	}
}
