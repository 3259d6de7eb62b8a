/*
 * Runs the map, shop and game tutorials and checks them in four ways: the messages they publish,
 * whether TutorialBehaviour is open, the scene state, and the saved list of completed tutorials.
 * Listen turns the three tutorial messages into "started:", "step:" and "completed:" strings, so
 * most assertions compare that list or its last entry. A test boots through TestEngine or
 * GameTests, loads a scene, then moves on by frames, game time or RunUntil until an expected step
 * is heard, tapping forms or stations in between. Several tests load the scene again after
 * completion and expect the tutorial not to start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Contexts.Game;
using Contexts.Game.Components;
using Contexts.Map.Components;
using Contexts.Shop.Components;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.Data;
using Services.GameCore;
using Types;
using UniRx;
using UI.Behaviours;
using UI.Components;
using UI.Forms;
using UI.Forms.Contents;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorials of each scope, through TutorialService and the tutorial states as the scene
/// contexts create them from the shipped tutorial data.
/// </summary>
public class TutorialTests
{
    /// <summary>
    /// Resolved on every access, so it follows whichever service the latest boot registered.
    /// </summary>
    private static IPlayerSaves Saves => Locator.Resolve<IPlayerSaves>();

    /// <summary>What the tutorials announce: "started:", "step:" and "completed:" with the id.</summary>
    private static IDisposable Listen(List<string> heard) => new CompositeDisposable
    {
        MessageRouter.Subscribe<TutorialStartedMessage>(m => heard.Add("started:" + m.Id)),
        MessageRouter.Subscribe<TutorialStepMessage>(m => heard.Add("step:" + m.Id)),
        MessageRouter.Subscribe<TutorialCompletedMessage>(m => heard.Add("completed:" + m.Id)),
    };

    private static bool IsSaved(string id)
    {
        // The common data is reloaded before the completed list is read, so the check reflects
        // what was saved.
        Saves.LoadCommon();
        return Saves.Data.Common.Tutorial.CompletedTutorials.Contains(id);
    }

    [Fact]
    public void TheMapBeginningTutorialPointsAtTheOpenLevelUntilItIsChosenThenNeverAgain()
    {
        TestEngine.FreshDataFolder();
        TestEngine.Boot();
        var heard = new List<string>();
        using (Listen(heard))
        {
            // Loading the map with tutorials on must start Map_Beginning exactly once and leave
            // the map in Main with the tutorial open on its first step.
            MapScene.Load(tutorials: true);
            Assert.Single(heard, "started:Map_Beginning");
            Assert.Equal("step:Map_Beginning_1", heard.Last());
            Assert.True(TutorialBehaviour.IsOpen);
            Assert.Equal("Main", MapScene.State);

            // Clicking the MapLevel whose Index is 1, with null event data, closes the tutorial,
            // moves the map to LevelStart and completes the tutorial.
            UnityEngine.Object.FindObjectsOfType<MapLevel>().Single(l => l.Index == 1).OnPointerClick(null);
            Assert.False(TutorialBehaviour.IsOpen);
            Assert.Equal("LevelStart", MapScene.State);
            Assert.Equal("completed:Map_Beginning", heard.Last());
            Assert.True(IsSaved("Map_Beginning"));

            heard.Clear();
            // Once Map_Beginning is saved as completed, a reload neither starts it nor opens the
            // tutorial, and the map still goes to LevelStart.
            MapScene.Reload();
            Assert.DoesNotContain("started:Map_Beginning", heard);
            Assert.False(TutorialBehaviour.IsOpen);
            Assert.Equal("LevelStart", MapScene.State);
        }
    }

    [Fact]
    public void EachMapTutorialOfTheDataStartsWhenItsLevelIsReachedAndShowsItsHints()
    {
        TestEngine.FreshDataFolder();
        TestEngine.Boot();
        // One pass for each map tutorial in the shipped data. Each pass calls BootWithLevelsWon,
        // which starts from a fresh folder.
        var data = Locator.Resolve<IDataService>().TutorialData.MapStates;
        foreach (var tutorial in data)
        {
            var level = tutorial.LevelData;
            // If the tutorial's level is Completed, levels up to its index are won; otherwise up
            // to the index before it. For example, Index 4 not Completed gives
            // BootWithLevelsWon(3), which wins levels 0 to 3.
            TestEngine.BootWithLevelsWon(level.Index - (level.State == LevelStates.Completed ? 0 : 1));
            // Every tutorial before this one, in data order, is marked completed before the map
            // loads.
            foreach (var done in data.TakeWhile(t => t != tutorial))
                Locator.Resolve<ITutorialService>().CompleteTutorial(done.Id);
            var heard = new List<string>();
            using (Listen(heard))
            {
                MapScene.Load(tutorials: true);
                // The next level is presented, then the player taps each hint that a tap closes.
                MapScene.Frames(60);
                // After 60 frames the latest message must be a step of this tutorial, matched by
                // its id followed by an underscore.
                Assert.StartsWith("step:" + tutorial.Id + "_", heard.Last());
                // Two taps, each followed by 30 frames. The null-conditional skips a tap when no
                // FormTutorial is showing.
                for (var tap = 0; tap < 2; tap++, MapScene.Frames(30))
                    MapScene.Content<FormTutorial>()?.OnPointerDown(null);
            }
        }
    }

    [Fact]
    public void TheShopTutorialLeadsThroughTwoUpgradesAndIsThenDone()
    {
        // The shop items the tutorial names are unlocked free by level 1 and upgradable once
        // level 3 is won.
        TestEngine.BootWithLevelsWon(2);
        var common = Locator.Resolve<ICommonDataProvider>();
        var heard = new List<string>();
        using (Listen(heard))
        {
            // Opening the shop with these two items must start Shop_UpgradeItems and show step 01
            // at once.
            MetaScenes.Shop("DressDummy", "Steamer");
            Assert.Equal(new[] { "started:Shop_UpgradeItems", "step:Shop_UpgradeItems_01" }, heard);

            foreach (var id in new[] { "DressDummy", "Steamer" })
            {
                UnityEngine.Object.FindObjectsOfType<ShopEntity>().Single(e => e.Id == id).OnPointerDown(null);
                MetaScenes.Frames(3);
                // Gold is expected to be 50 before each upgrade and 0 after, so the second item
                // finds 50 again after the first upgrade spent everything.
                Assert.Equal(50, common.Gold);
                MetaScenes.Content<FormContentUpgradeShopItem>().UpgradeClickedExecute();
                MetaScenes.Frames(3);
                Assert.Equal(0, common.Gold);
                Assert.Equal(2, Locator.Resolve<IEntitiesDataProvider>().GetEntityUpgradeLevel(id));
            }
            // The two upgrades pass through steps 01 to 05, compared by the last two characters of
            // each step message.
            Assert.Equal(new[] { "01", "02", "03", "04", "05" }, heard.Where(h => h.StartsWith("step:")).Select(h => h.Substring(h.Length - 2)));
            Assert.True(TutorialBehaviour.IsOpen);

            // The Home button must complete both Shop_UpgradeItems and Map_UpgradeItems, as the
            // last two messages, and ask for the map next.
            MetaScenes.Content<FormTopMostHUD>().OpenHomeClickedExecute();
            MetaScenes.Frames(3);
            Assert.Equal(new[] { "completed:Shop_UpgradeItems", "completed:Map_UpgradeItems" }, heard.Skip(heard.Count - 2));
            Assert.Equal(Scenes.Map, MetaScenes.NextScene);
            Assert.True(IsSaved("Shop_UpgradeItems") && IsSaved("Map_UpgradeItems"));

            heard.Clear();
            // Both tutorials are saved as completed, so reopening the shop publishes nothing.
            MetaScenes.Shop("DressDummy", "Steamer");
            Assert.Empty(heard);
        }
    }

    [Fact]
    public void ANewPlayersFirstLevelTeachesProductionStepByStepAndIsWonByTappingTheStationsItPointsAt()
    {
        GameTests.Boot();
        var heard = new List<string>();
        using (Listen(heard))
        {
            GameScene.Load(tutorials: true);
            // Both stations are found by id and the index 1.
            var (steamer, mannequin) = (GameScene.Station<ReworkEntity>("Steamer", 1), GameScene.Station<DummyEntity>("DressDummy", 1));
            var steamed = 0;
            // Counts only the work-complete messages that come from this steamer.
            using var worked = MessageRouter.Subscribe<EntityWorkCompleteMessage>(m => steamed += m.Entity == steamer ? 1 : 0);
            // Runs the game until the latest message is the given step of
            // Game_ProductionBeginning. The assertion fails if RunUntil reports that it was not
            // reached.
            void Asks(string step) => Assert.True(GameScene.RunUntil(() => heard.Last() == "step:Game_ProductionBeginning_" + step));

            Asks("01");
            // After this tap the next step awaited is 04, so the test does nothing for any step in
            // between.
            GameScene.Content<FormTutorial>().OnPointerDown(null);
            Asks("04");
            GameScene.Station<UsableEntity>("DressStorage_1").Tap();
            Asks("05");
            steamer.Click();
            Asks("06");
            // The mannequin is tapped only once GameTests.Waiting has an entry.
            Assert.True(GameScene.RunUntil(() => GameTests.Waiting.Any()));
            mannequin.Tap();
            Asks("09");
            GameScene.Station<UsableEntity>("JeansStorage_1").Tap();
            // The steamer must finish work twice before it is clicked again.
            Assert.True(GameScene.RunUntil(() => steamed == 2));
            steamer.Click();
            Asks("11");
            GameScene.Station<UsableEntity>("DressTop_2_1").Tap();
            // The tutorial completes on the DressTop_2_1 tap, before the final mannequin tap that
            // leads to the win.
            Assert.Equal("completed:Game_ProductionBeginning", heard.Last());
            mannequin.Tap();

            Assert.True(GameScene.RunUntil(() => GameScene.State == "GameOverWin"));
            // The win must record 2 successful orders and 6 likes.
            Assert.Equal((2, 6), (GameTests.Game.CharactersOrderSuccess, GameTests.Game.Likes));
        }
    }

    [Fact]
    public void EachGameTutorialOfTheDataStartsAtItsLevel()
    {
        GameTests.Boot();
        var heard = new List<string>();
        using (Listen(heard))
            foreach (var tutorial in Locator.Resolve<IDataService>().TutorialData.GameStates)
            {
                // Each game tutorial in the data is loaded at its own LevelIndex. The heard list
                // keeps growing across loads, so Contains is used.
                Locator.Resolve<IGameInstance>().CurrentLevel = tutorial.LevelIndex;
                GameScene.Load(tutorials: true);
                Assert.Contains("started:" + tutorial.Id, heard);
            }
    }

    [Fact]
    public void TheOrderUsedTargetTutorialExplainsTheGoalAtTheFirstOrderWhileTheGamePausesThenNeverAgain()
    {
        GameTests.Boot();
        Locator.Resolve<IGameInstance>().CurrentLevel = 3;
        var heard = new List<string>();
        using (Listen(heard))
        {
            GameScene.Load(tutorials: true);
            // Level 3 starts two tutorials on load, Game_TargetOrderUsed first and Game_Common
            // second.
            Assert.Equal(new[] { "started:Game_TargetOrderUsed", "started:Game_Common" }, heard);

            Assert.True(GameScene.RunUntil(() => TutorialBehaviour.IsOpen));
            // When the first step opens, the time scale is 0 while GameTests.Waiting is non-empty,
            // so the game is paused at the first order.
            Assert.Equal(("step:Game_TargetOrderUsed_01", 0f, true), (heard.Last(), Time.timeScale, GameTests.Waiting.Any()));
            GameScene.Content<FormTutorial>().OnPointerDown(null);
            Assert.Equal("step:Game_TargetOrderUsed_02", heard.Last());
            GameScene.Content<FormTutorial>().OnPointerDown(null);
            // Completing the tutorial puts the time scale back to 1. The following 0.2 of game
            // time lets the form close.
            Assert.Equal(("completed:Game_TargetOrderUsed", 1f), (heard.Last(), Time.timeScale));
            GameScene.Run(0.2f);
            Assert.False(TutorialBehaviour.IsOpen);
            Assert.True(IsSaved("Game_TargetOrderUsed"));

            heard.Clear();
            // With the tutorial saved, a reload starts nothing, and the form stays shut even once
            // an order is waiting.
            GameScene.Load(tutorials: true);
            Assert.Empty(heard);
            Assert.True(GameScene.RunUntil(() => GameTests.Waiting.Any()));
            Assert.False(TutorialBehaviour.IsOpen);
        }
    }

    [Fact]
    public void TheCommonTutorialExplainsALossOnTheOrdersUsed_ABrokenSteamerWhosePivotItCannotPointAtLeavesTheGameRunning()
    {
        GameTests.Boot();
        var heard = new List<string>();
        using (Listen(heard))
        {
            // The target and condition are given as a JSON fragment with a single order. With an
            // OrderUsed count of 1, serving that one order must lead to the ConditionFailed step
            // with the game paused.
            GameTests.Play("""
                "Target":{"Type":"Likes","Count":100},"Condition":{"Type":"OrderUsed","Count":1}
                """, """[{"Items":["Dress_01"]}]""", commonTutorial: true);
            Assert.True(GameScene.RunUntil(() => GameTests.Waiting.Count == 1));
            GameTests.Serve("Dress_01");
            Assert.True(GameScene.RunUntil(() => heard.Last() == "step:Game_ConditionFailed_OrderUsed"));
            Assert.Equal(0f, Time.timeScale);
            GameScene.Content<FormTutorial>().OnPointerDown(null);
            Assert.Equal(("completed:Game_ConditionFailed_OrderUsed", 1f), (heard.Last(), Time.timeScale));
        }

        // A second run on a fresh boot uses a Time condition, so this part is only about the
        // broken steamer.
        GameTests.Boot();
        GameTests.Play("""
            "Target":{"Type":"Likes","Count":100},"Condition":{"Type":"Time","Count":100}
            """, commonTutorial: true);
        var steamer = GameScene.Station<ReworkEntity>("Steamer", 1);
        // With Identity removed from the steamer's pivot, the test expects the time scale to stay
        // at 1 after the steamer breaks.
        UnityEngine.Object.Destroy(steamer.Pivot.GetComponent<Components.Identity>());
        var broken = false;
        using var subscription = MessageRouter.Subscribe<EntityBrokenMessage>(m => broken = true);
        GameScene.Station<UsableEntity>("DressStorage_1").Tap();
        Assert.True(GameScene.RunUntil(() => broken, 10));
        GameScene.Run(0.2f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheSelectTutorialWaitsForTheEarringsWhenAnotherProductIsPickedAtItsFactory()
    {
        GameTests.Boot();
        // Segment data gives EarringsMaker two products, Earrings_1 and Shoes_1, a WorkTime of 2
        // and an UnlockedLevel of 12. The current level is set to 11 below.
        GameScene.Segment("""
            {"Entities":{"EarringsMaker":{"Group":"Earrings","Upgrades":[{"UnlockedLevel":12,"WorkTime":2,"Production":[{"Id":"Earrings_1"},{"Id":"Shoes_1"}]}]}}}
            """);
        Locator.Resolve<IGameInstance>().CurrentLevel = 11;
        var heard = new List<string>();
        using (Listen(heard))
        {
            GameScene.Load(tutorials: true);
            var maker = GameScene.Station<SelectFactoryEntity>("EarringsMaker");
            void Asks(string step) => Assert.True(GameScene.RunUntil(() => heard.Last() == "step:Game_ProductionSelect_" + step));

            Asks("01");
            GameScene.Content<FormTutorial>().OnPointerDown(null);
            Asks("02");
            maker.Tap();
            Asks("03");
            // Picking Shoes_1 instead of the earrings at step 03 leaves time running at 1.
            GameScene.Elements<UISelector>().Single().Pick("Shoes_1");
            Assert.Equal(1f, Time.timeScale);
            // This goes past the WorkTime of 2 set above. Tapping the maker again must then bring
            // step 03 back a second time.
            GameScene.Run(2.2f);
            maker.Tap();
            Assert.True(GameScene.RunUntil(() => heard.Count(h => h == "step:Game_ProductionSelect_03") == 2));
        }
    }
}
