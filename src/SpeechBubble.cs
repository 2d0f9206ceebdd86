/*
 * Shows a text bubble that hides itself when a countdown set by Show runs out; the bubble starts
 * hidden because Awake clears the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeechBubble : MonoBehaviour
{
    public Text text;

    private float timeBeforeHide;

    void Awake()
    {
        text.text = string.Empty;
    }

    void Start()
    {
        // Hides the bubble unless Show has set text between Awake and Start.
        this.gameObject.SetActive(text.text != string.Empty);
    }

    void Update()
    {
        // check auto hide
        if (timeBeforeHide > 0)
        {
            // Update runs only while the object is active, so a hidden bubble's countdown pauses.
            timeBeforeHide -= Time.deltaTime;
            if (timeBeforeHide <= 0) { this.gameObject.SetActive(false); }
        }
    }

    /// <summary>
    /// The default of 999 seconds keeps the bubble up until Hide is called in most uses.
    /// </summary>
    public void Show(string message, float time = 999)
    {
        text.text = message;
        this.gameObject.SetActive(true);
        timeBeforeHide = time;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        // A negative value stops Update from counting down.
        timeBeforeHide = -1;
    }

    public bool IsActive()
    {
        return this.gameObject.GetActive();
    }
}
