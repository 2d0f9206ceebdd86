// The menu scene's shop and team editor as the Unity scene held them: the shop's category buttons and item
// panel with its item prefab, the reward and out-of-coins popups' buttons, and the team editor's tabs,
// league and team panels, player editor, character shop, download panel and their button and input wiring.
// MenuScene calls Build before it fills the rest of the inspector references.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class ShopScene
{
    public static void Build(MenuShop shop, MenuRewardPopup reward, MenuOutOfCoinsPopup outOfCoins, MenuTeamEditor editor, Transform prefabs)
    {
        var attribute = SceneBuilder.Add<PanelAttributeCharacter>("prefabAttribute", prefabs);
        attribute.label = SceneBuilder.Label(attribute.transform, "label", "");
        attribute.labelValue = SceneBuilder.Label(attribute.transform, "labelValue", "");

        // The shop: one button per category over the item panel; each category names its item classes.
        shop.labelHeader = SceneBuilder.Label(shop.transform, "labelHeader", "");
        shop.labelHeaderSmall = SceneBuilder.Label(shop.transform, "labelHeaderSmall", "");
        shop.showPanelItems = ShopPanel<GameEngineShopItem>(shop.transform, "panelItems", SceneBuilder.Add<GameEngineScrollView>("scrollView", shop.transform), attribute, prefabs);
        shop.shopCategoryOverview = SceneBuilder.Add<ShopCategoryOverview>("shopCategoryOverview", shop.transform);
        shop.shopCategoryOverview.shopCategoryNodes = new[]
        {
            ("categoryPlayers", "PLAYERS", "CharacterPack", "PLAYER PACKS"),
            ("categoryCoins", "COINS", "Coins", "MORE COINS"),
            ("categoryCash", "CASH", "Cash", "MORE CASH"),
            ("categoryEnergy", "ENERGY", "Pass,Energy", Defs.kEnergyNamePlural.ToUpper() + " AND PASSES"),
        }.Select(c =>
        {
            var node = SceneBuilder.Create(c.Item1, shop.shopCategoryOverview.transform, typeof(RectTransform), typeof(Image), typeof(Button)).AddComponent<ShopCategoryNode>();
            SceneBuilder.Label(node.transform, "label", c.Item2);
            node.storeID = c.Item3.Split(',')[0];
            node.categories = c.Item3;
            node.headerText = c.Item2;
            node.headerTextSmall = c.Item4;
            node.shopPanel = shop.showPanelItems;
            node.panelItemsAvailable = (RectTransform)SceneBuilder.Label(node.transform, "panelItemsAvailable", "AVAILABLE").transform;
            return node;
        }).ToArray();

        reward.buttonDefault = SceneBuilder.Button(reward.transform, "buttonCollect", null, null).gameObject.AddComponent<RewardButton>();
        reward.buttonDefault.GetComponent<Button>().onClick.AddPersistentListener(reward.buttonDefault, "OnClicked");
        reward.buttonDefault.label = SceneBuilder.Label(reward.buttonDefault.transform, "label", "COLLECT");
        outOfCoins.labelAmount = SceneBuilder.Add<GameEnginePlayerAccountCurrencyLabelRepresentation>("labelAmount", outOfCoins.transform);
        outOfCoins.labelAmount.label = SceneBuilder.Label(outOfCoins.labelAmount.transform, "label", "");
        SceneBuilder.Button(outOfCoins.transform, "buttonGetMore", outOfCoins, "OnGetMoreClicked", "GET MORE");
        SceneBuilder.Button(outOfCoins.transform, "buttonClose", outOfCoins, "OnCloseClicked", "CLOSE");

        // The team editor's tabs and buttons.
        editor.labelHeader = SceneBuilder.Label(editor.transform, "labelHeader", "");
        editor.buttonEditLeague = SceneBuilder.Button(editor.transform, "buttonEditLeague", editor, "OnEditLeagueClicked", "LEAGUE");
        editor.buttonEditTeam = SceneBuilder.Button(editor.transform, "buttonEditTeam", editor, "OnEditTeamClicked", "TEAM");
        editor.buttonEditPlayer = SceneBuilder.Button(editor.transform, "buttonEditPlayer", editor, "OnEditPlayersClicked", "PLAYERS");
        editor.buttonChangePlayer = SceneBuilder.Button(editor.transform, "buttonChangePlayer", editor, "OnChangePlayersClicked", "GET PLAYERS");
        editor.buttonResetTeam = SceneBuilder.Button(editor.transform, "buttonResetTeam", editor, "OnResetTeamClicked", "RESET TEAM");
        editor.buttonResetLeague = SceneBuilder.Button(editor.transform, "buttonResetLeague", editor, "OnResetLeagueClicked", "RESET LEAGUE");
        SceneBuilder.Button(editor.transform, "buttonPlayerEditor", editor, "OnPlayerEditorClicked", "PLAYER EDITOR");

        // Edit league: the league strip, the league's name, logo, ball and league-kit download.
        var leagues = editor.panelEditLeagues = SceneBuilder.Add<PanelEditLeagues>("panelEditLeagues", editor.transform);
        leagues.panelLeagueSelect = LeagueSelect(leagues.transform, "leaguesEditLeague", prefabs);
        leagues.imageLeagueLogo = Image(leagues.transform, "imageLeagueLogo");
        leagues.inputLeagueName = Input(leagues.transform, "inputLeagueName", leagues, "OnLeagueNameEdited");
        leagues.buttonLogo = SceneBuilder.Button(leagues.transform, "buttonLeagueLogo", leagues, "OnLeagueLogoEditClicked", "LOGO");
        leagues.buttonBall = SceneBuilder.Button(leagues.transform, "buttonLeagueBall", leagues, "OnLeagueBallEditClicked", "BALL");
        leagues.buttonConfiguration = SceneBuilder.Button(leagues.transform, "buttonLeagueKit", leagues, "OnDownloadConfigurationClicked", "LEAGUE KIT");

        // Edit team: the league strip and the teams of the league, one card each.
        var teams = editor.panelEditTeams = SceneBuilder.Add<PanelEditTeams>("panelEditTeams", editor.transform);
        teams.panelLeagueSelect = LeagueSelect(teams.transform, "leaguesEditTeam", prefabs);
        teams.panelTeamSelect = SceneBuilder.Create("panelTeamSelect", teams.transform, typeof(RectTransform), typeof(Selectable), typeof(GameEngineFocusable)).AddComponent<PanelEditTeam>();
        teams.panelTeamSelect.scrollView = SceneBuilder.SnapScrollView(teams.panelTeamSelect.transform, "teams");
        teams.panelTeamSelect.nodes = teams.panelTeamSelect.scrollView.content;
        var teamNode = teams.panelTeamSelect.prefabPanelEditTeamNode = SceneBuilder.Add<PanelEditTeamNode>("prefabPanelEditTeamNode", prefabs);
        teamNode.imageTeamLogo = Image(teamNode.transform, "imageTeamLogo");
        teamNode.inputTeamName = Input(teamNode.transform, "inputTeamName", teamNode, "OnTeamNameEdited");
        teamNode.inputTeamAbbreviation = Input(teamNode.transform, "inputTeamShort", teamNode, "OnTeamNameShortEdited");
        teamNode.buttonLogo = SceneBuilder.Button(teamNode.transform, "buttonTeamLogo", teamNode, "OnTeamLogoEditClicked", "LOGO");
        teamNode.buttonTeamHome = SceneBuilder.Button(teamNode.transform, "buttonHomeKit", teamNode, "OnDownloadKitHomeClicked", "HOME KIT");
        teamNode.buttonTeamAway = SceneBuilder.Button(teamNode.transform, "buttonAwayKit", teamNode, "OnDownloadKitAwayClicked", "AWAY KIT");
        teamNode.button = SceneBuilder.Button(teamNode.transform, "buttonTeamCard", null, null);
        SceneBuilder.Fill(teamNode);
        // Set by the code when the menu opens: the scene holds none (the templates stand in until then).
        editor.selectedTeam = teamNode;
        editor.selectedLeagueEditTeam = editor.selectedLeagueEditLeague = teams.panelLeagueSelect.prefabPanelTeamLeagueSelectLeagueNode;

        // Edit players: the chosen player's name and number.
        editor.panelEditPlayer = SceneBuilder.Add<PanelEditPlayer>("panelEditPlayer", editor.transform);
        editor.panelEditPlayer.inputPlayerName = Input(editor.panelEditPlayer.transform, "inputPlayerName", editor.panelEditPlayer, "OnPlayerNameEdited");
        editor.panelEditPlayer.inputPlayerNo = Input(editor.panelEditPlayer.transform, "inputPlayerNo", editor.panelEditPlayer, "OnPlayerNoEdited");

        // Get players: the characters for the chosen slot, bought with the buy button and put in with deploy.
        var change = editor.panelChangePlayers ? editor.panelChangePlayers : editor.panelChangePlayers = SceneBuilder.Add<PanelChangePlayers>("panelChangePlayers", editor.transform);
        change.labelPlayerName = SceneBuilder.Label(change.transform, "labelPlayerName", "");
        var characters = change.shopPanel ? change.shopPanel.snapScrollView : SceneBuilder.SnapScrollView(change.transform, "characters");
        change.shopPanel = ShopPanel<ShopItemCharacter>(change.transform, "shopPanel", characters, attribute, prefabs, change.shopPanel);
        var character = (ShopItemCharacter)change.shopPanel.prefabShopItem;
        character.labelOwnCount = SceneBuilder.Label(character.transform, "labelOwnCount", "");
        character.buttonArea = SceneBuilder.Button(character.transform, "buttonArea", editor, "OnChangePlayerNodeClicked");
        SceneBuilder.Fill(character);
        var swipe = SceneBuilder.Create("panelTeachSwipe", change.transform, typeof(RectTransform), typeof(Animator)).AddComponent<PanelTeachSwipe>();
        swipe.imageFinger = Image(swipe.transform, "imageFinger");
        editor.buttonDeployPlayer = SceneBuilder.Button(change.transform, "buttonDeployPlayer", editor, "OnChangePlayerClicked", "DEPLOY");
        var touch = SceneBuilder.Create("panelTeachTouch", editor.buttonDeployPlayer.transform, typeof(RectTransform), typeof(Animator)).AddComponent<PanelTeachTouch>();
        touch.images = new[] { Image(touch.transform, "imageFinger") };
        // The teaching fingers wait until the editor gives them a delay.
        swipe.delay = touch.delay = -1f;
        SceneBuilder.Fill(swipe);
        SceneBuilder.Fill(touch);
        editor.panelPlayerNodes = editor.playerNodes[0].transform.parent;
        editor.playerNode1 = (RectTransform)editor.playerNodes[0].transform;
        foreach (var node in editor.playerNodes)
        {
            if (!node.GetComponent<Animator>()) node.gameObject.AddComponent<Animator>();
            node.panelAttributePrefab = attribute;
        }

        // The download panel: the typed address, download and close.
        var download = editor.panelDownload = SceneBuilder.Add<PanelDownload>("panelDownload", editor.transform);
        download.labelHeader = SceneBuilder.Label(download.transform, "labelHeader", "");
        download.labelText = SceneBuilder.Label(download.transform, "labelText", "");
        download.inputURL = Input(download.transform, "inputURL", null, null);
        download.buttonAction = SceneBuilder.Button(download.transform, "buttonDownload", editor, "OnDownloadImage", "DOWNLOAD");
        SceneBuilder.Button(download.transform, "buttonDownloadClose", editor, "OnDownloadClose", "CLOSE");
        download.panelDownloading = (RectTransform)SceneBuilder.Label(download.transform, "panelDownloading", "DOWNLOADING...").transform;
    }

    static GameEngineShopPanel ShopPanel<T>(Transform parent, string name, GameEngineScrollView scrollView, PanelAttributeCharacter attribute, Transform prefabs,
        GameEngineShopPanel panel = null) where T : GameEngineShopItem
    {
        if (panel == null) panel = SceneBuilder.Add<GameEngineShopPanel>(name, parent);
        scrollView.transform.SetParent(panel.transform, false);
        if (scrollView.content == null) scrollView.content = SceneBuilder.Create("content", scrollView.transform, typeof(RectTransform)).transform;
        panel.scrollView = scrollView;
        var item = SceneBuilder.Add<T>("prefabShopItem", prefabs);
        item.labelName = SceneBuilder.Label(item.transform, "labelName", "");
        item.labelPrice = SceneBuilder.Label(item.transform, "labelPrice", "");
        item.imageItem = Image(item.transform, "imageItem");
        item.buttonPurchase = SceneBuilder.Button(item.transform, "buttonPurchase", item, "OnPurchaseClicked", "BUY");
        item.panelAttributes = (RectTransform)SceneBuilder.Create("panelAttributes", item.transform, typeof(RectTransform)).transform;
        item.prefabAttribute = attribute;
        panel.prefabShopItem = item;
        return panel;
    }

    static PanelTeamLeagueSelectLeague LeagueSelect(Transform parent, string name, Transform prefabs)
    {
        var panel = SceneBuilder.Create(name, parent, typeof(RectTransform), typeof(Selectable), typeof(GameEngineFocusable)).AddComponent<PanelTeamLeagueSelectLeague>();
        panel.scrollView = SceneBuilder.SnapScrollView(panel.transform, "scrollView");
        panel.nodes = panel.scrollView.content;
        var node = panel.prefabPanelTeamLeagueSelectLeagueNode = SceneBuilder.Add<PanelTeamLeagueSelectLeagueNode>("prefabLeagueNode", prefabs);
        node.imageLeagueLogo = Image(node.transform, "imageLeagueLogo");
        node.button = node.imageLeagueLogo.gameObject.AddComponent<Button>();
        return panel;
    }

    static Image Image(Transform parent, string name) =>
        SceneBuilder.Create(name, parent, typeof(RectTransform), typeof(Image), typeof(GameEngineSpriteResource)).GetComponent<Image>();

    // An input field whose end of editing calls the handler, as the inspector wires it.
    static InputField Input(Transform parent, string name, UnityEngine.Object target, string method)
    {
        var input = SceneBuilder.Create(name, parent, typeof(RectTransform), typeof(InputField), typeof(GameEngineFocusable)).GetComponent<InputField>();
        if (target != null) input.onEndEdit.AddPersistentListener(target, method);
        return input;
    }
}
