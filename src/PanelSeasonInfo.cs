/*
 * Shows a division's logo, info line and season name; SetDivision copies each field and
 * upper-cases both texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonInfo : MonoBehaviour
{
    public Image imageDivisionLogo;
    public Text labelDivisionName;
    public Text labelDivisionInfo;

    public void SetDivision(DivisionDefinition division)
    {
        imageDivisionLogo.sprite = division.logo;
        labelDivisionInfo.text = division.info.ToUpper();
        labelDivisionName.text = division.seasonName.ToUpper();
    }
}
