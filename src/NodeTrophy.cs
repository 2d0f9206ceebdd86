using System;
using UnityEngine;
using UnityEngine.UI;

public class NodeTrophy : MonoBehaviour
{
    public Text labelHeader;
    public Text labelDescription;
    public Image imageTrophy;
    public RectTransform panelLocked;
    public TrophyDefinition trophyDefinition;
    public Action<NodeTrophy> onTrophyClicked;

    public void SetTrophy(TrophyDefinition trophy)
    {
        trophyDefinition = trophy;
        labelHeader.text = trophy.GetHeader();
        labelDescription.text = trophy.GetTrophyDescription(true, true);
        imageTrophy.sprite = trophy.itemSprite;
        panelLocked.gameObject.SetActive(!trophy.unlocked);
    }

    public void OnClicked()
    {
        if (onTrophyClicked != null)
            onTrophyClicked(this);
    }
}
