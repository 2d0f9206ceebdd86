/*
 * Team editor button that, after the base click handling, switches the opened menu to its
 * change-players tab; the cast requires menuToOpen to be a MenuTeamEditor.
 */
using UnityEngine.UI;

/// <summary>
/// Menu button for the team editor.
/// </summary>
public class MenuButtonTeamEditor : MenuButton
{
    public Text labelHeader;

    public override void Start()
    {
        base.Start();
    }

    public override void OnClicked()
    {
        base.OnClicked();
        ((MenuTeamEditor)menuToOpen).ShowTab(MenuTeamEditor.Tab.ChangePlayers);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
