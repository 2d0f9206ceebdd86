/*
 * Shows a busy popup: Show sets the message and activates it, Hide deactivates it, and the image
 * spins while it is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelInfo : MonoBehaviour
{
    public Text labelText;
    public Image image;

    // Update is called once per frame
    private void Update()
    {
        // A negative z turns the image clockwise at one full turn per second, and scaling by
        // deltaTime keeps that rate steady across frame rates.
        image.transform.Rotate(new Vector3(0, 0, -360f * Time.deltaTime));
    }

    public void Show(string text)
    {
        labelText.text = text;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
