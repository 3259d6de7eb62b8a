/*
 * Drives the Game scene end to end through its public state and services, with one test per job.
 * Each test calls Boot for a fresh data folder and engine, then Play to build level 1 from inline
 * JSON. GameScene steps the player loop until a condition holds, and the tests assert on
 * GameSystem, the data providers and the open form's content. Customers are found by filtering
 * CharactersSystem for those in WaitOrder. The Serve helper then hands them orders.
 */
using System.Collections.Generic;
using System.Linq;
using Contexts.Game;
using Contexts.Game.Components;
using Contexts.Game.Systems;
using Contexts.Shared;
using DarkTonic.MasterAudio;
using Kernel.ServiceLocator;
using Services.Data;
using Services.GameCore;
using Types;
using UI.Components;
using UI.Forms;
using UI.Forms.Contents;
using UnityEngine;
using Xunit;

/// <summary>The Game scene's jobs, through its states and systems as GameContext joins them.</summary>
public class GameTests
{
    /// <summary>
    /// These properties resolve on each access, so after a Boot they never return a service from an
    /// earlier engine.
    /// </summary>
    internal static GameSystem Game => Locator.Resolve<GameSystem>();
    internal static ICommonDataProvider Common => Locator.Resolve<ICommonDataProvider>();
    internal static IBoostersDataProvider Boosters => Locator.Resolve<IBoostersDataProvider>();
    private static IGameInstance Instance => Locator.Resolve<IGameInstance>();
    private static IMapDataProvider Map => Locator.Resolve<IMapDataProvider>();

    /// <summary>The customers waiting for their orders.</summary>
    internal static List<Character> Waiting => Locator.Resolve<CharactersSystem>().Characters.Where(c => c.Navigation.State == CharacterState.WaitOrder).ToList();

    internal static void Boot(int gold = 0)
    {
        // The last test's game is torn down (and saves what it saves) before the data folder changes.
        PlayerLoop.Reset();
        TestEngine.FreshDataFolder();
        TestEngine.Boot();
        // With the default of zero, the accrual leaves gold unchanged. The lose test passes 30 so
        // it can buy a booster.
        Common.GoldAccrual(gold, GoldAccrualType.Purchase);
    }

    /// <summary>
    /// Plays level 1 made of the given parameters, scripted orders and rewards; customers come one
    /// at a time, a second after the one before, unless the parameters say otherwise. With
    /// commonTutorial, the shared tutorial runs (the segment's tutorials are done).
    /// </summary>
    internal static void Play(string parameters, string orders = "[]", string rewards = "[]", bool commonTutorial = false)
    {
        // The $$ raw string keeps single braces literal, so only the {{...}} holes are filled. The
        // parameters text goes inside the Parameters object. It must therefore be bare
        // comma-separated pairs, with no braces of its own.
        GameScene.Level($$"""
            {"Parameters":{"MaxCharactersOnScene":1,"CreateCharacters":{"Min":1,"Max":1},"IntervalCharacters":{"Min":1,"Max":1},{{parameters}}},
             "Orders":{{orders}},"Rewards":{{rewards}}}
            """);
        GameScene.Load(commonTutorial: commonTutorial);
    }

    /// <summary>A station hands the order to the least patient customer who wants it.</summary>
    internal static bool Serve(string order) => GameUtility.PassOrder(order, new Transform[0]);

    /// <summary>
    /// A booster bought and marked used before Play is consumed by the level. Its available count
    /// drops from 1 to 0. With a 60-second time condition, the timer reads close to 90. So
    /// ExtraTime added 30 seconds, less a fraction of a frame.
    /// </summary>
    [Fact]
    public void ALevelStartsCountingTheAttemptAndApplyingTheBoostersChosenBeforeIt()
    {
        Boot();
        Boosters.AddAvailableBooster("ExtraTime", 1);
        Boosters.UseBooster("ExtraTime");

        Play("""
            "Target":{"Type":"Likes","Count":10},"Condition":{"Type":"Time","Count":60}
            """);

        Assert.Equal(1, Instance.CurrentGameAttempt);
        Assert.True(Map.IsLevelStarted(0, 0));
        // The first dress storage is unlocked in the segment-0 entity data once the level starts.
        Assert.Contains("DressStorage_1", Locator.Resolve<IEntitiesDataProvider>().GetUnlockedEntities(0).Keys);
        Assert.Equal("ExtraTime", Game.AppliedBoosters.Single().Id);
        Assert.Equal(0, Boosters.GetBoosterAvailableCount("ExtraTime"));
        Assert.InRange(Game.Timer, 89.9f, 90f);
    }

    [Fact]
    public void CustomersComeWithTheLevelOrdersAndServingThemCountsLikesAndStarsByTheirPatience()
    {
        Boot();
        Play("""
            "Target":{"Type":"Stars","Count":9},"Condition":{"Type":"Time","Count":100}
            """, """[{"Items":["Dress_01","Shoes_01"]},{"Items":["Shoes_01"]}]""");

        // One customer per scene and one created per wave mean Waiting holds exactly one customer
        // at a time.
        Assert.True(GameScene.RunUntil(() => Waiting.Count == 1));
        var first = Waiting.Single();
        Assert.Equal(new[] { "Dress_01", "Shoes_01" }, first.Orders);
        // Serving an item that no waiting customer ordered returns false and changes nothing.
        Assert.False(Serve("Dress_2"));
        Assert.True(Serve("Dress_01"));
        // A partly served customer keeps waiting until every item in its order is passed.
        Assert.Equal(CharacterState.WaitOrder, first.Navigation.State);
        Assert.True(Serve("Shoes_01"));
        // The first customer is served at full patience and scores 3 likes and 3 stars.
        Assert.Equal((3, 3, 1), (Game.Likes, Game.Stars, Game.CharactersOrderSuccess));

        // The second customer is served once its patience has fallen to the middle level.
        Assert.True(GameScene.RunUntil(() => Waiting.Count == 1 && Waiting[0].Progress < 0.55f));
        Assert.Equal(new[] { "Shoes_01" }, Waiting[0].Orders);
        // Served below 0.55 patience, the second customer adds only 2 each. That makes 5 likes and
        // 5 stars, short of the 9-star target, so the scene stays in Main.
        Assert.True(Serve("Shoes_01"));

        Assert.Equal((5, 5, 2), (Game.Likes, Game.Stars, Game.CharactersOrderSuccess));
        // OrdersUsed counts items handed over: the dress once, the shoes once for each customer.
        Assert.Equal((1, 2), (Game.OrdersUsed["Dress_01"], Game.OrdersUsed["Shoes_01"]));
        Assert.Equal("Main", GameScene.State);
    }

    /// <summary>
    /// A single served customer meets the one-customer condition and the 3-like target, which leads
    /// to GameOverWin. The gold, booster and pass rewards are granted. Reloading the common and
    /// city saves proves that the completed level, the gold and the pass were written out.
    /// </summary>
    [Fact]
    public void AWinRecordsTheLevelAndGivesItsRewardsAndSaves()
    {
        Boot();
        Play("""
            "Target":{"Type":"Likes","Count":3},"Condition":{"Type":"Characters","Count":1}
            """, """[{"Items":["Dress_01"]}]""",
            """[{"Type":"Gold","Value":10,"IsShow":true},{"Type":"Booster","ItemId":"ExtraLikes","Value":1,"IsShow":true},{"Type":"Pass","Value":1}]""");

        Assert.True(GameScene.RunUntil(() => Waiting.Count == 1));
        Serve("Dress_01");
        Assert.True(GameScene.RunUntil(() => GameScene.State == "GameOverWin"));

        Assert.Equal((GameState.Win, 3), (Game.GameState, Game.Stars));
        Assert.True(Map.IsLevelCompleted(0, 0));
        Assert.Equal((10, 1, 1), (Common.Gold, Boosters.GetBoosterAvailableCount("ExtraLikes"), Common.CurrentCityPasses));
        var saves = Locator.Resolve<IPlayerSaves>();
        saves.LoadCommon();
        saves.LoadCity(Instance.CurrentCity);
        Assert.True(Map.IsLevelCompleted(0, 0));
        Assert.Equal((10, 1), (Common.Gold, Common.CurrentCityPasses));

        GameScene.Content<FormContentGameOverWin>().ExitClickedExecute();
        // Exiting the win screen asks for the Map scene. The registered builder records the
        // request in NextScene.
        Assert.True(GameScene.RunUntil(() => GameScene.NextScene == Scenes.Map, 1));
    }

    [Fact]
    public void AProductWonWithSkinsIsUsedInTheSkinPickedOnTheWinScreen_TheOthersShrinkKeepingTheirDepth()
    {
        Boot();
        Play("""
            "Target":{"Type":"Likes","Count":3},"Condition":{"Type":"Characters","Count":1}
            """, """[{"Items":["Dress_01"]}]""", """[{"Type":"Production","ItemId":"Dress_1","IsShow":true}]""");
        Assert.True(GameScene.RunUntil(() => Waiting.Count == 1));
        Serve("Dress_01");
        // A Production reward with skins shows one item per skin, here Dress_1 and Dress_1_Blue.
        Assert.True(GameScene.RunUntil(() => Object.FindObjectsOfType<UIRewardSkinItem>().Length == 2));

        var skins = Object.FindObjectsOfType<UIRewardSkinItem>();
        skins.Single(s => s.SkinId == "Dress_1_Blue").ClickedExecute();
        // A fifth of a second lets the scale animation of the skin not picked run.
        GameScene.Run(0.2f);

        Assert.Equal("Dress_1_Blue", Locator.Resolve<ISkinsService>().GetUsedSkin("Dress_1"));
        var other = skins.Single(s => s.SkinId == "Dress_1").transform.localScale;
        Assert.Equal(1f, other.z);
        // The skin not picked shrinks in x while its z scale stays at 1.
        Assert.True(other.x < 1f);
    }

    [Fact]
    public void ALossTakesALifeAndABoosterBoughtOnTheFailScreenResumesPlayOnceThenItRestarts_AtNoLivesOnlyOnceLivesAreBack()
    {
        // The 30 gold pays for exactly one ExtraTime on the fail screen. Gold 0 afterwards shows
        // the price.
        Boot(gold: 30);
        Play("""
            "Target":{"Type":"Likes","Count":100},"Condition":{"Type":"Time","Count":5}
            """);

        Assert.True(GameScene.RunUntil(() => GameScene.State == "GameOverLose"));
        var lose = GameScene.Content<FormContentGameOverLose>();
        // The loss took one life, from 5 to 4.
        Assert.Equal((4, true), (Common.Lives, lose.BoostersSectionVisible));
        Assert.Equal(new[] { "ExtraTime" }, lose.BoostersPanel.Boosters.Keys);

        lose.BoostersPanel.BoosterClickedExecute("ExtraTime");
        Assert.Equal("Main", GameScene.State);
        // Buying the booster returns to Main with the timer set to 30 seconds, and play resumes.
        Assert.Equal((0, 30f, GameState.Play), (Common.Gold, Game.Timer, Game.GameState));

        Assert.True(GameScene.RunUntil(() => GameScene.State == "GameOverLose", 31));
        // The second loss takes another life. The booster offer is not shown again.
        Assert.Equal((3, false), (Common.Lives, GameScene.Content<FormContentGameOverLose>().BoostersSectionVisible));
        Common.Lives = 0;
        GameScene.Content<FormContentGameOverLose>().RestartClickedExecute();
        // With no lives, a restart goes to LivesStatus instead of playing.
        Assert.Equal("LivesStatus", GameScene.State);
        Assert.NotNull(GameScene.Content<FormContentLivesStatus>());
        Common.Lives = 3;
        // Setting lives back makes the state machine return to the fail screen without a click.
        Assert.Equal("GameOverLose", GameScene.State);
        GameScene.Content<FormContentGameOverLose>().RestartClickedExecute();
        GameScene.WaitForPlay();
        // A restart from the fail screen takes no extra life, because the loss already did. It
        // counts attempt 2 and stays in this scene.
        Assert.Equal((3, 2, null), (Common.Lives, Instance.CurrentGameAttempt, GameScene.NextScene));
    }

    [Fact]
    public void PauseStopsTheTimeAndContinuesOrRestartsOrExitsAtTheCostOfALife()
    {
        Boot();
        Play("""
            "Target":{"Type":"Likes","Count":10},"Condition":{"Type":"Time","Count":60}
            """);

        GameScene.Content<FormGameHUD>().PauseClickedExecute();
        var timer = Game.Timer;
        GameScene.Run(1);
        // Paused, the time scale is 0, so a second of player loop leaves the game timer unchanged.
        Assert.Equal(("GamePause", 0f, timer), (GameScene.State, Time.timeScale, Game.Timer));
        GameScene.Content<FormGamePause>().ContinueClickedExecute();
        Assert.Equal(("Main", 1f), (GameScene.State, Time.timeScale));

        GameScene.Content<FormGameHUD>().PauseClickedExecute();
        GameScene.Content<FormGamePause>().RestartClickedExecute();
        // A restart from pause asks for confirmation first. Confirming costs a life (5 to 4) and
        // starts attempt 2.
        Assert.Equal("LivesWarning", GameScene.State);
        GameScene.Content<FormDialogConfirmation>().Ok();
        GameScene.WaitForPlay();
        Assert.Equal((4, 2), (Common.Lives, Instance.CurrentGameAttempt));

        GameScene.Content<FormGameHUD>().PauseClickedExecute();
        GameScene.Content<FormGamePause>().ExitClickedExecute();
        GameScene.Content<FormDialogConfirmation>().Ok();
        Assert.True(GameScene.RunUntil(() => GameScene.NextScene == Scenes.Map, 1));
        // Exiting through pause also costs a life once confirmed, leaving 3.
        Assert.Equal(3, Common.Lives);
    }

    [Fact]
    public void TheContextChangeAndALevelStartAndWinReachTheAnalyticsProviders()
    {
        Boot();
        // The captured log must hold each of the three events for each of the four providers, 12
        // checks in all. The doubled brace in the interpolated string matches a literal "{" after
        // the event name.
        var log = TestEngine.Log(() =>
        {
            Play("""
                "Target":{"Type":"Likes","Count":3},"Condition":{"Type":"Characters","Count":1}
                """, """[{"Items":["Dress_01"]}]""");
            Assert.True(GameScene.RunUntil(() => Waiting.Count == 1));
            Serve("Dress_01");
            Assert.True(GameScene.RunUntil(() => GameScene.State == "GameOverWin"));
        });

        foreach (var provider in new[] { "Firebase", "Unity Analytics", "Facebook", "AppsFlyer" })
            foreach (var name in new[] { "context_changed", "level_start", "level_complete" })
                Assert.Contains($"{provider} event: {name} {{", log);
        Assert.Equal(1, SharedAnalyticsHandler.LevelsCompletedCount);
    }

    [Fact]
    public void TheGameAndTheMapPlayTheirMusicAndTheGameOverScreenMutesItWhileItIsOpen()
    {
        MasterAudio.ResetStandIn();
        Boot();
        Play("""
            "Target":{"Type":"Likes","Count":100},"Condition":{"Type":"Time","Count":1}
            """);
        Assert.Equal(("Game", false), (MasterAudio.CurrentPlaylist, MasterAudio.PlaylistsMuted));

        Assert.True(GameScene.RunUntil(() => GameScene.State == "GameOverLose"));
        // The fail screen mutes the playlists while it is open, and a restart unmutes them.
        Assert.True(MasterAudio.PlaylistsMuted);
        GameScene.Content<FormContentGameOverLose>().RestartClickedExecute();
        Assert.False(MasterAudio.PlaylistsMuted);
        GameScene.WaitForPlay();

        MapScene.Load();
        Assert.Equal("Map", MasterAudio.CurrentPlaylist);
    }
}
