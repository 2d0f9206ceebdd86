using UnityEngine;

public class PanelEasyGameHint : MonoBehaviour
{
    public void Prepare()
    {
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
