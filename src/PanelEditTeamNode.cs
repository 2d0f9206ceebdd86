/*
 * Lets the player edit one team's display name and abbreviation in a panel row. SetTeam binds a
 * TeamDefinition, fills the fields and wires controller navigation, and UpdateTeam later redraws
 * from that same definition. Edits typed into the fields are written straight back into the bound
 * definition and then reported through onTeamEdited. The logo and kit buttons only raise their
 * callbacks. SetTeam must run before any other handler, because every one of them dereferences
 * teamDefinition.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelEditTeamNode : MonoBehaviour
{
    public Image imageTeamLogo;
    public InputField inputTeamName;
    public InputField inputTeamAbbreviation;
    public TeamDefinition teamDefinition;
    public Button button;
    public Action onTeamEdited;
    public Action onTeamLogoEdit;
    public Action onDownloadKitHome;
    public Action onDownloadKitAway;
    public Button buttonLogo;
    public Button buttonTeamHome;
    public Button buttonTeamAway;

    public PanelTeamStats panelTeamStats;

    /// <summary>
    /// focusUp and focusDown are the controls above and below this row. The name field gets only
    /// the upward link and the abbreviation field only the downward one, while the three buttons
    /// get both.
    /// </summary>
    public void SetTeam(TeamDefinition team, Selectable focusUp, Selectable focusDown)
    {
        team.SetTeamLogo(imageTeamLogo.GetComponent<GameEngineSpriteResource>());
        inputTeamName.text = team.nameTeam;
        inputTeamAbbreviation.text = team.nameShort;
        panelTeamStats.SetTeamDefinition(team, null);

        teamDefinition = team;

        inputTeamName.GetComponent<GameEngineFocusable>().SetNavigationUp(focusUp);
        inputTeamAbbreviation.GetComponent<GameEngineFocusable>().SetNavigationDown(focusDown);

        buttonLogo.GetComponent<GameEngineFocusable>().SetNavigationUp(focusUp);
        buttonLogo.GetComponent<GameEngineFocusable>().SetNavigationDown(focusDown);
        buttonTeamAway.GetComponent<GameEngineFocusable>().SetNavigationUp(focusUp);
        buttonTeamAway.GetComponent<GameEngineFocusable>().SetNavigationDown(focusDown);
        buttonTeamHome.GetComponent<GameEngineFocusable>().SetNavigationUp(focusUp);
        buttonTeamHome.GetComponent<GameEngineFocusable>().SetNavigationDown(focusDown);
    }

    public void UpdateTeam()
    {
        teamDefinition.SetTeamLogo(imageTeamLogo.GetComponent<GameEngineSpriteResource>());
        // Text is reassigned only when it differs from the definition, so an unchanged field is
        // left as it is.
        if (inputTeamName.text != teamDefinition.nameTeam)
        {
            inputTeamName.text = teamDefinition.nameTeam;
        }
        if (inputTeamAbbreviation.text != teamDefinition.nameShort)
        {
            inputTeamAbbreviation.text = teamDefinition.nameShort;
        }
        panelTeamStats.SetTeamDefinition(teamDefinition, null);

        // Deactivating both fields after a refresh leaves neither of them with edit focus.
        inputTeamName.DeactivateInputField();
        inputTeamAbbreviation.DeactivateInputField();
    }

    public void OnTeamNameEdited()
    {
        // Whatever the field holds, including an empty string, is stored without checks before
        // listeners are told.
        teamDefinition.nameTeam = inputTeamName.text;
        inputTeamName.DeactivateInputField();

        if (onTeamEdited != null)
            onTeamEdited();
    }

    public void OnTeamNameShortEdited()
    {
        teamDefinition.nameShort = inputTeamAbbreviation.text;
        inputTeamAbbreviation.DeactivateInputField();

        if (onTeamEdited != null)
            onTeamEdited();
    }

    public void OnTeamLogoEditClicked()
    {
        if (onTeamLogoEdit != null)
            onTeamLogoEdit();
    }

    public void Awake()
    {
    }

    public void OnDownloadKitAwayClicked()
    {
        if (onDownloadKitAway != null)
            onDownloadKitAway();
    }

    public void OnDownloadKitHomeClicked()
    {
        if (onDownloadKitHome != null)
            onDownloadKitHome();
    }
}
