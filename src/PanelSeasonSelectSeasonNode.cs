/*
 * One entry in the division list, showing logo, upper-cased name and detail, and an XP label; it
 * keeps its definition for lookups.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonSelectSeasonNode : MonoBehaviour
{
    public Image imageDivisionLogo;
    public Text labelDivisionName;
    public Text labelDivisionDetail;
    public Text labelXP;

    public DivisionDefinition divisionDefinition;
    public Button button;

    public void SetDivision(DivisionDefinition division, int xp)
    {
        imageDivisionLogo.sprite = division.logo;
        labelDivisionName.text = division.seasonName.ToUpper();
        labelDivisionDetail.text = division.info.ToUpper();
        // For an xp of 50 the label reads "+50XP".
        labelXP.text = "+" + xp + "XP";

        divisionDefinition = division;
    }

    public void Awake()
    {

    }

}
