/*
 * Tests level rules in the Game scene. Each test boots fresh through GameTests' Boot and Play,
 * passing a level JSON fragment and its orders, then steps GameScene frames. Orders are served
 * with Serve, and results are read from Game, Common, GameScene.State and MessageRouter messages.
 * The tests cover combos and bonus likes, order-used conditions and targets, lose conditions, and
 * the ExtraLikes and ExtraClients boosters.
 */
using System.Collections.Generic;
using Contexts.Game;
using Kernel.HSM;
using Types;
using UI.Components;
using UI.Forms;
using Xunit;
using static GameTests;

/// <summary>The rules the Game scene's jobs rest on: combo, conditions, lose conditions, boosters.</summary>
public class GameRulesTests
{
    [Fact]
    public void ServesWithinTheComboWindowBuildACombo_FromThreeOnItPaysBonusLikes()
    {
        Boot();
        // Five customers, each ordering one Dress_01, with up to five on the scene. The time
        // condition of 100 is long enough not to end the level.
        Play("""
            "Target":{"Type":"Likes","Count":100},"Condition":{"Type":"Time","Count":100},"MaxCharactersOnScene":5,"CreateCharactersSequence":[5]
            """, """[{"Items":["Dress_01"]},{"Items":["Dress_01"]},{"Items":["Dress_01"]},{"Items":["Dress_01"]},{"Items":["Dress_01"]}]""");
        var bonuses = new List<(int, int)>();
        using var subscription = MessageRouter.Subscribe<BonusLikesMessage>(m => bonuses.Add((m.DeltaCount, m.TotalCount)));
        Assert.True(GameScene.RunUntil(() => Waiting.Count == 5));

        Serve("Dress_01");
        // A serve starts the combo at one point with its timer at 1. After 2.1 s without a serve,
        // both are back to zero.
        Assert.Equal((1, 1f), (Game.ComboPoints, Game.ComboTimer));
        GameScene.Run(2.1f);
        Assert.Equal((0, 0f), (Game.ComboPoints, Game.ComboTimer));

        // Four quick serves rebuild the combo to 4. The third pays a bonus of 3 (total 3) and the
        // fourth a bonus of 4 (total 7), so likes are 5 serves × 3 + 7 = 22.
        for (var i = 0; i < 4; i++)
            Serve("Dress_01");
        Assert.Equal(4, Game.ComboPoints);
        Assert.Equal(new[] { (3, 3), (4, 7) }, bonuses);
        Assert.Equal(5 * 3 + 7, Game.Likes);
        // Each bonus flies to the likes icon (0.65 s), fades (0.2 s) and only then goes.
        GameScene.Run(0.7f);
        // At 0.7 s both bonus items are past their flight but still fading. By 0.9 s they are
        // gone.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<UIBonusItem>().Length);
        GameScene.Run(0.2f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<UIBonusItem>());
    }

    [Fact]
    public void AnOrderUsedLevelEndsWithTheLastOrderItAllows_CountingThatServeForLikesAndTarget()
    {
        Boot();
        // One customer wants two items, and each served item uses one order. The condition allows
        // two, so the second serve ends the level, and its likes still bring the total to the
        // target of 3.
        Play("""
            "Target":{"Type":"Likes","Count":3},"Condition":{"Type":"OrderUsed","Count":2}
            """, """[{"Items":["Dress_01","Shoes_01"]}]""");
        Assert.True(GameScene.RunUntil(() => Waiting.Count == 1));

        Serve("Dress_01");
        // After the first item, one use is left and play goes on in Main.
        Assert.Equal((1, "Main"), (Game.GetOrderUsedLeft(), GameScene.State));
        Serve("Shoes_01");

        Assert.Equal(("GameOverWin", 3), (GameScene.State, Game.Likes));

        Boot();
        // The target counts Shoes_01 serves (2), and three uses are allowed. The first customer
        // takes Dress_01 and Shoes_01, and the second customer's Shoes_01 is the third use, which
        // also meets the target and wins.
        Play("""
            "Target":{"Type":"OrderUsed","Id":"Shoes_01","Count":2},"Condition":{"Type":"OrderUsed","Count":3}
            """, """[{"Items":["Dress_01","Shoes_01"]},{"Items":["Shoes_01"]}]""");
        Assert.True(GameScene.RunUntil(() => Waiting.Count == 1));
        Serve("Dress_01");
        Serve("Shoes_01");
        Assert.True(GameScene.RunUntil(() => Waiting.Count == 1));
        Serve("Shoes_01");

        Assert.Equal("GameOverWin", GameScene.State);
    }

    [Fact]
    public void ALoseConditionEndsTheLevelAtOnce_ACustomerOutOfPatienceOrADroppedProduct()
    {
        Boot();
        Play("""
            "Target":{"Type":"Likes","Count":1},"Condition":{"Type":"Time","Count":100},"LoseCondition":{"Type":"OrderFailed"}
            """, """[{"Items":["Dress_01"]}]""");
        // Nothing is served, so the only customer runs out of patience. OrderFailed then ends the
        // level, stops the timer and leaves 4 lives, with the timer between 70 and 80 of 100.
        Assert.True(GameScene.RunUntil(() => GameScene.State == "GameOverLose"));
        Assert.Equal((GameState.Lose, true, 4), (Game.GameState, Game.StopTimer, Common.Lives));
        Assert.InRange(Game.Timer, 70, 80);

        Boot();
        Play("""
            "Target":{"Type":"Likes","Count":1},"Condition":{"Type":"Time","Count":100},"LoseCondition":{"Type":"ProductDropped"}
            """);
        // Under ProductDropped, the drop message alone loses the level without running a frame.
        MessageRouter.Publish(new HolderEntityDropCompleteMessage { ProductId = "Dress_1" });
        Assert.Equal("GameOverLose", GameScene.State);
    }

    [Fact]
    public void ExtraLikesAddToEveryServe_ExtraClientsBoughtInPauseBringMoreCustomers()
    {
        // ExtraLikes is in use from the start. ExtraClients is bought from the pause form for all
        // 30 gold and raises the characters left from 1 to 4.
        Boot(gold: 30);
        Boosters.AddAvailableBooster("ExtraLikes", 1);
        Boosters.UseBooster("ExtraLikes");
        Play("""
            "Target":{"Type":"Likes","Count":100},"Condition":{"Type":"Characters","Count":1}
            """, """[{"Items":["Dress_01"]}]""");
        var states = new List<LevelBoosterStates>();
        using var subscription = MessageRouter.Subscribe<BoosterStateChangedMessage>(m => states.Add(m.State));

        GameScene.Content<FormGameHUD>().PauseClickedExecute();
        GameScene.Content<FormGamePause>().BoostersPanel.BoosterClickedExecute("ExtraClients");
        Assert.Equal(("Main", 0, 4), (GameScene.State, Common.Gold, Game.GetCharactersLeft()));

        Assert.True(GameScene.RunUntil(() => Waiting.Count == 1));
        Serve("Dress_01");
        // One serve pays its 3 likes plus 10 from ExtraLikes.
        Assert.Equal(3 + 10, Game.Likes);
        Assert.Equal(new[] { LevelBoosterStates.Applied, LevelBoosterStates.Triggered }, states);
    }
}
