/*
 * Shows the start view for a division. While the season manager reports the division locked, it
 * shows a video view with the unlock text instead. Nothing happens in UpdatePanel or IsLocked
 * until SetDivisionDefinition has set a division.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonStart : MonoBehaviour
{
	public RectTransform panelStart;
	public RectTransform panelVideo;
	public Text labelVideo;
	public Text labelStartInfo;

	public DivisionDefinition divisionDefinition;

	public void SetDivisionDefinition(DivisionDefinition _divisionDefinition)
	{
		divisionDefinition = _divisionDefinition;

		labelStartInfo.text = divisionDefinition.seasonInfo;

        UpdatePanel();
    }

    public void UpdatePanel()
    {
        // With no division set, the panel keeps whatever views are active.
        if (divisionDefinition == null) return;

        if (GameEngineSingleton<SeasonManager>.Instance.isSeasonLocked(divisionDefinition) == true)
        {
            panelVideo.gameObject.SetActive(true);
            panelStart.gameObject.SetActive(false);

            // The unlock text is fetched again on each call, so calling UpdatePanel after a change
            // refreshes it.
            labelVideo.text = GameEngineSingleton<SeasonManager>.Instance.getUnlockString(divisionDefinition);
        }
        else
        {
            panelVideo.gameObject.SetActive(false);
            panelStart.gameObject.SetActive(true);

            labelStartInfo.text = divisionDefinition.seasonInfo;
        }
    }

    /// <summary>
    /// A running season counts as unlocked even if the manager also reports it locked; with no
    /// division the answer is false.
    /// </summary>
    public bool IsLocked()
    {
        if (divisionDefinition == null) return false;

        if (GameEngineSingleton<SeasonManager>.Instance.isSeasonRunning(divisionDefinition) == true)
        {
            return false;
        }

        if (GameEngineSingleton<SeasonManager>.Instance.isSeasonLocked(divisionDefinition) == true)
        {
            return true;
        }

        return false;
    }
}
