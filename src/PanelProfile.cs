using UnityEngine;
using UnityEngine.UI;

public class PanelProfile : MonoBehaviour
{
    public RectTransform panelDetails;
    public Text labelStatus;
    public Text labelName;
    public Text labelXP;
    public RankStatus rankStatus;
    public Image imageProfile;
    public Image imageCountry;

    public void ShowProfile(PlayerAccountProfile profile)
    {
        labelStatus.gameObject.SetActive(false);
        panelDetails.gameObject.SetActive(true);

        labelName.text = profile.userDisplayName;
        labelXP.text = profile.xp + " XP";
        rankStatus.SetRank(GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(profile.xp));
        imageProfile.sprite = profile.userProfilePicture;
        imageCountry.sprite = GameEngineSingleton<GameProfile>.Instance.countryFlags.GetFlagForCountryCode(profile.userCountryCode);
        imageCountry.gameObject.SetActive(imageCountry.sprite != null);
    }

    public void ShowLoading()
    {
        ShowStatus("LOADING...");
    }

    public void ShowProfileNotFound()
    {
        ShowStatus("PROFILE NOT FOUND");
    }

    private void ShowStatus(string text)
    {
        panelDetails.gameObject.SetActive(false);
        labelStatus.gameObject.SetActive(true);
        labelStatus.text = text;
    }
}
