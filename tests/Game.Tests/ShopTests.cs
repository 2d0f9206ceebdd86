using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Shop, free coins and the team editor, driven by the host's commands on the menu scene, logged in as a
// new guest in a data folder of its own.
public class ShopTests : SceneTest
{
    public ShopTests()
    {
        Start();
        Click("buttonPlay");
    }

    // The shop, with the news popup over it closed.
    static void OpenShop() { Click("MenuButtonShop"); Click("buttonBack"); }
    static MenuTeamEditor Editor => Manager.menuTeamEditor;
    static int Balance(string currency) => PlayerAccount.Instance.GetVirtualCurrencyBalance(currency);
    static int Owned(string itemID) => Items.Instance.GetItemDefinitionByID(itemID).instancesCount;
    static string[] CharactersOnSale() => Editor.panelChangePlayers.shopPanel.scrollView.content.Cast<Transform>().Select(t => t.name).ToArray();

    [Fact]
    public void BuyingWithCoinsChangesBalanceAndInventoryAndTooFewOpensOutOfCoins()
    {
        OpenShop();
        Click("categoryEnergy");
        Click("BuyEnergy_1");
        Assert.Equal((500, 10, 1), (Balance("CN"), Balance("EN"), Owned("Energy_1")));
        Assert.True(Manager.menuRewardPopup.IsOpen);
        Assert.Equal("5 ENERGY", Manager.menuRewardPopup.labelItemName.text);

        Click("buttonCollect");
        Click("categoryPlayers");
        Click("BuyCharacterPack_1");
        Assert.True(Editor.menuOutOfCoinsPopup.IsOpen);
        Assert.Equal("20 CA", Editor.menuOutOfCoinsPopup.labelAmount.label.text);
        Assert.Equal((10, 0), (Balance("CA"), Owned("CharacterPack_1")));
        Click("buttonGetMore");
        Assert.Equal("INSUFFICIENT CASH", Manager.menuItems.labelHeaderSmall.text);
    }

    [Fact]
    public void RealMoneyItemStaysUnpaid()
    {
        OpenShop();
        Click("categoryCoins");
        Click("BuyCoins_1");
        Assert.Equal((1000, 0), (Balance("CN"), Owned("Coins_1")));
        Assert.False(Manager.menuRewardPopup.IsOpen);
    }

    [Fact]
    public void FreeCoinsVideoGrantsTheReward()
    {
        Click("MenuButtonFreeCoins");
        Assert.Equal(1100, Balance("CN"));
    }

    [Fact]
    public void BoughtCharacterDeployedShowsInTheTeam()
    {
        Click("MenuButtonTeamEditor");
        Click("buttonArea");
        Assert.Equal((0, 1), (Balance("CN"), Owned("Character_Keeper")));
        Assert.True(Editor.buttonDeployPlayer.interactable);

        Click("buttonDeployPlayer");
        Assert.Equal("SUPER KEEPER", Editor.selectedTeam.teamDefinition.players[0].playerName);
        Assert.Equal("SUPER KEEPER", Editor.playerNodes[0].labelPlayerName.text);
        Assert.False(Editor.buttonDeployPlayer.interactable);
    }

    // The kit's logo is saved and loaded as downloaded; the kit file itself as a team logo is no image.
    [Fact]
    public void LeagueKitFromAFileRenamesLeagueAndTeamsAndLoadsTheLogo()
    {
        string data = Application.persistentDataPath;
        byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 };
        File.WriteAllBytes(Path.Combine(data, "logo.png"), png);
        string kit = Path.Combine(data, "kit.json");
        File.WriteAllText(kit, "{\"LeagueName\": \"STICK LEAGUE\", \"LeagueLogoURL\": \"" + Path.Combine(data, "logo.png")
            + "\", \"Teams\": {\"BRA\": {\"TeamName\": \"SAMBA STARS\", \"TeamLogoURL\": \"" + kit + "\"}}}");
        Click("MenuButtonTeamEditor");
        Click("buttonEditLeague");
        Click("buttonLeagueKit");
        Assert.Null(Run("type inputURL " + kit));
        Click("buttonDownload");
        Assert.True(RunUntil(() => !Editor.panelDownload.gameObject.activeSelf, 1));

        var league = Editor.panelEditLeagues.divisionDefinition;
        Assert.Equal("STICK LEAGUE", league.seasonName);
        Assert.Equal("SAMBA STARS", TeamManager.Instance.GetTeamByUniqueId("BRA").nameTeam);
        Assert.Equal(png, File.ReadAllBytes(Path.Combine(data, "DivisionLogoPath_" + league.seasonID + ".png")));
        Assert.Equal(png, league.logo.texture.EncodeToPNG());
        Assert.False(File.Exists(Path.Combine(data, "TeamLogoPath_" + TeamManager.Instance.GetTeamByUniqueId("BRA").no + ".png")));

        // A kit without a league name keeps the league's.
        File.WriteAllText(kit, "{\"Teams\": {\"BRA\": {\"TeamShortName\": \"SAM\"}}}");
        Click("buttonLeagueKit");
        Click("buttonDownload");
        Assert.True(RunUntil(() => !Editor.panelDownload.gameObject.activeSelf, 1));
        Assert.Equal("SAM", TeamManager.Instance.GetTeamByUniqueId("BRA").nameShort);
        Assert.Equal("STICK LEAGUE", league.seasonName);
    }

    // Rules the jobs rest on.

    [Fact]
    public void GetPlayersOffersTheCharactersOfTheSlot()
    {
        Click("MenuButtonTeamEditor");
        Assert.Equal(new[] { "Character_Keeper" }, CharactersOnSale());
        Click("playerNode5");
        Assert.Equal(new[] { "Character_Midfielder" }, CharactersOnSale());
        Click("playerNode10");
        Assert.Equal(new[] { "Character_Striker" }, CharactersOnSale());
    }

    [Fact]
    public void CategoryBadgeShowsWhenTheCashBuysOneOfItsItems()
    {
        OpenShop();
        var badge = Manager.menuItems.shopCategoryOverview.shopCategoryNodes.First(n => n.name == "categoryPlayers").panelItemsAvailable.gameObject;
        Assert.False(badge.activeSelf);
        PlayerAccount.Instance.GrantItem(Items.Instance.GetItemDefinitionByID("Cash_1"));
        Assert.True(badge.activeSelf);
        Assert.Contains("[categoryPlayers] \"PLAYERS\" \"AVAILABLE\"", MenuScene.Describe());
    }
}
