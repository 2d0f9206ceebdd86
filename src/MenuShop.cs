/*
 * Runs the shop menu. Each category node's button opens that node's shop panel, and the "items
 * available" badges are refreshed whenever a category opens or items or account data change. The
 * shop panel calls back here. A purchase pushes a reward popup whose text depends on the item
 * category. A shortfall pushes an out-of-coins popup that can jump to the matching currency
 * category. Account and re-login handlers are added in OnMenuOpened and removed in OnMenuClose and
 * OnMenuClosing. The offerwall handler is added in OnMenuOpen and removed in OnMenuClose.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class MenuShop : Menu, GameEngineShopItemInterface
{
    public ShopCategoryOverview shopCategoryOverview;
    public MenuOutOfCoinsPopup menuOutOfCoinsPopup;
    public GameEngineShopPanel showPanelItems;
    public Menu menuGameModeSelect;
    public Menu menuMain;
    public Text labelHeader;
    public Text labelHeaderSmall;
    public Button buttonBack;
    public GameEngineShopCategoryPanel prefabCategoryItem;
    /// <summary>
    /// Set by ShowCategoryFromNode; OnItemsChanged makes it the navigation-up target of the first
    /// item tiles.
    /// </summary>
    public ShopCategoryNode selectedCategoryNode;
    public Dialog prefabDialog;
    /// <summary>
    /// Reset to false on every OnMenuOpening; while true, the purchase popup's default button runs
    /// MenuBackAfterCollect.
    /// </summary>
    public bool doMenuBackAfterCollect;
    public float fadeNodesDelay = 0.03f;
    public float fadeNodesTime = 0.2f;

    public override void Awake()
    {
        base.Awake();

        // Passing this menu as the panel's interface routes purchase and insufficient-funds events
        // back to the ShopItemInterface methods below.
        showPanelItems.menuManager = menuManager;
        showPanelItems.menuShopInterface = this;
        showPanelItems.onItemsChanged = OnItemsChanged;

        foreach (ShopCategoryNode node in shopCategoryOverview.shopCategoryNodes)
        {
            Button button = node.GetComponent<Button>();
            // The C# foreach variable is fresh per iteration, so each listener captures its own
            // node.
            button.onClick.AddListener(() =>
            {
                GameEngineSingleton<GameEngineAudio>.Instance.Click();
                ShowCategoryFromNode(node);
            });
        }
    }

    public void UpdateCategories()
    {
        // Nodes without a badge panel are skipped.
        foreach (ShopCategoryNode node in shopCategoryOverview.shopCategoryNodes)
        {
            if (node.panelItemsAvailable != null)
            {
                // The badge is hidden first, so it ends up shown only if one of the checks below
                // passes.
                node.panelItemsAvailable.gameObject.SetActive(false);

                List<string> onlyCategories = new List<string>();
                onlyCategories.Add(node.storeID);
                // The badge shows if any item in this node's store alone can be bought with cash
                // virtual currency.
                if (GameEngineSingleton<PlayerAccount>.Instance.CanPurchaseAnyItemWithCashVirtualCurrency(onlyCategories))
                {
                    node.panelItemsAvailable.gameObject.SetActive(true);
                }

                // It also shows if any listed item has availableInSeconds of 0; break stops at the
                // first such item because the badge is already on.
                if (node.itemsForAvailableSign != null)
                {
                    foreach (GameEngineItemDefinition itemDefinition in node.itemsForAvailableSign)
                    {
                        if (itemDefinition.availableInSeconds == 0)
                        {
                            node.panelItemsAvailable.gameObject.SetActive(true);
                            break;
                        }
                    }
                }
            }
        }
    }

    public void ShowCategoryFromNode(ShopCategoryNode node, string categoryOverride = "")
    {
        node.shopPanel.gameObject.SetActive(true);
        labelHeader.text = node.headerText;
        labelHeaderSmall.text = node.headerTextSmall;
        selectedCategoryNode = node;
        node.shopPanel.SelectStore(node.storeID);
        // An empty override falls back to the node's own comma-separated categories. For example,
        // ("", categories "Coins,Cash") rebuilds with "Coins,Cash".
        node.shopPanel.Rebuild(categoryOverride != string.Empty ? categoryOverride : node.categories);

        // Badges are refreshed after each category switch.
        UpdateCategories();
    }

    public void ShowCategoryButtonFromNode(ShopCategoryNode node, bool visible)
    {
        node.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Makes every category button visible, then opens each node whose categories contain the given
    /// one. If several match, each is opened in turn, so the last match sets the headers and
    /// selectedCategoryNode.
    /// </summary>
    public void ShowCategoryFor(string category)
    {
        foreach (ShopCategoryNode node in shopCategoryOverview.shopCategoryNodes)
        {
            ShowCategoryButtonFromNode(node, true);

            if (GameEngineMisc.CommaSeparatedStringMatches(node.categories, category))
            {
                ShowCategoryFromNode(node);
            }
        }
    }

    /// <summary>
    /// Opens the matching nodes with the optional override and hides the buttons of all the others.
    /// Matching buttons keep their current visibility.
    /// </summary>
    public void OnlyShowCategoryFor(string category, string categoryOverride = "")
    {
        foreach (ShopCategoryNode node in shopCategoryOverview.shopCategoryNodes)
        {
            if (GameEngineMisc.CommaSeparatedStringMatches(node.categories, category))
            {
                ShowCategoryFromNode(node, categoryOverride);
            }
            else
            {
                ShowCategoryButtonFromNode(node, false);
            }
        }
    }

    /// <summary>
    /// Maps the currency codes CN, CA and EN to the categories Coins, Cash and Energy; any other
    /// code opens nothing.
    /// </summary>
    public void ShowCurrency(string currency, string subHeaderText = null)
    {
        if (currency == "CN")
        {
            ShowCategoryFor("Coins");
        }
        else if (currency == "CA")
        {
            ShowCategoryFor("Cash");
        }
        else if (currency == "EN")
        {
            ShowCategoryFor("Energy");
        }

        // This runs after the category opens, so it replaces the small header that
        // ShowCategoryFromNode set. For example, ("CA", "INSUFFICIENT CASH") opens Cash and then
        // shows that sub-header.
        if (subHeaderText != null)
        {
            labelHeaderSmall.text = subHeaderText;
        }
    }

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();

        doMenuBackAfterCollect = false;

        // Each opening starts on CharacterPack with all category buttons visible again, which
        // undoes any hiding by OnlyShowCategoryFor.
        ShowCategoryFor("CharacterPack");
    }

    public override void OnMenuOpen()
    {
        GameEngineSingleton<Items>.Instance.AccountForReward(RewardConditionType.OpenedRewardMenu);

        base.OnMenuOpen();

        // Removed again in OnMenuClose.
        GameEngineAds.OnHideOfferwall += OnWillHideOfferwall;
    }

    public override void OnMenuClose()
    {
        GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated -= OnAccountInfoUpdated;
        GameEngineAds.OnHideOfferwall -= OnWillHideOfferwall;

        base.OnMenuClose();
    }

    public override void OnMenuClosed()
    {
        showPanelItems.Clean();

        base.OnMenuClosed();
    }

    public override void OnMenuClosing()
    {
        base.OnMenuClosing();

        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
    }

    /// <summary>
    /// Re-login happens only while the shop is open, is the current menu and shows no spinner;
    /// otherwise the event is ignored.
    /// </summary>
    public void OnReLoginRequired()
    {
        if (this.IsOpen && menuManager.CurrentMenu == this && !this.spinnerActive)
        {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuMain);
        }
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();

        // Both subscriptions are paired with removals: the account update in OnMenuClose, the
        // re-login in OnMenuClosing.
        GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated += OnAccountInfoUpdated;
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;

        notificationsEnabled = true;
    }

    public override void UpdateAutoplay()
    {
        base.UpdateAutoplay();

        // Random.Range with ints excludes 100, so 5 of the 100 values pass and each call has a 5%
        // chance to press back.
        if (UnityEngine.Random.Range(0, 100) < 5)
        {
            OnBackClicked();
        }
    }

    /// <summary>
    /// Account changes such as balances can change what is affordable, so items and badges are both
    /// refreshed.
    /// </summary>
    public void OnAccountInfoUpdated()
    {
        showPanelItems.UpdateItems();
        UpdateCategories();
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.BackMenu();
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    public void SimulateReward(int type)
    {
    }

    public void OnItemsChanged()
    {
        // Navigation is rebuilt only while the items panel is active.
        if (!showPanelItems.isActiveAndEnabled)
        {
            return;
        }

        showPanelItems.RebuildNavigation();

        // Every child that is a category node links down into the item scroll view; other children
        // are skipped.
        foreach (Transform child in shopCategoryOverview.transform)
        {
            ShopCategoryNode node = child.GetComponent<ShopCategoryNode>();
            if (node != null)
            {
                showPanelItems.scrollView.SetNavigationDown(node.transform);
            }
        }

        if (selectedCategoryNode != null)
        {
            // Up to three item tiles link up to the selected node. With 2 tiles, Min(3, 2) = 2
            // links both; with 10 tiles, only the first 3 are linked.
            for (int i = 0; i < Math.Min(3, showPanelItems.scrollView.content.childCount); i++)
            {
                showPanelItems.scrollView.SetNavigationUp(showPanelItems.scrollView.content.GetChild(i).transform, selectedCategoryNode.GetComponent<Selectable>());
            }
        }

        UpdateCategories();
    }

    public void ShopItemInterfaceOnItemPurchased(GameEngineShopItem item)
    {
        RewardButton rewardButton = null;
        bool isPack = false;

        // The popup is pushed before its text is filled in. The callback captures the rewardButton
        // variable rather than its current value, so if it runs after the switch it sees the
        // button set in the CharacterPack case.
        menuManager.PushMenu(menuManager.menuRewardPopup, null, () => {
            if (rewardButton != null)
            {
                GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = rewardButton.gameObject;
            }
        });

        switch (item.storeItem.itemDefinition.itemCategory)
        {
            case "Coins":
            case "Cash":
                menuManager.menuRewardPopup.labelTitle.text = "BALANCE PIMPED!";
                menuManager.menuRewardPopup.labelDescription.text = "Let's get awesome stuff in the item shop now!";
                break;

            case "Energy":
                menuManager.menuRewardPopup.labelTitle.text = "NEW " + Defs.kEnergyNamePlural.ToUpper() + "!";
                menuManager.menuRewardPopup.labelDescription.text = "Ready for the next game!";
                // Energy counts as a pack only when the item is Purchasable; Pass always counts as
                // one.
                if (item.storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.Purchasable)
                {
                    isPack = true;
                }
                break;

            case "Pass":
                menuManager.menuRewardPopup.labelTitle.text = "NEW " + item.storeItem.itemDefinition.itemName + "!";
                menuManager.menuRewardPopup.labelDescription.text = "Ready for the next games!";
                isPack = true;
                break;

            case "CharacterPack":
                menuManager.menuRewardPopup.labelTitle.text = "YOU GOT NEW PLAYERS";
                menuManager.menuRewardPopup.labelDescription.text = "Let's rock the next games!";

                // Pops the popup first, then switches to the team editor on its ChangePlayers tab.
                rewardButton = menuManager.menuRewardPopup.AddButton("OPEN TEAM MANAGER", () =>
                {
                    GameEngineSingleton<GameEngineAudio>.Instance.Click();

                    menuManager.PopMenu();

                    menuManager.ShowMenu(menuManager.menuTeamEditor);
                    menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
                });


                break;

            default:
                menuManager.menuRewardPopup.labelTitle.text = "YOU GOT IT";
                menuManager.menuRewardPopup.labelDescription.text = "Let's rock the next games!";
                break;
        }

        if (doMenuBackAfterCollect)
        {
            menuManager.menuRewardPopup.buttonDefault.onClicked = MenuBackAfterCollect;
        }

        menuManager.menuRewardPopup.enableAnimation = false;

        // For packs, the item's own ID is inserted at the front of its bundle list so
        // ShowPurchasedItem shows it with the bundled items.
        if (isPack)
        {
            item.storeItem.itemDefinition._catalogItem.Bundle.BundledItems.Insert(0, item.storeItem.itemDefinition.itemID);
        }

        menuManager.menuRewardPopup.ShowPurchasedItem(item.storeItem.itemDefinition);

        // Remove deletes the first occurrence, which is the ID inserted at index 0, so the catalog
        // bundle list is restored after display.
        if (isPack)
        {
            item.storeItem.itemDefinition._catalogItem.Bundle.BundledItems.Remove(item.storeItem.itemDefinition.itemID);
        }
    }

    /// <summary>
    /// Pops the reward popup, then goes back from the menu beneath it.
    /// </summary>
    public void MenuBackAfterCollect(RewardButton rewardButton)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.PopMenu();
        menuManager.BackMenu();
    }

    public void ShopItemInterfaceOnInsufficientFunds(GameEngineShopItem item, string currency, int amount)
    {
        menuManager.PushMenu(menuOutOfCoinsPopup);
        // The popup gets the shortfall, not the price: an amount of 500 against a balance of 320
        // shows 180. Its callback opens the matching currency category with an "insufficient"
        // sub-header; unknown codes do nothing.
        menuOutOfCoinsPopup.Show(currency, amount - GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance(currency), () => {
            if (currency == "CN")
            {
                ShowCurrency(currency, "INSUFFICIENT COINS");
            }
            else if (currency == "CA")
            {
                ShowCurrency(currency, "INSUFFICIENT CASH");
            }
            else if (currency == "EN")
            {
                ShowCurrency(currency, "INSUFFICIENT " + Defs.kEnergyNamePlural.ToUpper());
            }
        });
    }

    public Menu ShopItemInterfaceGetShopHostingMenu()
    {
        return this;
    }

    public void OnWillHideOfferwall()
    {
        // The notice appears only while this menu is open and the menu manager's menuItems is the
        // current menu.
        if (!IsOpen)
        {
            return;
        }

        if (GameEngineMenuManager.menuManager.CurrentMenu != GameEngineMenuManager.menuManager.menuItems)
        {
            return;
        }

        // Builds a one-button information dialog: the right button is hidden with no handler, and
        // closing counts as the left button.
        Dialog dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();
        dialog.labelHeader.text = "FREE OFFERS";
        dialog.labelButtonLeft.text = "GOT IT";
        dialog.labelTitle.text = "It might take up to 15 minutes to receive your reward when completing a free offer. You will get notified once your reward is ready";
        dialog.panelButtonRight.gameObject.SetActive(false);
        dialog.onRightButton = null;
        dialog.initialSelectedGameObject = dialog.panelButtonLeft;
        dialog.onCloseIsLeft = true;

        // The current-menu check is repeated, together with menuItems.IsOpen, just before the
        // dialog is pushed.
        if (GameEngineMenuManager.menuManager.CurrentMenu == GameEngineMenuManager.menuManager.menuItems && GameEngineMenuManager.menuManager.menuItems.IsOpen)
        {
            GameEngineMenuManager.menuManager.PushMenu(dialog);
        }
    }
}
