/*
 * One friends-list row: UpdateProfile loads the avatar when a Facebook ID is set, then refreshes
 * status. UpdateOnlineStatus maps chatFriend.onlineStatus to a red, yellow (playing) or green dot
 * and sets the challenge label. It plays a sound when a friend stops playing or an invited friend
 * is found online, clearing the invite. Without a chatFriend the dot keeps its previous color.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendEntry : MonoBehaviour
{
	public	Text			labelName;
	public	Image			imageProfile;
		
	public	string			facebookID;
	public	string			playerID;

	public	Button			buttonRemove;
	public	Button			buttonViewProfile;
	public	Button			buttonChallenge;
	public	Text			labelChallenge;

	public	Image			imageOnlineStatus;

    public 	bool			invited;
	public	bool			wasOffline	= false;
	public	bool			wasPlaying	= false;
	public	AudioClip		audioClipCameOnline;

	public	GameEngineChatFriend		chatFriend;

	public void UpdateProfile()
	{
		if (facebookID != null) 
		{
			GameEnginePlayerAccount<PlayerAccount>.GetUserFacebookAvatar(facebookID, (result) =>
			{
				if (result != null && imageProfile != null) imageProfile.sprite = result;
			});
		}

		UpdateOnlineStatus();
	}

	public void UpdateOnlineStatus()
	{
		bool	callback = false;

		if (imageOnlineStatus == null) return;

		if (chatFriend != null)
		{
			imageOnlineStatus.color = Color.red;

			if (IsOnline())
			{
				if (IsPlaying())
				{
					wasPlaying = true;
					imageOnlineStatus.color = Color.yellow;
				}
				else
				{
					if (wasPlaying)
					{
						wasPlaying = false;
						callback = true;
					}

					imageOnlineStatus.color = Color.green;
				}

				if (labelChallenge != null) labelChallenge.text = "CHALLENGE";
				if (invited)
				{
					callback	= true;
					invited		= false;
				}
			}
			else
			{
				wasOffline = true;
				if (labelChallenge != null) labelChallenge.text = "INVITE";
				// An invite to an offline friend shows WAITING... instead of INVITE.
				if (invited && labelChallenge != null)  labelChallenge.text = "WAITING...";
			}
		}

		if (callback) GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(audioClipCameOnline, true, 1);
	}

	public bool IsOnline()
	{
		// Any status above 0 counts as online; status 3 also counts as playing.
		if (chatFriend != null) return (chatFriend.onlineStatus > 0);
		return false;
	}

	public bool IsPlaying()
	{
		if (chatFriend != null) return (chatFriend.onlineStatus == 3);
		return false;
	}
}
