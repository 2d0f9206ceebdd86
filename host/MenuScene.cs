// Builds the menu scene "Menu" as the Unity scene held it: the game profile with its data, the account,
// the network manager, the menu manager with its header and spinner, the main menu, the game-mode hub
// with its tiles, one object per menu and popup (named after its class), the Dialog prefab, and the
// inspector references and button wiring between them. Also tells what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class MenuScene
{
    static readonly Type[] menuTypes =
    {
        typeof(MenuGameMode), typeof(MenuQuickGame), typeof(MenuGameSettings), typeof(MenuPrepareMatch), typeof(MenuMatchResult),
        typeof(MenuSeasonSelect), typeof(MenuSeasonTeamSelect), typeof(MenuOnlineTeamSelect), typeof(MenuOnlineMatch),
        typeof(MenuOnlineChallenges), typeof(MenuShop), typeof(MenuTeamEditor), typeof(MenuPlayerEditor), typeof(MenuPlayerProfile),
        typeof(MenuPlayerProfilePopup), typeof(MenuLoginZendator), typeof(MenuOptions), typeof(MenuHallOfFame),
        typeof(MenuRewardPopup), typeof(MenuOutOfCoinsPopup), typeof(MenuNotificationPopup), typeof(MenuChallengeRequest),
    };

    // Menu fields whose name does not say the menu's class.
    static readonly Dictionary<string, string> menuAliases = new Dictionary<string, string>
    {
        { "menuMain", "menuMain" }, { "menuGameModeSelect", "MenuGameMode" }, { "menuItems", "MenuShop" },
        { "MenuSeasonSelect.menuSeason", "MenuGameSettings" }, { "menuSeason", "MenuSeasonSelect" },
    };

    // The hub's tiles: header, the menu each opens, whether it is locked offline, the sliding texts.
    static readonly (Type type, string header, Type opens, bool lockIfOffline, string online, string offline)[] tiles =
    {
        (typeof(MenuButtonQuickGame), "QUICK GAME", typeof(MenuQuickGame), false, "PLAY A FRIENDLY MATCH", "PLAY A FRIENDLY MATCH"),
        (typeof(MenuButtonTutorial), "TUTORIAL", null, false, "LEARN TO PLAY", "LEARN TO PLAY"),
        (typeof(MenuButtonSeasons), "SEASONS", typeof(MenuSeasonSelect), true, "PLAY A SEASON", "ONLY ONLINE"),
        (typeof(MenuButtonLeagues), "LEAGUES", typeof(MenuSeasonSelect), true, "WIN THE LEAGUE", "ONLY ONLINE"),
        (typeof(MenuButtonWorldCup), "WORLD CUP", typeof(MenuSeasonSelect), true, "WIN THE CUP", "ONLY ONLINE"),
        (typeof(MenuButtonOnline), "ONLINE BATTLE", typeof(MenuOnlineTeamSelect), true, "PLAY AGAINST OTHERS", "ONLY ONLINE"),
        (typeof(MenuButtonDailyGame), "DAILY EVENTS", typeof(MenuOnlineChallenges), true, "NEW EVENTS EVERY DAY", "ONLY ONLINE"),
        (typeof(MenuButtonShop), "SHOP", typeof(MenuShop), true, "GET NEW STUFF", "ONLY ONLINE"),
        (typeof(MenuButtonFreeCoins), "FREE COINS", null, true, "WATCH A VIDEO", "ONLY ONLINE"),
        (typeof(MenuButtonTeamEditor), "TEAM MANAGER", typeof(MenuTeamEditor), true, "EDIT YOUR TEAMS", "ONLY ONLINE"),
        (typeof(MenuButtonHallOfFame), "HALL OF FAME", typeof(MenuHallOfFame), false, "YOUR TROPHIES", "YOUR TROPHIES"),
        (typeof(MenuButtonRanking), "PROFILE", typeof(MenuPlayerProfile), true, "RANK AND XP", "ONLY ONLINE"),
    };

    static readonly string[] handlers = { "Back", "Home", "Next", "Prev", "Edit", "TeamManager", "Video", "GetPass", "Help", "Login" };

    // Buttons whose handler is not named after them, as the scene wired them: the owner's button field,
    // the owner's handler and the button's label.
    static readonly (Type type, string button, string handler, string label)[] wired =
    {
        (typeof(MenuQuickGame), "button2Players", "On2PlayerButtonClicked", "2 PLAYERS"),
        (typeof(MenuGameSettings), "buttonPrev", "OnBackClicked", "PREV"),
        (typeof(MenuGameSettings), "buttonTeamManager", "OnEditClicked", "TEAM MANAGER"),
        (typeof(MenuPrepareMatch), "buttonPrev", "OnBackClicked", "PREV"),
        (typeof(MenuSeasonSelect), "buttonPrev", "OnBackClicked", "PREV"),
        (typeof(PanelOptions), "buttonEnergyReload", "OnReloadEnergy", "RELOAD"),
        (typeof(PanelEventNode), "buttonInfo", "OnEventStatsClicked", "INFO"),
        (typeof(MenuPlayerProfile), "buttonLinkZendatorID", "OnLinkZendatorID", "LOGIN"),
        (typeof(MenuPlayerProfile), "buttonLinkToFacebook", "OnLinkToFacebook", "LINK FACEBOOK"),
        (typeof(MenuPlayerProfile), "buttonUnlinkZendatorID", "OnUnlinkZendatorID", "LOG OUT"),
    };

    public static void Register()
    {
        SceneManager.builders["Menu"] = Build;
    }

    public static void Build()
    {
        // The game's singletons stay across scenes: built once, found again when the menu comes back.
        var profile = UnityEngine.Object.FindObjectOfType<GameProfile>(true);
        if (profile == null)
        {
            profile = SceneBuilder.Add<GameProfile>("GameProfile");
            AssetLoader.LoadGameProfile(profile);
            UnityEngine.Object.DontDestroyOnLoad(profile.gameObject);
            var account = SceneBuilder.Add<PlayerAccount>("PlayerAccount");
            account.userDefaultProfilePicture = GameEngineSpriteResource.Blank("userDefaultProfilePicture");
            UnityEngine.Object.DontDestroyOnLoad(account.gameObject);
            var network = SceneBuilder.Add<NetworkManager>("NetworkManager");
            network.rankDefinition = profile.rankDefinition;
            UnityEngine.Object.DontDestroyOnLoad(network.gameObject);
        }

        var shared = new Dictionary<Type, Component>
        {
            { typeof(GameProfile), profile },
            { typeof(PlayerAccount), UnityEngine.Object.FindObjectOfType<PlayerAccount>(true) },
            { typeof(NetworkManager), UnityEngine.Object.FindObjectOfType<NetworkManager>(true) },
        };
        SceneBuilder.shared = shared;
        var menus = new Dictionary<string, GameEngineMenu>();
        var canvas = SceneBuilder.Create("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;

        var main = SceneBuilder.Add<Menu>("menuMain", canvas);
        menus["menuMain"] = main;
        SceneBuilder.Label(main.transform, "labelTitle", "SOCCER");
        foreach (var type in menuTypes)
        {
            var menu = (GameEngineMenu)SceneBuilder.Create(type.Name, canvas, typeof(RectTransform)).AddComponent(type);
            menus[type.Name] = menu;
            shared[type] = menu;
        }
        var dialog = BuildDialog();
        shared[typeof(Dialog)] = dialog;

        // The main menu's play button opens the hub, as a tile does.
        var play = Tile(typeof(MenuButton), "buttonPlay", main.transform, "PLAY");
        play.menuToOpen = (Menu)menus["MenuGameMode"];

        var hub = (MenuGameMode)menus["MenuGameMode"];
        var buttons = new List<MenuButton>();
        foreach (var tile in tiles)
        {
            var button = Tile(tile.type, tile.type.Name, hub.transform, null);
            button.menuGameMode = hub;
            button.menuToOpen = tile.opens == null ? null : (Menu)menus[tile.opens.Name];
            button.lockIfOffline = tile.lockIfOffline;
            button.disableIfLocked = true;
            button.slidingTextOnline = tile.online;
            button.slidingTextOffline = tile.offline;
            var header = SceneBuilder.Label(button.transform, "labelHeader", tile.header);
            tile.type.GetField("labelHeader")?.SetValue(button, header);
            button.labelSlidingText = SceneBuilder.Label(button.transform, "labelSlidingText", "");
            button.panelOffline = (RectTransform)SceneBuilder.Label(button.transform, "panelOffline", "OFFLINE").transform;
            buttons.Add(button);
        }
        hub.menuButtons = buttons.ToArray();
        hub.menuMain = main;
        foreach (var button in buttons.OfType<MenuButtonDailyGame>()) button.menu = hub;
        foreach (var button in buttons.OfType<MenuButtonLeagues>())
        {
            button.menu = hub;
            button.gameMode = GameMode.League;
            button.scrollView = SceneBuilder.SnapScrollView(button.transform, "scrollView");
            foreach (var division in profile.seasonDefinitions.Where(d => d.isLeague))
            {
                var node = SceneBuilder.Add<GameModeLeagueNode>(division.name, button.scrollView.content);
                node.divisionDefinition = division;
                SceneBuilder.Fill(node);
            }
        }
        Tile(typeof(MenuButton), "buttonOptions", hub.transform, "OPTIONS").menuToOpen = (Menu)menus["MenuOptions"];

        var header_ = SceneBuilder.Add<MenuHeader>("MenuHeader", canvas);
        header_.labelCoins = SceneBuilder.Label(header_.transform, "labelCoins", "");
        var spinner = SceneBuilder.Create("Spinner", canvas, typeof(RectTransform));
        var labelSpinner = SceneBuilder.Label(spinner.transform, "labelSpinner", "");
        spinner.SetActive(false);
        shared[typeof(MenuHeader)] = header_;

        // The manager starts after the menus and their tiles, as it came after them in the scene.
        var manager = SceneBuilder.Add<MenuManager>("MenuManager");
        manager.menuMain = main;
        manager.menuGameMode = hub;
        manager.menuTeamEditor = (MenuTeamEditor)menus["MenuTeamEditor"];
        manager.menuRewardPopup = (MenuRewardPopup)menus["MenuRewardPopup"];
        manager.menuItems = (MenuShop)menus["MenuShop"];
        manager.menuHeader = header_;
        manager.spinner = spinner;
        manager.labelSpinner = labelSpinner;
        manager.rewardPlayedTutorial = AssetLoader.Asset<GameEngineItemDefinition>("Reward_PlayedTutorial");
        manager.rewardTrainingTeams = AssetLoader.Asset<GameEngineItemDefinition>("Reward_TrainingTeams");
        shared[typeof(MenuManager)] = shared[typeof(GameEngineMenuManager)] = manager;
        SceneBuilder.Fill(manager, shared);

        BuildOptions((MenuOptions)menus["MenuOptions"]);
        ((MenuPlayerEditor)menus["MenuPlayerEditor"]).playerNodes = PlayerNodes(menus["MenuPlayerEditor"].transform);
        ((MenuTeamEditor)menus["MenuTeamEditor"]).playerNodes = PlayerNodes(menus["MenuTeamEditor"].transform);
        BuildHallOfFame((MenuHallOfFame)menus["MenuHallOfFame"], profile);
        var result = (MenuMatchResult)menus["MenuMatchResult"];
        result.panelTeachSwipe = SceneBuilder.Create("panelTeachSwipe", result.transform, typeof(RectTransform), typeof(Animator)).AddComponent<PanelTeachSwipe>();
        var teamEditor = (MenuTeamEditor)menus["MenuTeamEditor"];
        teamEditor.panelChangePlayers = SceneBuilder.Add<PanelChangePlayers>("panelChangePlayers", teamEditor.transform);
        teamEditor.panelChangePlayers.shopPanel = SceneBuilder.Add<GameEngineShopPanel>("shopPanel", teamEditor.panelChangePlayers.transform);
        teamEditor.panelChangePlayers.shopPanel.scrollView = SceneBuilder.SnapScrollView(teamEditor.panelChangePlayers.shopPanel.transform, "scrollView");
        ((MenuOnlineTeamSelect)menus["MenuOnlineTeamSelect"]).gameModeDefinitionOnline = profile.GetGameModeDefinition(GameMode.Online);
        var panels = new Component[] { result.panelTeachSwipe, teamEditor.panelChangePlayers, teamEditor.panelChangePlayers.shopPanel };
        ShopScene.Build((MenuShop)menus["MenuShop"], (MenuRewardPopup)menus["MenuRewardPopup"], (MenuOutOfCoinsPopup)menus["MenuOutOfCoinsPopup"], teamEditor, SceneBuilder.Prefabs());

        foreach (var component in buttons.Append(play).Concat(panels)) SceneBuilder.Fill(component, shared);

        // Each menu's fields: menus by name, then what the inspector held; its buttons call its handlers.
        foreach (var menu in menus.Values)
        {
            LinkMenus(menu, menus);
            SceneBuilder.Fill(menu, shared);
            WireButtons(menu);
        }
        CompleteMenus(menus);
        var owners = canvas.GetComponentsInChildren<MonoBehaviour>(true).Concat(SceneBuilder.Prefabs().GetComponentsInChildren<MonoBehaviour>(true)).ToList();
        foreach (var (type, field, handler, label) in wired)
            foreach (var owner in owners.Where(type.IsInstanceOfType))
            {
                var button = (Button)type.GetField(field).GetValue(owner);
                button.onClick.AddPersistentListener(owner, handler);
                if (!button.GetComponentInChildren<Text>(true)) SceneBuilder.Label(button.transform, "label", label);
            }
        // The prepare screen's back and home sit in its PREV button (labelled above), which the game hides.
        var prepare = (MenuPrepareMatch)menus["MenuPrepareMatch"];
        foreach (var name in new[] { "buttonBack", "buttonHome" }) prepare.transform.Find(name).SetParent(prepare.buttonPrev.transform, false);
        // A card's own button has no handler: the scene does not show it.
        foreach (var node in owners.Where(o => o is PanelTeamLeagueSelectTeamNode || o is PanelSeasonSelectSeasonNode || o is PanelSeasonSelectTeamNode || o is PanelEditTeamNode))
            ((Button)node.GetType().GetField("button").GetValue(node)).gameObject.SetActive(false);
        SceneBuilder.shared = null;
        NodesInScrollViews(canvas);

    }

    // What the inspector held beyond the generic filling. The team-select menus' selections are set by
    // their code when they open: the scene holds none. The settings' difficulties and times are buttons
    // that call the options panel and are lit when chosen; the fee and prize labels fade. Team logos load
    // through a sprite resource; a daily-events collection tab is an image button, an event card has its
    // time and difficulty icons, the prize table its content, a leaderboard row is a button. The season
    // menu switches its three info panels; the video count sits in its video panel. The online battle's
    // XP sits in its VS panel and its bet's price in its top price panel; a profile's name, XP, rank and
    // pictures in its details panel. The online player cards have their searching pictures. The result's ways
    // on are NEXT (its back) and TEAM MANAGER, which the game locks until the result is booked: it has no back or home.
    static void CompleteMenus(Dictionary<string, GameEngineMenu> menus)
    {
        Unset(menus["MenuQuickGame"], "selectedLeagueHome", "selectedLeagueAway", "selectedTeamHome", "selectedTeamAway");
        Unset(menus["MenuOnlineTeamSelect"], "selectedLeagueHome", "selectedTeamHome");
        Unset(menus["MenuSeasonSelect"], "selectedDivision");
        Unset(menus["MenuSeasonTeamSelect"], "selectedTeam");

        foreach (var teamNode in menus.Values.SelectMany(m => m.GetComponentsInChildren<PanelTeamLeagueSelectTeam>(true)).Select(p => p.prefabPanelTeamLeagueSelectTeamNode)
            .Concat(menus.Values.SelectMany(m => m.GetComponentsInChildren<PanelTeamLeagueSelectTeamNode>(true))).Where(n => n).Distinct())
            TeamNode(teamNode);

        var settings = (MenuGameSettings)menus["MenuGameSettings"];
        var prepare = (MenuPrepareMatch)menus["MenuPrepareMatch"];
        SpriteResource(settings.imageTeamLogoLeft);
        SpriteResource(settings.imageTeamLogoRight);
        foreach (var price in new[] { settings.panelFeePrizeInfo, prepare.panelFeePrizeInfo }.SelectMany(p => new[] { p.panelFeeInfo.labelPrice, p.panelPrizeInfo.labelPrice }))
            if (!price.GetComponent<CanvasGroup>()) price.gameObject.AddComponent<CanvasGroup>();
        foreach (var options in new[] { settings.panelOptions, ((MenuSeasonTeamSelect)menus["MenuSeasonTeamSelect"]).panelOptions })
        {
            options.colorActiveSettingsButton = Color.white;
            options.colorInactiveSettingsButton = new Color(0.5f, 0.5f, 0.5f, 1f);
            var difficulties = new[] { (options.imageEasy, "EASY"), (options.imageMedium, "MEDIUM"), (options.imageHard, "HARD"), (options.imagePro, "PRO") };
            var times = new[] { (options.imageMatchTime2, "2 MIN"), (options.imageMatchTime4, "4 MIN"), (options.imageMatchTime6, "6 MIN"), (options.imageMatchTime8, "8 MIN"), (options.imageMatchTime16, "16 MIN") };
            foreach (var (image, i) in difficulties.Select((d, i) => (d, i))) OptionButton(image.Item1, image.Item2, options, "OnDifficultyChanged", i, options.panelDifficulty);
            foreach (var (image, i) in times.Select((t, i) => (t, i))) OptionButton(image.Item1, image.Item2, options, "OnMatchTimeChanged", i, options.panelMatchTime);
            foreach (var part in new Component[] { options.imageEnergy1, options.imageEnergy2, options.imageEnergy3, options.imageEnergy4, options.imageEnergy5, options.buttonEnergyReload, options.labelEnergyUntil })
                part.transform.SetParent(options.panelEnergy, false);
        }

        var ticker = menus["MenuGameMode"].GetComponentInChildren<MenuButtonDailyGame>(true);
        SpriteResource(ticker.prefabDailyGame.imageTeamHomeLogo);
        SpriteResource(ticker.prefabDailyGame.imageTeamAwayLogo);
        var events = (MenuOnlineChallenges)menus["MenuOnlineChallenges"];
        if (!events.prefabEventCollectionButton.GetComponent<Image>()) events.prefabEventCollectionButton.gameObject.AddComponent<Image>();
        ClickCalls(events.prefabEventCollectionButton, "OnClicked");
        var node = events.prefabEventNode;
        SpriteResource(node.imageTeamHomeLogo);
        SpriteResource(node.imageTeamAwayLogo);
        if (node.spriteTime.Length == 0) node.spriteTime = Enumerable.Range(0, 4).Select(i => GameEngineSpriteResource.Blank("spriteTime" + i)).ToArray();
        if (node.spriteDifficulty.Length == 0) node.spriteDifficulty = node.spriteTime;
        var table = events.panelEventInfo.scrollRectTable;
        if (!table.content) table.content = (RectTransform)SceneBuilder.Create("content", table.transform, typeof(RectTransform)).transform;
        ClickCalls(events.prefabLeaderboardEntry, "OnClicked");
        node.buttonEventNode.onClick.AddPersistentListener(events, "OnNextClicked");
        foreach (var info in new Component[] { events.panelEventInfo, events.panelEventCollectionInfo })
            SceneBuilder.Button(info.transform, "buttonClose", events, "OnCloseInfoClicked", "CLOSE");
        var online = (MenuOnlineMatch)menus["MenuOnlineMatch"];
        online.panelBet.inputBet.onEndEdit.AddPersistentListener(online.panelBet, "OnBetEdited");
        online.labelXP.transform.SetParent(online.panelVS, false);
        online.panelPriceInfo.transform.SetParent(online.panelTopPriceInfo, false);
        var popup = (MenuPlayerProfilePopup)menus["MenuPlayerProfilePopup"];
        popup.labelAddFriends.transform.SetParent(popup.buttonAddAsFriend.transform, false);
        foreach (var profile in menus.Values.SelectMany(m => m.GetComponentsInChildren<PanelProfile>(true)))
            foreach (var part in new Component[] { profile.labelName, profile.labelXP, profile.rankStatus, profile.imageProfile, profile.imageCountry })
                part.transform.SetParent(profile.panelDetails, false);
        var result = (MenuMatchResult)menus["MenuMatchResult"];
        foreach (var name in new[] { "buttonBack", "buttonHome" }) UnityEngine.Object.DestroyImmediate(result.transform.Find(name).gameObject);
        if (result.panelContent != result.scrollView.content) UnityEngine.Object.DestroyImmediate(result.panelContent.gameObject);
        result.panelContent = (RectTransform)result.scrollView.content;
        foreach (var stat in result.GetComponentsInChildren<PanelResultsStat>(true)) stat.transform.SetParent(result.panelResultsStats, false);
        var hallOfFame = (MenuHallOfFame)menus["MenuHallOfFame"];
        SceneBuilder.Label(hallOfFame.prefabTrophyNode.panelLocked, "labelLocked", "LOCKED");

        var seasons = (MenuSeasonSelect)menus["MenuSeasonSelect"];
        seasons.panelSeasonInfos = new[] { seasons.panelSeasonStart, seasons.panelSeasonNextRound, (Component)seasons.panelSeasonComplete }.Select(p => (RectTransform)p.transform).ToArray();
        foreach (var part in new[] { seasons.panelSeasonStart.labelVideo.transform, seasons.transform.Find("buttonVideo"), seasons.transform.Find("buttonGetPass") })
            part.SetParent(seasons.panelSeasonStart.panelVideo, false);

        foreach (var player in menus.Values.SelectMany(m => m.GetComponentsInChildren<PanelPlayerNode>(true)))
            if (player.searchPics.Length == 0) player.searchPics = new[] { GameEngineSpriteResource.Blank("searchPic") };
    }

    // A team card: a locked team's unlock panel holds its videos-left text and the video and pass buttons.
    static void TeamNode(PanelTeamLeagueSelectTeamNode node)
    {
        if (node.buttonVideo.transform.parent == node.panelUnlock.transform) return;
        foreach (var part in new Component[] { node.labelVideoInfo, node.buttonVideo, node.buttonPass }) part.transform.SetParent(node.panelUnlock.transform, false);
        node.buttonVideo.onClick.AddPersistentListener(node, "OnVideoClicked");
        SceneBuilder.Label(node.buttonVideo.transform, "label", "WATCH VIDEO");
        node.buttonPass.onClick.AddPersistentListener(node, "OnGetPassClicked");
        SceneBuilder.Label(node.buttonPass.transform, "label", "GET PASS");
    }

    // A field the generic filling gave an object that the scene leaves empty.
    static void Unset(Component owner, params string[] fields)
    {
        foreach (var field in fields.Select(f => owner.GetType().GetField(f)))
        {
            if (field.GetValue(owner) is Component c && c) UnityEngine.Object.DestroyImmediate(c.gameObject);
            field.SetValue(owner, null);
        }
    }

    static void OptionButton(Image image, string label, UnityEngine.Object target, string method, int argument, Transform panel)
    {
        image.transform.SetParent(panel, false);
        var button = image.GetComponent<Button>();
        if (!button) button = image.gameObject.AddComponent<Button>();
        button.onClick.AddPersistentListener(target, method, argument);
        if (!image.GetComponentInChildren<Text>(true)) SceneBuilder.Label(image.transform, "label", label);
    }

    static void SpriteResource(Image image)
    {
        if (!image.GetComponent<GameEngineSpriteResource>()) image.gameObject.AddComponent<GameEngineSpriteResource>();
    }

    static void ClickCalls(Component component, string method)
    {
        if (component.GetComponent<Button>()) return;
        component.gameObject.AddComponent<Button>().onClick.AddPersistentListener(component, method);
    }

    static MenuButton Tile(Type type, string name, Transform parent, string label)
    {
        var go = SceneBuilder.Create(name, parent, typeof(RectTransform), typeof(Image), typeof(Button), typeof(CanvasGroup));
        if (label != null) SceneBuilder.Label(go.transform, "label", label);
        return (MenuButton)go.AddComponent(type);
    }

    // The message popup, cloned for each use: header, text, left and right buttons, close.
    static Dialog BuildDialog()
    {
        var dialog = SceneBuilder.Add<Dialog>("Dialog");
        dialog.transform.SetParent(SceneBuilder.Prefabs(), false);
        dialog.labelHeader = SceneBuilder.Label(dialog.transform, "labelHeader", "");
        dialog.labelTitle = SceneBuilder.Label(dialog.transform, "labelTitle", "");
        dialog.labelText = SceneBuilder.Label(dialog.transform, "labelText", "");
        dialog.panelButtonLeft = SceneBuilder.Button(dialog.transform, "buttonLeft", dialog, "OnLeftButtonClicked").gameObject;
        dialog.labelButtonLeft = SceneBuilder.Label(dialog.panelButtonLeft.transform, "labelButtonLeft", "OK");
        dialog.panelButtonRight = SceneBuilder.Button(dialog.transform, "buttonRight", dialog, "OnRightButtonClicked").gameObject;
        dialog.labelButtonRight = SceneBuilder.Label(dialog.panelButtonRight.transform, "labelButtonRight", "CANCEL");
        SceneBuilder.Button(dialog.transform, "buttonClose", dialog, "OnCloseClicked");
        return dialog;
    }

    // Quality low / medium / high and sound on / off: each button's image is lit when chosen.
    static void BuildOptions(MenuOptions options)
    {
        SceneBuilder.Label(options.transform, "labelTitle", "OPTIONS");
        options.colorActiveSettingsButton = Color.white;
        options.colorInactiveSettingsButton = new Color(0.5f, 0.5f, 0.5f, 1f);
        options.imageQualityLow = SceneBuilder.Button(options.transform, "buttonQualityLow", options, "OnQualityChanged", "LOW", 0).GetComponent<Image>();
        options.imageQualityMedium = SceneBuilder.Button(options.transform, "buttonQualityMedium", options, "OnQualityChanged", "MEDIUM", 1).GetComponent<Image>();
        options.imageQualityHigh = SceneBuilder.Button(options.transform, "buttonQualityHigh", options, "OnQualityChanged", "HIGH", 2).GetComponent<Image>();
        options.imageSoundOn = SceneBuilder.Button(options.transform, "buttonSoundOn", options, "OnAudioChanged", "SOUND ON", true).GetComponent<Image>();
        options.imageSoundOff = SceneBuilder.Button(options.transform, "buttonSoundOff", options, "OnAudioChanged", "SOUND OFF", false).GetComponent<Image>();
    }

    static PlayerNodeSmall[] PlayerNodes(Transform menu)
    {
        var panel = SceneBuilder.Create("panelPlayerNodes", menu, typeof(RectTransform)).transform;
        return Enumerable.Range(1, 11).Select(i =>
        {
            var node = (PlayerNodeSmall)SceneBuilder.Create("playerNode" + i, panel, typeof(RectTransform), typeof(Button)).AddComponent(typeof(PlayerNodeSmall));
            node.GetComponent<Button>().onClick.AddPersistentListener(node, "OnClicked");
            SceneBuilder.Fill(node);
            return node;
        }).ToArray();
    }

    // One category per trophy filter of the data, and the two scroll views whose content holds the nodes.
    static void BuildHallOfFame(MenuHallOfFame menu, GameProfile profile)
    {
        SceneBuilder.Label(menu.transform, "labelTitle", "HALL OF FAME");
        menu.overviewDefinitionList = profile.trophyDefinitions.Select(t => t.trophyCategoryFilter).Distinct()
            .Select(filter => new TrophyOverviewDefinition { categoryName = filter.ToUpperInvariant(), categoryFilter = filter, categoryDesc = "" }).ToList();
        menu.scrollViewTrophyOverview = SceneBuilder.SnapScrollView(menu.transform, "scrollViewTrophyOverview");
        menu.nodeTrophyOverviewPanel = menu.scrollViewTrophyOverview.content;
        menu.trophyOverviewNodePrefab = SceneBuilder.Create("trophyCategory", SceneBuilder.Prefabs(), typeof(RectTransform), typeof(Image), typeof(Button)).AddComponent<TrophyOverviewNode>();
        menu.trophyOverviewNodePrefab.GetComponent<Button>().onClick.AddPersistentListener(menu.trophyOverviewNodePrefab, "OnClicked");
        SceneBuilder.Fill(menu.trophyOverviewNodePrefab);
        menu.scrollView = SceneBuilder.Add<GameEngineScrollView>("scrollView", menu.transform);
        menu.scrollView.content = menu.nodePanel = SceneBuilder.Create("content", menu.scrollView.transform, typeof(RectTransform)).transform;
    }

    // A panel that lays its nodes under `nodes` and scrolls them with `scrollView` has them in the
    // scroll view's content, as one object.
    static void NodesInScrollViews(Transform root)
    {
        foreach (var panel in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            var nodes = panel.GetType().GetField("nodes");
            var view = panel.GetType().GetField("scrollView")?.GetValue(panel) as GameEngineScrollView;
            if (nodes == null || nodes.FieldType != typeof(Transform) || view == null || view.content == null) continue;
            if (nodes.GetValue(panel) is Transform old && old && old != view.content && old.childCount == 0) UnityEngine.Object.DestroyImmediate(old.gameObject);
            nodes.SetValue(panel, view.content);
        }
    }

    // Fields typed as a menu point at the menu their name tells (menuPrepareMatch → MenuPrepareMatch).
    static void LinkMenus(GameEngineMenu menu, Dictionary<string, GameEngineMenu> menus)
    {
        foreach (var field in menu.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (!typeof(GameEngineMenu).IsAssignableFrom(field.FieldType) || field.GetValue(menu) as UnityEngine.Object) continue;
            if (!menuAliases.TryGetValue(menu.GetType().Name + "." + field.Name, out var name) && !menuAliases.TryGetValue(field.Name, out name))
                name = char.ToUpperInvariant(field.Name[0]) + field.Name.Substring(1);
            if (menus.TryGetValue(name, out var target) && field.FieldType.IsInstanceOfType(target)) field.SetValue(menu, target);
        }
    }

    // The buttons a menu holds call its handlers (buttonNext → OnNextClicked); handlers with no button
    // field get a button of their own.
    static void WireButtons(GameEngineMenu menu)
    {
        foreach (var name in handlers)
        {
            var method = menu.GetType().GetMethod("On" + name + "Clicked", Type.EmptyTypes);
            if (method == null) continue;
            var field = menu.GetType().GetField("button" + name);
            var button = field?.GetValue(menu) as Button;
            if (button) button.onClick.AddPersistentListener(menu, method.Name);
            else if (field == null) button = SceneBuilder.Button(menu.transform, "button" + name, menu, method.Name);
            if (button && !button.GetComponentInChildren<Text>(true)) SceneBuilder.Label(button.transform, "label", Regex.Replace(name, "(?<=.)([A-Z])", " $1").ToUpperInvariant());
        }
    }

    // What the screen shows: the open menu and the popups over it with their visible labels and buttons,
    // or the match as LevelScene.Describe tells it, or else every visible label and button.
    public static string Describe()
    {
        var text = new StringBuilder();
        var manager = GameEngineMenuManager.menuManager;
        if (manager && manager.gameObject.activeInHierarchy)
        {
            foreach (var menu in manager.OpenMenus)
            {
                text.AppendLine((menu == manager.OpenMenus[0] ? "menu " : "popup ") + Name(menu.transform));
                Walk(menu.transform, "  ", text);
            }
            if (manager.menuHeader && manager.menuHeader.gameObject.activeInHierarchy) text.AppendLine("coins " + manager.menuHeader.labelCoins.text);
            if (manager.spinnerActive) text.AppendLine("spinner \"" + manager.labelSpinner.text + "\"");
        }
        else if (SceneManager.GetActiveScene().name == LevelScene.Name)
            text.AppendLine(LevelScene.Describe());
        else
        {
            text.AppendLine("scene " + SceneManager.GetActiveScene().name);
            foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.activeInHierarchy))
                Walk(root, "  ", text);
        }
        return text.ToString().TrimEnd();
    }

    static void Walk(Transform parent, string indent, StringBuilder text)
    {
        foreach (var child in Visible(parent))
        {
            var button = child.GetComponent<Button>();
            if (button)
            {
                text.Append(indent).Append('[').Append(Name(child)).Append(']');
                var labels = Labels(child).ToList();
                foreach (var label in labels) text.Append(" \"").Append(label).Append('"');
                var picture = labels.Count == 0 ? child.GetComponentsInChildren<Image>().FirstOrDefault(i => i.sprite && !string.IsNullOrEmpty(i.sprite.name)) : null;
                if (picture) text.Append(" <").Append(picture.sprite.name).Append('>');
                if (!Interactable(button)) text.Append(" (locked)");
                var graphic = button.targetGraphic;
                if (graphic && graphic.color != Color.white) text.Append(" (dim)");
                text.AppendLine();
                continue;
            }
            var snap = child.GetComponent<GameEngineSnapScrollView>();
            if (snap && snap.content) text.Append(indent).Append(ViewName(snap)).Append(": page ").Append(snap.selectedPage + 1).Append(" of ").Append(snap.pages).AppendLine();
            var input = child.GetComponent<InputField>();
            if (input) text.Append(indent).Append('<').Append(child.name).Append("> \"").Append(input.text).AppendLine("\"");
            var label_ = child.GetComponent<Text>();
            if (label_ && label_.text != "") text.Append(indent).Append(Name(child)).Append(" \"").Append(label_.text.Replace("\n", "\n" + indent + "  ")).AppendLine("\"");
            Walk(child, indent, text);
        }
    }

    // The active children; of a snap scroll view's content, only the selected page.
    static IEnumerable<Transform> Visible(Transform parent)
    {
        var snap = parent.parent ? parent.parent.GetComponent<GameEngineSnapScrollView>() : null;
        if (snap && snap.content == parent) return snap.selectedTransform && snap.selectedTransform.gameObject.activeSelf ? new[] { snap.selectedTransform } : new Transform[0];
        return parent.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
    }

    static IEnumerable<string> Labels(Transform parent)
    {
        foreach (var child in Visible(parent))
        {
            var label = child.GetComponent<Text>();
            if (label && label.text != "") yield return Line(label.text);
            foreach (var inner in Labels(child)) yield return inner;
        }
    }

    // A snap scroll view's name as the screen shows it and `select` takes it: its own where no other view of
    // its menu has it, else led by the objects that hold it, which are named after the fields that hold
    // them (panelTeamLeagueSelectLeagueHome.panelTeamSelect).
    public static string ViewName(GameEngineSnapScrollView view)
    {
        var menu = view.transform;
        while (menu.parent != null && !menu.GetComponent<GameEngineMenu>()) menu = menu.parent;
        var others = menu.GetComponentsInChildren<GameEngineSnapScrollView>(true).Where(v => v != view).Select(v => Holders(v, menu)).ToList();
        var holders = Holders(view, menu);
        if (holders.Count == 1 || !others.Any(o => o.Last() == view.name)) return Name(view.transform);
        for (int n = 1; n < holders.Count; n++)
        {
            var name = holders.Skip(holders.Count - 1 - n).Take(n).ToList();
            if (!others.Any(o => o.Count > n && o.Skip(o.Count - 1 - n).Take(n).SequenceEqual(name))) return string.Join(".", name);
        }
        return Name(view.transform);
    }

    // The names from below the menu down to the view.
    static List<string> Holders(GameEngineSnapScrollView view, Transform menu)
    {
        var names = new List<string>();
        for (var t = view.transform; t != null && t != menu; t = t.parent) names.Insert(0, Name(t));
        return names;
    }

    // An object's name as the screen shows it (a clone's without "(Clone)").
    public static string Name(Transform t) => t.name.Replace("(Clone)", "");

    // The open menus that can be pressed, from the top down: the popups while one is open (it covers the
    // menu under it), else the menu.
    public static IEnumerable<GameEngineMenu> Pressable(GameEngineMenuManager manager) =>
        Enumerable.Reverse(manager.OpenMenus).Take(Math.Max(1, manager.OpenMenus.Count - 1)).ToList();

    // The buttons of the open menus that can be pressed, as the screen shows them, the top popup's first.
    public static IEnumerable<Button> VisibleButtons()
    {
        var manager = GameEngineMenuManager.menuManager;
        if (manager && manager.gameObject.activeInHierarchy)
            return Pressable(manager).SelectMany(m => Buttons(m.transform)).ToList();
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.activeInHierarchy).SelectMany(Buttons).ToList();
    }

    static IEnumerable<Button> Buttons(Transform parent)
    {
        foreach (var child in Visible(parent))
        {
            var button = child.GetComponent<Button>();
            if (button) yield return button;
            else foreach (var inner in Buttons(child)) yield return inner;
        }
    }

    static string Line(string text) => text.Replace("\n", " ");

    public static bool Interactable(Selectable selectable)
    {
        if (!selectable.interactable) return false;
        for (var t = selectable.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group && !group.interactable) return false;
        }
        return true;
    }
}
