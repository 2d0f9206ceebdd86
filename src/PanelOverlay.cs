/*
 * Shows a team banner over the screen with a logo, a main line and an optional sub line, animated
 * in and out. It starts hidden, and Visible reports whether it is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelOverlay : MonoBehaviour
{
    public Image imageTeamLogo;
    public Text labelTextMain;
    public Text labelTextSub;
    public Animator animator;

    public void Awake()
    {
        gameObject.SetActive(false);
    }

    public bool Visible()
    {
        return gameObject.activeSelf;
    }

    public void Show(TeamDefinition team, string textMain, string textSub = null, float autoHide = -1)
    {
        // A Show call while the banner is already visible is ignored entirely, text included.
        if (Visible()) return;

        gameObject.SetActive(true);
        animator.Play("PanelOverlayShow");

        team.SetTeamLogo(imageTeamLogo.GetComponent<GameEngineSpriteResource>());
        labelTextMain.text = textMain;
        if (textSub != null)
        {
            labelTextSub.text = textSub;
            labelTextSub.gameObject.SetActive(true);
        }
        else
        {
            labelTextSub.gameObject.SetActive(false);
        }

        // The default of -1 keeps the banner up until Close is called; any other value schedules
        // Close after that many seconds.
        if (autoHide != -1)
        {
            Invoke("Close", autoHide);
        }
        // Drops any Hide left over from an earlier Close, so it cannot deactivate the panel that
        // was just shown.
        CancelInvoke("Hide");
    }

    public void Close()
    {
        animator.Play("PanelOverlayHide");
        // The one-second delay lets the hide animation play before the object is deactivated.
        Invoke("Hide", 1.0f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
