/*
 * Fills an online player card, using the local account when networkPlayer is null and the given
 * network player otherwise. A logged-out local user is shown as OFFLINE with a default rank and no
 * flag. In every case the country flag is shown only if a sprite was found for the country code,
 * and the timer label is reset.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
#pragma warning disable 0168

public class PlayerInfoOnline : MonoBehaviour
{
    public Image imagePlayerProfile;
    public RankStatus rankStatus;
    public Image imageCountry;
    public TextMeshProUGUI labelTime;
    public Text labelName;
    public Text labelBet;
    public SpeechBubble speechBubble;

    public void SetPlayerDetails(NetworkPlayer networkPlayer)
    {


        if (networkPlayer == null)
        {
            if (!PlayerAccount.Instance.IsUserLoggedIn())
            {
                // When logged out, the profile image and bet label are left as they were.
                labelName.text = "OFFLINE";
                rankStatus.SetRank();
                imageCountry.gameObject.SetActive(false);
            }
            else
            {
                labelName.text = PlayerAccount.Instance.userProfile.userDisplayName;
                // The rank comes from the account's XP through the game's rank definition.
                RankInfo currentRankInfo =
                    GameProfile.Instance.rankDefinition.GetRankInfo(
                        PlayerAccount.Instance.userProfile.xp);
                rankStatus.SetRank(currentRankInfo);
                imagePlayerProfile.sprite = PlayerAccount.Instance.userProfile.userProfilePicture;
                imageCountry.sprite = GameProfile.Instance.countryFlags.GetFlagForCountryCode(
                    PlayerAccount.Instance.userProfile.userCountryCode);
                imageCountry.gameObject.SetActive(imageCountry.sprite != null);
                // "N0" gives grouped digits with no decimals, e.g. 12500 becomes "12,500" in an
                // English culture.
                labelBet.text = GameProfile.Instance.selectedBet.ToString("N0");
            }
        }
        else
        {
            labelName.text = networkPlayer.name;
            rankStatus.SetRank(networkPlayer.rank);
            imagePlayerProfile.sprite = networkPlayer.spriteProfilePicture;
            imageCountry.sprite = GameProfile.Instance.countryFlags.GetFlagForCountryCode(
                networkPlayer.location);
            imageCountry.gameObject.SetActive(imageCountry.sprite != null);
            labelBet.text = networkPlayer.bet.ToString("N0");
        }

        // Runs on every branch, so each refresh restarts the displayed time.
        labelTime.text = "00:00";
    }
}
