/*
 * Fills one player card in a matchup: SetTeam shows the team, SetPlayer the person with rank and
 * flag, and SetBet a coin stake. SetLookingForOpponent hides the team details and makes Update
 * cycle random pictures from searchPics until SetPlayer clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPlayerNode : MonoBehaviour
{
    public Image imageTeamLogo;
    public Text labelTeamName;
    public PanelTeamStats panelTeamStats;
    public Text labelPlayerName;
    public RankStatus rankStatus;
    public Image imagePlayer;
    public Image imageCountry;
    private bool lookingForOpponent = false;
    /// <summary>
    /// Seconds until the next random picture, refilled by ShowRandomUserPic.
    /// </summary>
    private float timeBeforeNextSearchPic = 0;
    public Sprite[] searchPics;
    public GameEnginePlayerAccountCurrencyLabelRepresentation labelBet;

    public void SetTeam(TeamDefinition team, PlayerDefinition[] playerDefinition = null)
    {
        team.SetTeamLogo(imageTeamLogo.GetComponent<GameEngineSpriteResource>());
        labelTeamName.text = team.nameTeam;
        // The stats panel is optional here and is skipped when it is not assigned.
        if (panelTeamStats != null)
        {
            panelTeamStats.gameObject.SetActive(true);
            panelTeamStats.SetTeamDefinition(team, playerDefinition);   
        }
        imageTeamLogo.gameObject.SetActive(true);
        labelTeamName.gameObject.SetActive(true);

        // Team, player and search changes all hide the bet, so SetBet must be called after them
        // for a stake to show.
        labelBet.gameObject.SetActive(false);
    }

    public void SetBet(int bet)
    {
        labelBet.SetVirtualCurrency("CN", bet);
        labelBet.gameObject.SetActive(true);
    }

    public void SetPlayer(string name, int rank, Sprite profileImage, string countryCode)
    {
        labelPlayerName.text = name;
        rankStatus.SetRank(rank);
        imagePlayer.sprite = profileImage;
        var flag = GameEngineSingleton<GameProfile>.Instance.countryFlags.GetFlagForCountryCode(countryCode);
        // A country code with no known flag hides the flag image rather than leaving an earlier
        // flag in place.
        if (flag == null)
        {
            imageCountry.gameObject.SetActive(false);
        }
        else
        {
            imageCountry.gameObject.SetActive(true);
            imageCountry.sprite = flag;
        }
        // Stops the search animation, so Update no longer overwrites the profile picture.
        lookingForOpponent = false;
        labelBet.gameObject.SetActive(false);
    }

    public void SetLookingForOpponent()
    {
        rankStatus.SetRank();
        imageCountry.gameObject.SetActive(false);
        panelTeamStats.gameObject.SetActive(false);
        imageTeamLogo.gameObject.SetActive(false);
        labelTeamName.gameObject.SetActive(false);
        labelPlayerName.text = "SEARCHING...";
        lookingForOpponent = true;
        labelBet.gameObject.SetActive(false);
        ShowRandomUserPic();
    }

    public void ShowRandomUserPic()
    {
        // The integer overload of Random.Range excludes its upper bound, so the index runs from 0
        // to Length minus 1.
        var user = Random.Range(0, searchPics.Length);
        imagePlayer.sprite = searchPics[user];
        timeBeforeNextSearchPic = 0.075f;
    }

    public void Update()
    {
        if (!lookingForOpponent)
            return;

        // At 0.075 seconds per picture, this swaps roughly thirteen pictures a second.
        timeBeforeNextSearchPic -= Time.deltaTime;
        if (timeBeforeNextSearchPic <= 0)
        {
            ShowRandomUserPic();
        }
    }
}
