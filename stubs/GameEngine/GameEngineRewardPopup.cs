// Stand-in for the maker's framework: the popup showing a reward or purchase, with its default button
// (closes the popup unless the caller sets another action) and buttons the caller adds (named after their label:
// "OPEN TEAM MANAGER" is buttonOpenTeamManager).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineRewardPopup : GameEngineMenu
{
    public Text labelTitle;
    public Text labelDescription;
    public Text labelItemName;
    public Image imageItem;
    public RewardButton buttonDefault;
    public bool enableAnimation = true;

    readonly List<RewardButton> addedButtons = new List<RewardButton>();

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();
        enableAnimation = true;
        buttonDefault.onClicked = rewardButton =>
        {
            GameEngineSingleton<GameEngineAudio>.Instance.Click();
            menuManager.PopMenu();
        };
    }

    public override void OnMenuClosed()
    {
        base.OnMenuClosed();
        foreach (RewardButton rewardButton in addedButtons) Destroy(rewardButton.gameObject);
        addedButtons.Clear();
    }

    public RewardButton AddButton(string label, Action onClick)
    {
        RewardButton rewardButton = Instantiate(buttonDefault.gameObject, buttonDefault.transform.parent).GetComponent<RewardButton>();
        rewardButton.name = "button" + string.Concat(label.Split(' ').Where(word => word != "").Select(word => word[0] + word.Substring(1).ToLower()));
        rewardButton.label.text = label;
        rewardButton.onClicked = button => onClick();
        addedButtons.Add(rewardButton);
        return rewardButton;
    }

    public void ShowPurchasedItem(GameEngineItemDefinition itemDefinition)
    {
        labelItemName.text = itemDefinition.itemName;
        imageItem.sprite = itemDefinition.itemSprite;
    }
}
