using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's menu manager: its menus and rewards, the start of a match or of the tutorial, and the
/// menu to open when the menu scene comes back after a match.
/// </summary>
public class MenuManager : GameEngineMenuManager
{
    public Menu menuMain;
    public MenuGameMode menuGameMode;
    public MenuTeamEditor menuTeamEditor;
    public MenuRewardPopup menuRewardPopup;
    public GameEngineItemDefinition rewardPlayedTutorial;
    public GameEngineItemDefinition rewardTrainingTeams;

    public void Start()
    {
        GameEngineMenu startMenu = menuMain;
        string returnToMenu = GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame;

        foreach (GameEngineMenu menu in FindObjectsOfType(typeof(GameEngineMenu), true))
        {
            if (menu.name == returnToMenu)
            {
                startMenu = menu;
            }
            menu.gameObject.SetActive(false);
        }

        history.AddRange(new GameEngineMenu[] { menuMain, menuGameMode });
        ShowMenu(startMenu);
    }

    public void StartGame(Menu menu, string sceneName, bool showLoading = true)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void StartTutorial(string returnMenuName)
    {
        GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;
        gameProfile.selectedGameModeDefinition = gameProfile.GetGameModeDefinition(GameMode.Tutorial);
        gameProfile.selectedTeam1 = null;
        gameProfile.selectedTeam2 = null;
        gameProfile.returnToMenuAfterGame = returnMenuName;

        StartGame(null, "Level_Stadium1");
    }
}
