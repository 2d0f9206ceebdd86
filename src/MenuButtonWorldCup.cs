/*
 * World cup button that stores the world cup mode definition as the selected game mode before the
 * base click runs, and sets its autoplay weight to 30 after base start.
 */
using UnityEngine.UI;

/// <summary>
/// Menu button for the worldcup.
/// </summary>
public class MenuButtonWorldCup : MenuButton
{
    public Text labelHeader;

    public override void Start()
    {
        base.Start();
        autoPlayWeight = 30;
    }

    public override void OnClicked()
    {
        GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = GameEngineSingleton<GameProfile>.Instance.GetGameModeDefinition(GameMode.Worldcup);
        base.OnClicked();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
