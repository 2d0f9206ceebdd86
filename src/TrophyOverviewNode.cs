using System;
using UnityEngine;
using UnityEngine.UI;

public class TrophyOverviewNode : MonoBehaviour
{
    public Text labelName;
    public Text labelState;
    public Image imageTrophy;
    public Image imageSelected;
    public TrophyOverviewDefinition trophyOverviewDefinition;
    public Action<TrophyOverviewNode> onClicked;
    public int count;
    public int unlocked;

    private bool _isSelected;

    public bool isSelected
    {
        get { return _isSelected; }
        set
        {
            _isSelected = value;
            imageSelected.gameObject.SetActive(value);
        }
    }

    public void SetTrophyOverviewDefinition(TrophyOverviewDefinition definition)
    {
        trophyOverviewDefinition = definition;
        labelName.text = definition.categoryName.ToUpper();
        imageTrophy.sprite = definition.spriteTrophy;
    }

    public void OnClicked()
    {
        if (onClicked != null)
            onClicked(this);
    }
}
