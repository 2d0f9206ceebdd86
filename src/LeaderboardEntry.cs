/*
 * Displays one leaderboard row and forwards clicks on it. OnClicked plays the click sound and then
 * invokes onClicked if it is assigned. UpdateProfile fills the avatar and country flag from
 * avatarURL and country, so both are set before it is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour
{
    public Action onClicked;
    public Text                labelRank;
    public Text                labelName;
    public Text                labelScore;
    public GameEnginePlayerAccountCurrencyLabelRepresentation labelCurrency;
    public Image               imageProfile;
    public Image               imageCountry;
    
    public string              avatarURL;
    public string              country;
    
    public RankStatus          rankStatus;
    
    public Image panelBackground;

    public void OnClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        if(onClicked != null) onClicked();
    }

    public void SetAvatarSprite(Sprite sprite)
    {
        // The profile image becomes visible only once a sprite arrives, and a missing image
        // reference is skipped.
        if(imageProfile != null)
        {
            imageProfile.gameObject.SetActive(true);
            imageProfile.sprite = sprite;
        }
    }

    public void UpdateProfile(GameEnginePlayerAccountLeaderboardEntry leaderboardEntry = null)
    {
        // With no avatar URL the image is left untouched. A sprite cached on the passed entry is
        // reused; otherwise the URL goes to GetAvatarFromURL. A non-null result is shown and
        // stored on the entry so later calls skip the fetch, and a null result changes nothing.
        if(!string.IsNullOrEmpty(avatarURL))
        {
            if(leaderboardEntry != null && leaderboardEntry.avatarSprite != null)
            {
                SetAvatarSprite(leaderboardEntry.avatarSprite);
            }
            else
            {
                GameEnginePlayerAccount<PlayerAccount>.GetAvatarFromURL(avatarURL, delegate(Sprite result)
                                                                        {
                                                                            if(result != null)
                                                                            {
                                                                                SetAvatarSprite(result);

                                                                                if(leaderboardEntry != null)
                                                                                {
                                                                                    leaderboardEntry.avatarSprite = result;
                                                                                }
                                                                            }
                                                                        });
            }
        }
                  
        // The flag is set and shown on every call, whether or not there is an avatar URL.
        imageCountry.sprite = GameEngineSingleton<GameProfile>.Instance.countryFlags.GetFlagForCountryCode(country);
        imageCountry.gameObject.SetActive(true);
    }
}
