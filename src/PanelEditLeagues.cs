using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelEditLeagues : MonoBehaviour
{
    public PanelTeamLeagueSelectLeague panelLeagueSelect;
    public DivisionDefinition divisionDefinition;
    public Image imageLeagueLogo;
    public InputField inputLeagueName;
    public Button buttonLogo;
    public Button buttonBall;
    public Button buttonConfiguration;
    public Action onLeagueEdited;
    public Action onLeagueLogoEdit;
    public Action onLeagueBallEdit;
    public Action onLeagueDownloadConfiguration;

    public void SetDivision(DivisionDefinition division)
    {
        divisionDefinition = division;
        UpdateDivision();
    }

    public void UpdateDivision()
    {
        imageLeagueLogo.sprite = divisionDefinition.logo;
        if (inputLeagueName.text != divisionDefinition.seasonName)
        {
            inputLeagueName.text = divisionDefinition.seasonName;
        }
        inputLeagueName.DeactivateInputField();
    }

    public void OnLeagueNameEdited()
    {
        divisionDefinition.seasonName = inputLeagueName.text;
        inputLeagueName.DeactivateInputField();

        if (onLeagueEdited != null)
            onLeagueEdited();
    }

    public void OnLeagueLogoEditClicked()
    {
        if (onLeagueLogoEdit != null)
            onLeagueLogoEdit();
    }

    public void OnLeagueBallEditClicked()
    {
        if (onLeagueBallEdit != null)
            onLeagueBallEdit();
    }

    public void OnDownloadConfigurationClicked()
    {
        if (onLeagueDownloadConfiguration != null)
            onLeagueDownloadConfiguration();
    }
}
