/*
 * Hides the attached CanvasGroup on enable, waits fadeInDelay seconds, then eases its alpha toward
 * full opacity each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialText : MonoBehaviour
{
    public float fadeInDelay;
    public Text labelText;
    public CanvasGroup canvasGroup;
    public Image backgroundImage;
    private float fadeInTime;

    public void OnEnable()
    {
        this.canvasGroup = GetComponent<CanvasGroup>();
        this.canvasGroup.alpha = 0;
        this.fadeInTime = 0;
    }

    public void Update()
    {
        if(this.fadeInTime < this.fadeInDelay)
        {
            this.fadeInTime += Time.deltaTime;
            // Clamping to exactly the delay is what lets the equality test below start the fade.
            if(fadeInTime > fadeInDelay)
            {
                fadeInTime = fadeInDelay;
            }
        }

        if (this.fadeInTime == this.fadeInDelay)
        {
            // Lerp by deltaTime closes part of the remaining gap each frame, so alpha approaches 1
            // without a fixed end time.
            canvasGroup.alpha = Mathf.Lerp(this.canvasGroup.alpha, 1, Time.deltaTime);
        }
    }

}
