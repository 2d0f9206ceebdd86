/*
 * A league logo button whose tint shows selection. Setting isSelected colours the logo with
 * colorSelected or colorNotSelected.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTeamLeagueSelectLeagueNode : MonoBehaviour
{
    public Image imageLeagueLogo;
    public DivisionDefinition divisionDefinition;
    public Button button;

    private bool _isSelected;
    public Color colorSelected = Color.white;
    /// <summary>
    /// The default dims the logo to 60% brightness at full opacity.
    /// </summary>
    public Color colorNotSelected = new Color(0.6f, 0.6f, 0.6f, 1f);

    public void SetLeague(DivisionDefinition league)
    {
        imageLeagueLogo.sprite = league.logo;

        divisionDefinition = league;
    }

    public bool isSelected
    {
        get { return _isSelected; }
        // Every assignment recolours the logo, even when the value does not change.
        set
        {
            _isSelected = value;
            if (_isSelected == true)
            {
                imageLeagueLogo.color = colorSelected;
            }
            else
            {
                imageLeagueLogo.color = colorNotSelected;
            }
        }
    }

    public void Awake()
    {
        // Applies the unselected tint as soon as the node exists.
        isSelected = false;
    }

    public void UpdateNode()
    {
        imageLeagueLogo.sprite = divisionDefinition.logo;
    }
}
