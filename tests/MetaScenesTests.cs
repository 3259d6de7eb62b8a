/*
 * Runs the Lobby, Shop, Home and PlainMap scenes through MetaScenes on a booted engine, drives
 * their UI by calling pointer and Execute handlers directly, and checks the services from the
 * Locator and the scene each context asks for next. A second TestEngine.Boot reloads the saves, so
 * a value seen after it must have been stored and not only held in memory.
 */
using System.Linq;
using Contexts.Lobby.Components;
using Contexts.Shop.Components;
using Kernel.ServiceLocator;
using Scripts.UI.Components;
using Services.Data;
using Services.GameCore;
using Types;
using UI.Components;
using UI.Forms;
using UI.Forms.Contents;
using UnityEngine;
using Xunit;

/// <summary>The Lobby, Shop, Home and PlainMap scenes' jobs, through their states and services as their contexts join them.</summary>
public class MetaScenesTests
{
    private static IPlayerSaves Saves => Locator.Resolve<IPlayerSaves>();

    /// <summary>A fresh player who has won the first levels (0-based, up to lastLevel) and unlocked their stations.</summary>
    private static void Boot(int lastLevel, int gold = 0)
    {
        TestEngine.BootWithLevelsWon(lastLevel);
        // Gold goes in through the provider's accrual, tagged as a purchase, rather than being set
        // directly.
        Locator.Resolve<ICommonDataProvider>().GoldAccrual(gold, GoldAccrualType.Purchase);
    }

    [Fact]
    public void ASkinPickedInTheLobbyIsSavedAndShown()
    {
        Boot(lastLevel: 0);
        MetaScenes.Lobby("Dress_1", "Shoes_1");
        var skins = Object.FindObjectsOfType<UISkinItem>();
        // Of the two ids only Dress_1's skins show, Dress_1 and Dress_1_Blue; sorting removes any
        // dependence on the order FindObjectsOfType returns.
        Assert.Equal(new[] { "Dress_1", "Dress_1_Blue" }, skins.Select(s => s.SkinId).OrderBy(s => s));
        Assert.Equal("2", Object.FindObjectOfType<UIUnlockLevel>().GetComponentInChildren<TMPro.TMP_Text>().text);

        skins.Single(s => s.SkinId == "Dress_1_Blue").OnPointerClick(null);
        var dress = Object.FindObjectsOfType<SkinItemView>().Single(v => v.Id == "Dress_1");
        // The skin's view is the Pivot's first child, and Unity gives instantiated copies a
        // (Clone) suffix, which is stripped before the compare.
        Assert.Equal("Dress_1_Blue", dress.Pivot.GetChild(0).name.Replace("(Clone)", ""));

        MetaScenes.Content<FormLobbyHUD>().MapButtonClickedExecute();
        // Three frames let the state machine reach the scene load, and Load records any other
        // scene asked for in NextScene.
        MetaScenes.Frames(3);
        Assert.Equal(Scenes.Map, MetaScenes.NextScene);
        MetaScenes.Lobby("Dress_1", "Shoes_1");
        // Each item once, filled again (the locked Shoes_1 takes no taps: an empty id).
        Assert.Equal(new[] { "", "Dress_1" }, Object.FindObjectsOfType<SkinItemView>().Select(v => v.Id).OrderBy(id => id));
        TestEngine.Boot();
        // Dress_1_Blue surviving this reboot shows that the pick was saved.
        Assert.Equal("Dress_1_Blue", Locator.Resolve<ISkinsService>().GetUsedSkin("Dress_1"));
    }

    [Fact]
    public void AShopUpgradeSpendsGoldAndRaisesTheItemLevel()
    {
        Boot(lastLevel: 2, gold: 60);
        // The shop tutorial is done: it would top the gold up to the price.
        Locator.Resolve<ITutorialService>().CompleteTutorial("Shop_UpgradeItems");
        MetaScenes.Shop("DressDummy");
        Object.FindObjectOfType<ShopEntity>().OnPointerDown(null);
        var upgrade = MetaScenes.Content<FormContentUpgradeShopItem>();
        upgrade.UpgradeClickedExecute();
        MetaScenes.Frames(1);

        Assert.Null(MetaScenes.Content<FormContentUpgradeShopItem>());
        // 60 gold less the upgrade price leaves 10, so the upgrade cost 50.
        Assert.Equal(10, Locator.Resolve<ICommonDataProvider>().Gold);
        // Reading the level after reloading the Paris save checks what was stored, not only the
        // live value.
        Saves.LoadCity("Paris");
        Assert.Equal(2, Locator.Resolve<IEntitiesDataProvider>().GetEntityUpgradeLevel("DressDummy", 0));

        MetaScenes.Content<FormTopMostHUD>().OpenHomeClickedExecute();
        MetaScenes.Frames(3);
        Assert.Equal(Scenes.Map, MetaScenes.NextScene);
        MetaScenes.Shop("DressDummy");
        Assert.Equal("DressDummy", Object.FindObjectsOfType<ShopEntity>().Single().Id);
    }

    [Fact]
    public void HomePlaysTheNextLevelOfTheCurrentSegment()
    {
        Boot(lastLevel: 1);
        MetaScenes.Home();
        var home = MetaScenes.Content<FormHomeUI>();
        // With levels 0 and 1 won, the next level is index 2, labelled one-based as Level 3; the
        // CurrentLevel check below reads the same 2.
        Assert.Equal("Level 3", home.GetComponentInChildren<TMPro.TMP_Text>().text);

        home.LevelButtonClickedExecute();
        // The level button switches the state machine at once, with no frames run.
        Assert.Equal("LevelStart", MetaScenes.State);
        MetaScenes.Content<FormContentLevelStart>().PlayLevelExecute();
        MetaScenes.Frames(3);

        Assert.Equal(Scenes.Game, MetaScenes.NextScene);
        Assert.Equal(2, Locator.Resolve<IGameInstance>().CurrentLevel);
    }

    [Fact]
    public void ThePlainMapMakesThePickedSegmentCurrent()
    {
        TestEngine.FreshDataFolder();
        TestEngine.Boot();
        MetaScenes.PlainMap();
        var segments = Object.FindObjectsOfType<UIPlainMapSegment>();
        // Forms registered one SegmentIcon per data segment, and this world has two.
        Assert.Equal(2, segments.Length);

        segments.Single(s => s.SegmentIndex == 1).OnPointerClick(null);
        MetaScenes.Frames(3);

        Assert.Equal(Scenes.Home, MetaScenes.NextScene);
        Assert.Equal(1, Locator.Resolve<IGameInstance>().CurrentSegment);
    }
}
