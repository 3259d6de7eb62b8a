/*
 * Drives the Map scene through its HUD, dialogs and services. Boot sets up a fresh data folder and
 * engine with the given lives and gold. MapScene.Load then runs the map until its state machine is
 * running. The tests click forms through their Execute methods and step frames. They assert on the
 * map state name, the data providers, the saves and the scene requested next.
 */
using System.Linq;
using Contexts.Map.Components;
using DarkTonic.MasterAudio;
using Facebook.Unity;
using Kernel.ServiceLocator;
using Services.Data;
using Services.GameCore;
using Services.Social;
using Types;
using UI.Components;
using UI.Forms;
using UI.Forms.Contents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using Utilities;
using Xunit;

/// <summary>The Map scene's jobs, through its states and services as MapContext joins them.</summary>
public class MapTests
{
    private static ICommonDataProvider Common => Locator.Resolve<ICommonDataProvider>();

    private static FormTopMostHUD Hud => MapScene.Content<FormTopMostHUD>();

    private static void Boot(int lives = 5, int gold = 0)
    {
        TestEngine.FreshDataFolder();
        TestEngine.Boot();
        Common.Lives = lives;
        Common.GoldAccrual(gold, GoldAccrualType.Purchase);
    }

    [Fact]
    public void TheChosenLevelStartsOnlyWithLivesLeft()
    {
        // With no lives, the map opens LivesStatus. A single life makes it switch to LevelStart
        // without any click.
        Boot(lives: 0);
        MapScene.Load();
        Assert.Equal("LivesStatus", MapScene.State);

        Common.Lives = 1;
        Assert.Equal("LevelStart", MapScene.State);
        MapScene.Content<FormContentLevelStart>().PlayLevelExecute();
        MapScene.Frames(3);

        Assert.Equal(Scenes.Game, MapScene.NextScene);
        // MapScene.Load presents level index 1, so that level is the one chosen. Leaving for the
        // Game scene does not spend the life.
        Assert.Equal(1, Locator.Resolve<IGameInstance>().CurrentLevel);
        Assert.Equal(1, Common.Lives);
    }

    [Fact]
    public void LivesAreBoughtWithGoldInTheShopUntilTheyAreFull()
    {
        Boot(lives: 2, gold: 120);
        MapScene.Load();
        Hud.OpenShopGoldClickedExecute();
        Assert.Equal("Shop", MapScene.State);

        MapScene.Content<FormContentShopGold>().BuyLivesClickedExecute();
        MapScene.Content<FormContentShopGold>().BuyLivesClickedExecute();

        // From 2 lives, two purchases fill up to 5 and 120 minus 70 means 50 gold was spent in
        // total.
        Assert.Equal(5, Common.Lives);
        Assert.Equal(70, Common.Gold);
    }

    [Fact]
    public void GoldIsNotAddedForAnUnpaidPurchaseNorForARefusedReceipt()
    {
        Boot(gold: 30);
        MapScene.Load();
        Hud.OpenShopGoldClickedExecute();
        var item = MapScene.Content<UIShopItem>();

        item.BuyClickedExecute();
        StandInStore.NextPurchasePays = true;
        item.BuyClickedExecute();

        Assert.False(StandInStore.NextPurchasePays);
        Assert.Equal(30, Common.Gold);
    }

    [Fact]
    public void LivesComeBackOverTimeWhileTheMapRuns()
    {
        Boot(lives: 3);
        // A restore timestamp ten seconds in the past makes the map restore one life on load, from
        // 3 to 4. The countdown to the next life then restarts. The range allows for time spent
        // loading.
        Locator.Resolve<IPlayerSaves>().Data.Common.NextLifeRestoreTimestamp = (int)DateTimeUtility.GetUnixTimestamp() - 10;
        MapScene.Load();

        Assert.Equal(4, Common.Lives);
        Assert.InRange(Common.LifeNextRestoringTime, 580, 590);
    }

    [Fact]
    public void MusicAndSoundsSwitchedOffInSettingsAreSavedAndMuted()
    {
        MasterAudio.ResetStandIn();
        Boot();
        MapScene.Load();
        Hud.OpenSettingsClickedExecute();
        var settings = MapScene.Content<FormContentSettings>();
        Assert.True(settings.MusicEnabled);

        settings.MusicEnabled = settings.SoundsEnabled = false;
        settings.MusicClickedExecute();
        settings.SoundsClickedExecute();

        Assert.True(MasterAudio.PlaylistsMuted);
        Assert.True(MasterAudio.MixerMuted);
        var saves = Locator.Resolve<IPlayerSaves>();
        saves.LoadSettings();
        Assert.False(saves.Data.Settings.MusicEnabled || saves.Data.Settings.SoundsEnabled);
    }

    [Fact]
    public void TheBackButtonClosesTheOpenDialog()
    {
        Boot();
        MapScene.Load();
        Hud.OpenSettingsClickedExecute();
        Assert.Equal("Settings", MapScene.State);

        // Escape closes the Settings dialog after one frame and returns the map to Main.
        Input.Press(KeyCode.Escape);
        MapScene.Frames(1);

        Assert.Equal("Main", MapScene.State);
    }

    [Fact]
    public void SocialLoginAndLogoutGoThroughTheSocialState()
    {
        FB.LogOut();
        Boot();
        MapScene.Load();
        var social = Locator.Resolve<ISocialService>();

        Hud.SocialLoginClickedExecute();
        Assert.Equal("SocialLogin", MapScene.State);
        MapScene.Frames(2);
        Assert.False(social.IsLoggedIn);
        // A failed login leaves the player logged out. After two frames the state machine returns
        // to LevelStart.
        Assert.Equal("LevelStart", MapScene.State);

        FB.NextLoginSucceeds = true;
        Hud.SocialLoginClickedExecute();
        MapScene.Frames(2);
        Assert.True(social.IsLoggedIn);
        Assert.Equal("Test Player", social.UserName);

        Hud.OpenSettingsClickedExecute();
        MapScene.Content<FormContentSettings>().SocialLogoutClickedExecute();
        Assert.Equal("SocialLogout", MapScene.State);
        MapScene.Content<FormDialogConfirmation>().Ok();

        Assert.False(social.IsLoggedIn);
        Assert.Equal("Settings", MapScene.State);
        FB.LogOut();
    }

    [Fact]
    public void DraggingTheMapScrollsItByTheDragsLengthWhereverTheScrollerStands()
    {
        Boot();
        MapScene.Load();
        var scroll = Object.FindObjectOfType<ScrollMap>();
        // Moving the scroller to x = 5 shows that the drag moves it relative to where it stands. A
        // 10-pixel leftward drag converts to world units through the main camera. PosX must shift
        // by the opposite of that world delta, to four decimal places.
        scroll.transform.position = new Vector3(5, 0, 0);
        var (from, to) = (new Vector2(300, 300), new Vector2(290, 300));
        var start = scroll.PosX;

        scroll.OnBeginDrag(new PointerEventData(null) { position = from });
        scroll.OnDrag(new PointerEventData(null) { position = to });

        var camera = Components.OrthoCamera.Main.Camera;
        var dragged = camera.ScreenToWorldPoint(to).x - camera.ScreenToWorldPoint(from).x;
        Assert.Equal(start - dragged, scroll.PosX, 4);
    }

    [Fact]
    public void AMapShopOffersItsLevelsOnlyWithTheRequiredPasses()
    {
        Boot();
        MapScene.Load();
        // The closed shop shows 0 of 2 passes, and the second segment's first level stays locked.
        Assert.Equal("0/2", Object.FindObjectsOfType<UIMapShopInfo>().Single().GetComponentInChildren<TMPro.TMP_Text>().text);
        Assert.Equal(LevelStates.Locked, FirstLevelOfSecondSegment().State);

        Shop(1).OnPointerClick(null);
        Assert.Equal("MapShop", MapScene.State);
        Assert.False(PlayButton().activeSelf);
        MapScene.Content<FormDialogSimple>().OnClose();

        Common.CurrentCityPasses = 2;
        // With 2 passes, a reload unlocks the segment. Its shop then shows the play button and
        // starts segment 1, level 0.
        MapScene.Reload();
        Assert.NotEqual(LevelStates.Locked, FirstLevelOfSecondSegment().State);
        Shop(1).OnPointerClick(null);
        Assert.True(PlayButton().activeSelf);
        MapScene.Content<FormContentMapShop>().PlayButtonExecute();
        MapScene.Frames(3);

        Assert.Equal(Scenes.Game, MapScene.NextScene);
        Assert.Equal(1, Locator.Resolve<IGameInstance>().CurrentSegment);
        Assert.Equal(0, Locator.Resolve<IGameInstance>().CurrentLevel);
    }

    private static MapShop Shop(int index) => Object.FindObjectsOfType<MapShop>().Single(s => s.Index == index);

    private static MapLevel FirstLevelOfSecondSegment() => Object.FindObjectsOfType<MapLevel>().Single(l => l.SegmentIndex == 1 && l.Index == 0);

    private static GameObject PlayButton() => MapScene.Content<FormContentMapShop>().GetComponentsInChildren<UnityEngine.UI.Button>(true).Single().gameObject;

    [Fact]
    public void TheGameCompleteDialogOpensOnceAfterTheLastLevel()
    {
        Boot();
        Locator.Resolve<IMapDataProvider>().CompleteLevel(0, Locator.Resolve<IDataService>().Segments[0].Levels.Count - 1);
        MapScene.Load();
        // Completing the last level of segment 0 opens GameComplete on the next load, but not on a
        // reload after it.
        Assert.Single(Object.FindObjectsOfType<FormContentGameComplete>());

        MapScene.Reload();
        Assert.Empty(Object.FindObjectsOfType<FormContentGameComplete>());
    }
}
