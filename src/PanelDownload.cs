using UnityEngine;
using UnityEngine.UI;

public class PanelDownload : MonoBehaviour
{
    public enum DownloadType
    {
        Logo,
        LogoDivision,
        BallDivision,
        DivisionConfiguration,
        Home,
        Away
    }

    public DownloadType type;
    public Text labelHeader;
    public Text labelText;
    public InputField inputURL;
    public Button buttonAction;
    public RectTransform panelDownloading;

    public void ShowDownloading(bool downloading)
    {
        panelDownloading.gameObject.SetActive(downloading);
        inputURL.gameObject.SetActive(!downloading);
        buttonAction.gameObject.SetActive(!downloading);
    }

    public void SetText(string text)
    {
        labelText.text = text;
    }
}
