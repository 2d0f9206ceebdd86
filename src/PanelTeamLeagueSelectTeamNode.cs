/*
 * Shows one team in the picker. When the team is locked, the large name and stats give way to an
 * unlock panel with a reward-video button and a pass button. Watching a video records progress
 * with the team manager, redraws the node through UpdateTeam and notifies the list through
 * onVideoWatched. SetTeam stores the team and menu, so later refreshes can rebuild the node from
 * them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelTeamLeagueSelectTeamNode : MonoBehaviour
{
    public Image imageTeamLogo;
    public Text labelTeamName;
    public Text labelTeamNameSmall;
    public PanelTeamStats panelTeamStats;
    public GameObject panelUnlock;
    public Text labelVideoInfo;

    public Button button;
    public Button buttonVideo;
    public Button buttonPass;

    public TeamDefinition teamDefinition;

    public System.Action<TeamDefinition> onVideoWatched;
    public Menu menu;

    /// <summary>
    /// When showLocked is false the lock state is never shown, even for a locked team.
    /// </summary>
    public void SetTeam(TeamDefinition team, bool showLocked, Menu _menu)
    {
        menu = _menu;
        teamDefinition = team;

        team.SetTeamLogo(imageTeamLogo.GetComponent<GameEngineSpriteResource>());
        labelTeamName.text = team.nameTeam;
        labelTeamNameSmall.text = team.nameTeam;

        if (panelTeamStats != null)
        {
            panelTeamStats.SetTeamDefinition(team);
        }

        // True only when the lock display is allowed and the team manager reports the team locked;
        // the unlock text is fetched only then.
        bool showUnlocked = showLocked && GameEngineSingleton<TeamManager>.Instance.IsTeamLocked(teamDefinition);

        if (showUnlocked)
        {
            labelVideoInfo.text = GameEngineSingleton<TeamManager>.Instance.GetUnlockString(teamDefinition);
        }

        // The small name label stays visible in both states.
        labelTeamName.gameObject.SetActive(!showUnlocked);
        if (panelTeamStats != null)
        {
            panelTeamStats.gameObject.SetActive(!showUnlocked);
        }
        panelUnlock.gameObject.SetActive(showUnlocked);

        // A locked team viewed by a logged-out user gets neither button; in every other case both
        // are switched on.
        if(GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() == false && showUnlocked == true)
        {
            buttonVideo.gameObject.SetActive(false);
            buttonPass.gameObject.SetActive(false);
        }
        else
        {
            buttonVideo.gameObject.SetActive(true);
            buttonPass.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Always allows the lock display, whatever showLocked the first SetTeam used.
    /// </summary>
    public void UpdateTeam()
    {
        SetTeam(teamDefinition, true, menu);
    }

    public void Awake()
    {

    }

    /// <summary>
    /// Does nothing unless a rewarded video is ready and a menu was stored; OnVideoWatched is
    /// handed to the ads singleton as the callback.
    /// </summary>
    public void OnVideoClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        if (GameEngineSingleton<GameEngineAds>.Instance.IsRewardedVideoAvailable() == true)
        {
            if (menu != null)
            {
                GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(menu, "TeamNode", OnVideoWatched);
            }
        }
    }

    public void OnVideoWatched()
    {
        // Recording comes before the refresh so UpdateTeam reads the new lock state and unlock
        // text.
        GameEngineSingleton<TeamManager>.Instance.WatchedVideo(teamDefinition);

        UpdateTeam();

        if (onVideoWatched != null)
        {
            onVideoWatched(teamDefinition);
        }
    }

    public void OnGetPassClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // The category filter and the back flag are set on the item menu after ShowMenu has been
        // called for it.
        GameEngineMenuManager.menuManager.ShowMenu(GameEngineMenuManager.menuManager.menuItems, null);
        GameEngineMenuManager.menuManager.menuItems.OnlyShowCategoryFor("Energy", "Pass");
        GameEngineMenuManager.menuManager.menuItems.doMenuBackAfterCollect = true;
    }
}
