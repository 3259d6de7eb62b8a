/*
 * Plays levels over the station set declared in Stations, taps stations through the GameScene and
 * GameTests helpers, and checks the production chain: storage, rework, mannequins, holders,
 * selectors, a shelf with its refill, drafts and makeup. PlayStations boots, installs the segment
 * and starts a level whose customers carry the given orders, then waits until all of them are
 * waiting. The last rule tests call GameUtility.PassProduct, OrderValidator and
 * CharacterOrdersSystem directly. Timed checks run just short of and just past each WorkTime or
 * DangerTime, so a step's boundary is pinned between two asserts.
 */
using System.Collections.Generic;
using System.Linq;
using Contexts.Game;
using Contexts.Game.Components;
using Contexts.Game.Systems;
using Kernel.HSM;
using Kernel.ServiceLocator;
using UI.Components;
using UnityEngine.EventSystems;
using Xunit;
using static GameScene;
using static GameTests;

/// <summary>
/// Production: products made at the stations, held, reworked, assembled and handed to a
/// customer, through the stations as GameSceneSystem sets them up; then the rules it rests on.
/// </summary>
public class ProductionTests
{
    /// <summary>The stations as the rule tests declare them over the world's, and the orders only these make; HatStand opens at level 2.</summary>
    private const string Stations = """
        {"Entities":{
          "DressStorage":{"Group":"Dress","Upgrades":[{"UnlockedLevel":1,"WorkTime":1,"Production":[{"Id":"Dress_1"}],"AnimateIfNew":true}]},
          "Steamer":{"Group":"Dress","Upgrades":[{"UnlockedLevel":1,"WorkTime":2,"DangerTime":3,"ExtraLikes":1}]},
          "DressStyle_1":{"Group":"Dress","Upgrades":[{"UnlockedLevel":1,"Production":[{"Id":"DressStyle_1"}]}]},
          "ShoesBox":{"Group":"Shoes","Upgrades":[{"UnlockedLevel":1,"Production":[{"Id":"Shoes_1"}]}]},
          "HatStand":{"Group":"Hat","Upgrades":[{"UnlockedLevel":2,"Production":[{"Id":"Hat_1"}]}]},
          "DressDummy":{"Group":"Dress","Upgrades":[{"UnlockedLevel":1}]},
          "DressMaker":{"Group":"Dress","Upgrades":[{"UnlockedLevel":1,"WorkTime":2,"Production":[{"Id":"Dress_1"},{"Id":"Dress_2"}]}]},
          "DressHolder":{"Group":"Dress","Upgrades":[{"UnlockedLevel":1}]},
          "ShoesMaker":{"Group":"Shoes","Upgrades":[{"UnlockedLevel":1,"WorkTime":1,"Production":[{"Id":"Shoes_1"},{"Id":"Shoes_2"}]}]},
          "ShoesHolder":{"Group":"Shoes","Upgrades":[{"UnlockedLevel":1}]},
          "PerfumeShelf":{"Group":"Perfume","Upgrades":[{"UnlockedLevel":1,"Usable":2,"Production":[{"Id":"Perfume_1"}]}]},
          "RefillItems":{"Group":"Perfume","Upgrades":[{"UnlockedLevel":1,"WorkTime":1,"Refill":["PerfumeShelf"]}]},
          "BagMaker":{"Group":"Bag","Upgrades":[{"UnlockedLevel":1,"WorkTime":1,"Production":[{"Id":"Bag_1"}]}]},
          "BagDummy":{"Group":"Bag","Upgrades":[{"UnlockedLevel":1}]},
          "Cloth_1":{"Group":"Bag","Upgrades":[{"UnlockedLevel":1}]},
          "ClothHolder":{"Group":"Bag","Upgrades":[{"UnlockedLevel":1}]},
          "Makeup_1":{"Group":"Makeup","Upgrades":[{"UnlockedLevel":1,"WorkTime":1,"DangerTime":1,"Production":[{"Id":"Makeup_1"}]}]}},
         "Orders":{
          "Shoes_2":{"Group":"Shoes","Layer":{"Products":["Shoes_2"]}},
          "Look":{"Group":"Shoes","Layer":{"Products":["Dress_2","Shoes_2"],"Layer":{"Products":["DressStyle_1"]}}},
          "Perfume_1":{"Group":"Perfume","Layer":{"Products":["Perfume_1"]}},
          "Hat_1":{"Group":"Hat","Layer":{"Products":["Hat_1"]}}}}
        """;

    /// <summary>Plays a level of the stations with the scripted customers' orders (each a JSON list of order ids).</summary>
    private static void PlayStations(params string[] customers)
    {
        Boot();
        Segment(Stations);
        // The Likes target and Time condition of 100 sit far above what these tests reach.
        // MaxCharactersOnScene and the one-entry CreateCharactersSequence both equal the customer
        // count, so all customers come at once. The $$ raw string needs doubled braces for
        // interpolation, so single braces stay JSON; with three customers this gives
        // "MaxCharactersOnScene":3 and [3], and an order list ["Perfume_1"] becomes
        // {"Items":["Perfume_1"]} inside the array.
        Play($$"""
            "Target":{"Type":"Likes","Count":100},"Condition":{"Type":"Time","Count":100},"MaxCharactersOnScene":{{customers.Length}},"CreateCharactersSequence":[{{customers.Length}}]
            """, "[" + string.Join(",", customers.Select(c => $$"""{"Items":{{c}}}""")) + "]");
        // RunUntil reports whether the condition was met, so the test fails here if any customer
        // never starts waiting.
        Assert.True(RunUntil(() => Waiting.Count == customers.Length));
    }

    [Fact]
    public void ProductsMadeHeldReworkedAndAssembledAtTheStationsGoToTheCustomerWhoseOrderTakesThem()
    {
        // One customer with two orders, Dress_02 and Shoes_01.
        PlayStations("""["Dress_02","Shoes_01"]""");
        var customer = Waiting.Single();
        var scene = Locator.Resolve<GameSceneSystem>();
        // The second argument picks among copies of a station; DressDummy has two.
        var dummy = Station<DummyEntity>("DressDummy", 1);
        // DressStorage sets AnimateIfNew, which puts it among the scene's new entities.
        Assert.Contains(Station<UsableEntity>("DressStorage"), scene.NewEntities);
        Assert.Equal(new[] { dummy, Station<DummyEntity>("DressDummy", 2) }, scene.DummyEntities);
        // HatStand unlocks at level 2, so this level leaves it unregistered.
        Assert.False(Station<UsableEntity>("HatStand").IsRegistered);

        // A dress taken from the storage (1 s) is steamed (2 s), put on the mannequin and styled there.
        Station<UsableEntity>("DressStorage").Tap();
        // 3.2 s covers the storage's 1 s and the steamer's 2 s with a margin, so the steamed dress
        // is ready for the click.
        Run(3.2f);
        Station<ReworkEntity>("Steamer", 1).Click();
        Assert.Equal(new[] { "Dress_1" }, dummy.Products);
        Station<UsableEntity>("DressStyle_1").Tap();
        // The mannequin's stack of Dress_1 and DressStyle_1 now names the Dress_02 order.
        Assert.Equal("Dress_02", dummy.OrderId);

        // Shoes chosen at the maker are made onto its holder.
        Station<SelectFactoryEntity>("ShoesMaker").Tap();
        Elements<UISelector>().Single().Pick("Shoes_1");
        var holder = Station<HolderEntity>("ShoesHolder");
        // ShoesMaker's WorkTime is 1, well inside the limit of 2 given to RunUntil.
        Assert.True(RunUntil(() => holder.ContainsProduct("Shoes_1"), 2));

        holder.Tap();
        // The holder handed Shoes_1 to the customer, so only Dress_02 is left.
        Assert.Equal(new[] { "Dress_02" }, customer.Orders);
        var used = new List<string>();
        // The subscription is disposed right after the single tap, so only that tap's use messages
        // are caught.
        using (MessageRouter.Subscribe<EntityUseMessage>(m => used.Add(m.OrderId)))
            dummy.Tap();
        Assert.Equal(new[] { "Dress_02" }, used);
        Assert.Equal((0, 0, 0), (customer.Orders.Count, dummy.Products.Count, holder.Products.Count));
        // The likes are written as 3 + 1 to keep apart the steamer's ExtraLikes of 1.
        Assert.Equal((1, 3 + 1), (Game.CharactersOrderSuccess, Game.Likes));
    }

    [Fact]
    public void AHolderTakesAnOrdersProductsLayerByLayer_ATapHandsOnlyTheOrderItCompleted_ADoubleTapDropsThem()
    {
        PlayStations("""["Dress_02"]""");
        var holder = Station<HolderEntity>("ShoesHolder");
        var holders = new List<HolderEntity> { holder };
        var dropped = new List<string>();
        // The using declaration keeps this subscription until the method ends, so it sees the
        // double tap further down.
        using var subscription = MessageRouter.Subscribe<HolderEntityDropCompleteMessage>(m => dropped.Add(m.ProductId));

        // A holder only takes a product that still leads to an order: no order starts with
        // DressStyle_1, a second Dress_1 is refused, and no order goes on from Dress_1 with
        // Shoes_2.
        Assert.False(GameUtility.PassProduct("DressStyle_1", holders));
        Assert.True(GameUtility.PassProduct("Dress_1", holders));
        Assert.False(GameUtility.PassProduct("Dress_1", holders));
        Assert.False(GameUtility.PassProduct("Shoes_2", holders));
        // Its completed order so far is Dress_1, which the customer does not want.
        holder.Tap();
        // Dress_1 alone is not an order the customer wants, so the tap hands nothing and the
        // holder keeps it.
        Assert.True(holder.ContainsProduct("Dress_1"));

        // The style now fits on top of Dress_1, and together they make Dress_02.
        Assert.True(GameUtility.PassProduct("DressStyle_1", holders));
        Run(0.6f);
        holder.Tap();
        // That tap handed the completed order over, emptying the holder and counting one success.
        Assert.Equal((false, 1), (holder.HasProducts, Game.CharactersOrderSuccess));

        GameUtility.PassProduct("Dress_2", holders);
        Run(0.6f);
        holder.DoubleTap();
        Assert.False(holder.HasProducts);
        // The drop message names only Dress_2, the one product left on the holder.
        Assert.Equal(new[] { "Dress_2" }, dropped);
    }

    [Fact]
    public void AShelfServesFromItsStock_EmptyItCallsTheRefillWhichRestocksItAfterItsTimeAndAHalfSecondMore()
    {
        // Three customers each want Perfume_1, while the shelf's Usable stock is 2.
        PlayStations("""["Perfume_1"]""", """["Perfume_1"]""", """["Perfume_1"]""");
        var shelf = Station<ConsumeFactoryEntity>("PerfumeShelf");

        shelf.Tap();
        shelf.Tap();
        // Two taps serve two customers and empty the stock, leaving the third customer waiting.
        Assert.Equal((0, 1), (shelf.Count, Waiting.Count));
        // Empty, it serves nobody and its refill starts: the refill's 1 s and 1.5 s more.
        shelf.Tap();
        Assert.Single(Waiting);
        // The refill needs its own 1 s plus 1.5 s, so 2.5 s in all: at 2.4 s the stock is still 0,
        // and at 2.6 s it is back to 2.
        Run(2.4f);
        Assert.Equal(0, shelf.Count);
        Run(0.2f);
        Assert.Equal(2, shelf.Count);

        // The stock drops only for a customer served; a tap on the refill tops it up in 1 s.
        shelf.Tap();
        shelf.Tap();
        // The first tap serves the last customer; the second finds nobody to serve and leaves the
        // stock at 1.
        Assert.Equal(1, shelf.Count);
        Station<RefillEntity>("RefillItems").Tap();
        // A direct tap on the refill takes only its WorkTime of 1 s, so the stock is still 1 at
        // 0.9 s and back to 2 at 1.1 s.
        Run(0.9f);
        Assert.Equal(1, shelf.Count);
        Run(0.2f);
        Assert.Equal(2, shelf.Count);
    }

    [Fact]
    public void AReworkTakesOneProductAtATime_WorksItThenHoldsItInDangerUntilATapDeliversIt_ElseItBreaksAndADoubleTapBinsIt()
    {
        PlayStations("""["Shoes_01"]""");
        var (storage, steamer) = (Station<UsableEntity>("DressStorage"), Station<ReworkEntity>("Steamer", 1));
        // Shoes on both mannequins: nothing can take the dress after them.
        Station<UsableEntity>("ShoesBox").Tap();
        var events = new List<string>();
        // The three subscriptions add to one list, so its order records the order in which the
        // events came.
        using var consumed = MessageRouter.Subscribe<EntityConsumeMessage>(m => events.Add($"{m.Entity.Identity.Id} {m.Success}"));
        using var worked = MessageRouter.Subscribe<EntityWorkCompleteMessage>(m => events.Add(m.Entity.Identity.Id + " worked"));
        using var broken = MessageRouter.Subscribe<EntityBrokenMessage>(m => events.Add(m.Entity.Identity.Id + " broken"));

        // The steamer takes the first dress and refuses the second while it works (2 s).
        storage.Tap();
        Run(1.1f);
        storage.Tap();
        Run(1.1f);
        // The storage's first dress (1 s) goes to the steamer; the second comes at 2.2 s, while
        // the steamer still works its 2 s, and is refused.
        Assert.Equal(new[] { "DressStorage worked", "DressStorage True", "DressStorage worked", "DressStorage False" }, events);

        // In danger (3 s) a tap that cannot deliver leaves it there, and it breaks.
        Run(1f);
        Assert.Equal("Steamer worked", events.Last());
        // With both mannequins full the click cannot deliver, so the steamer reports a failed
        // consume and keeps the dress.
        steamer.Click();
        Assert.Equal("Steamer False", events.Last());
        // DangerTime is 3 s after the work ended near 3 s: at 5.8 s it is still held, and by 6.2 s
        // it has broken.
        Run(2.6f);
        Assert.Equal("Steamer False", events.Last());
        Run(0.4f);
        Assert.Equal("Steamer broken", events.Last());

        // A click on the broken steamer changes nothing; it still shows the broken product and
        // takes no new dress.
        steamer.Click();
        Assert.Equal((false, 1), (steamer.CanConsume("Dress_1"), steamer.Views.Count));
        // The double tap bins the broken product and clears the view, so the steamer can take a
        // dress again.
        steamer.DoubleTap();
        Assert.Equal((true, 0), (steamer.CanConsume("Dress_1"), steamer.Views.Count));
    }

    [Fact]
    public void AMannequinTakesOnlyProductsThatStillLeadToAnOrder_FillingEveryMannequinSucceedsWhenOneTakesIt_ADoubleTapBinsAll()
    {
        PlayStations("""["Dress_02"]""");
        var (first, second) = (Station<DummyEntity>("DressDummy", 1), Station<DummyEntity>("DressDummy", 2));
        var results = new List<string>();
        using var consumed = MessageRouter.Subscribe<EntityConsumeMessage>(m => results.Add($"{m.ProductId} {m.Success}"));

        // No order begins with the style; the shoe box fills every mannequin, once.
        Station<UsableEntity>("DressStyle_1").Tap();
        Station<UsableEntity>("ShoesBox").Tap();
        Station<UsableEntity>("ShoesBox").Tap();

        // The style is refused because no order begins with it; the first shoe box tap fills both
        // mannequins as one success, and the second finds no mannequin to take it.
        Assert.Equal(new[] { "DressStyle_1 False", "Shoes_1 True", "Shoes_1 False" }, results);
        // The mannequins take the order id their stack names, here Shoes_01 on each.
        Assert.Equal(("Shoes_01", "Shoes_01"), (first.OrderId, second.OrderId));
        // The customer wants another order: the mannequin keeps its own.
        first.Tap();
        // The customer wants Dress_02, not Shoes_01, so the tap hands nothing and the mannequin
        // keeps its product.
        Assert.Equal(new[] { "Shoes_1" }, first.Products);
        second.DoubleTap();
        // The double tap empties the second mannequin and clears its order id to the empty string.
        Assert.Equal((0, ""), (second.Products.Count, second.OrderId));
    }

    [Fact]
    public void AnOrdersLayersComeInTurnInAnyOrderWithinALayer_OnlyTheWholeStackNamesTheOrder()
    {
        Boot();
        Segment(Stations);
        List<string> Stack(params string[] products) => products.ToList();

        // Look's first layer holds Dress_2 and Shoes_2 in either order; DressStyle_1 fits only
        // once both are there.
        Assert.True(OrderValidator.CanConsume(Stack("Shoes_2"), "Dress_2"));
        Assert.False(OrderValidator.CanConsume(Stack("Shoes_2"), "DressStyle_1"));
        Assert.True(OrderValidator.CanConsume(Stack("Shoes_2", "Dress_2"), "DressStyle_1"));
        Assert.Equal("Shoes_2", OrderValidator.GetOrderId(Stack("Shoes_2")));
        // A part of Look names no order; only the full stack does, and one product more names none
        // again.
        Assert.Equal("", OrderValidator.GetOrderId(Stack("Shoes_2", "Dress_2")));
        Assert.Equal("Look", OrderValidator.GetOrderId(Stack("Shoes_2", "Dress_2", "DressStyle_1")));
        Assert.Equal("", OrderValidator.GetOrderId(Stack("Shoes_2", "Dress_2", "DressStyle_1", "Shoes_1")));
    }

    [Fact]
    public void CustomersAreOfferedOnlyOrdersTheOpenStationsMake_AtMostTwoOfAGroupAndNoneTwice()
    {
        Boot();
        Segment(Stations);
        // No customers are scripted here; orders come from the order system at Difficulty 100.
        Play("""
            "Target":{"Type":"Likes","Count":100},"Condition":{"Type":"Time","Count":100},"Difficulty":100
            """);
        // Maps each declared order id to its group, for the per-group check below.
        var groups = Locator.Resolve<Services.Data.ILevelDataProvider>().GetDeclaredOrders().ToDictionary(o => o.Key, o => o.Value.Group);

        // Difficulty 100: three orders each; HatStand, which makes Hat_1, opens at level 2.
        var draws = Enumerable.Range(0, 30).Select(_ => Locator.Resolve<CharacterOrdersSystem>().GetNextOrder()).ToList();

        Assert.All(draws, orders =>
        {
            Assert.Equal(3, orders.Distinct().Count());
            Assert.DoesNotContain("Hat_1", orders);
            // Grouping each draw by order group keeps every group to at most two orders.
            Assert.All(orders.GroupBy(o => groups[o]), group => Assert.InRange(group.Count(), 1, 2));
        });
        // Look needs three stations and still shows up in at least one draw.
        Assert.Contains("Look", draws.SelectMany(o => o));
    }

    [Fact]
    public void AStationsSelectorClosesOnAPressBesideItsIcons_AndIgnoresAPickWhileItsHoldersAreFull()
    {
        PlayStations("""["Shoes_2"]""");
        var (maker, holder, customer) = (Station<SelectFactoryEntity>("ShoesMaker"), Station<HolderEntity>("ShoesHolder"), Waiting.Single());

        maker.Tap();
        // A pick of null stands for a press beside the icons, which closes the selector and leaves
        // the maker idle.
        Elements<UISelector>().Single().Pick(null);
        Assert.True(maker.IsIdle);
        Run(0.5f);

        maker.Tap();
        var selector = Elements<UISelector>().Single();
        selector.Pick("Shoes_1");
        Assert.True(RunUntil(() => holder.ContainsProduct("Shoes_1"), 2));
        // The holder is full: the pick is ignored and the selector stays for a later one.
        maker.Tap();
        selector = Elements<UISelector>().Single();
        selector.Pick("Shoes_2");
        Run(1.1f);
        // The holder still holds Shoes_1, so the Shoes_2 pick is ignored: after 1.1 s, past the 1
        // s WorkTime, the maker has no product and the holder has no Shoes_2.
        Assert.Equal((null, false), (maker.CurrentProductId, holder.ContainsProduct("Shoes_2")));

        holder.DoubleTap();
        // The same selector object is used again, showing it stayed open for a later pick.
        selector.Pick("Shoes_2");
        Assert.True(RunUntil(() => holder.ContainsProduct("Shoes_2"), 2));
        holder.Tap();
        // Shoes_2 completes the customer's only order, so the list ends empty.
        Assert.Empty(customer.Orders);
    }

    [Fact]
    public void CopiesOfAStationShareOneSelector_APickGoesToTheFirstIdleCopy_WithNoneIdleItIsDropped()
    {
        PlayStations("""["Dress_11"]""");
        var (first, second) = (Station<ShareFactoryEntity>("DressMaker", 1), Station<ShareFactoryEntity>("DressMaker", 2));
        // Both DressMaker copies share this one selector.
        var selector = Elements<UISharedSelector>().Single();

        selector.Pick("Dress_1");
        selector.Pick("Dress_2");
        selector.Pick("Dress_1");
        // The first pick goes to copy 1 and the second to copy 2; the third finds neither copy
        // idle and is dropped.
        Assert.Equal(("Dress_1", "Dress_2"), (first.CurrentProductId, second.CurrentProductId));

        // 2.1 s passes DressMaker's WorkTime of 2, so both copies are idle again, each product on
        // the holder of the same copy number.
        Run(2.1f);
        Assert.Equal((true, true), (first.IsIdle, second.IsIdle));
        Assert.True(Station<HolderEntity>("DressHolder", 1).ContainsProduct("Dress_1"));
        Assert.True(Station<HolderEntity>("DressHolder", 2).ContainsProduct("Dress_2"));
    }

    [Fact]
    public void ADraftTakesOneComponentThatMakesItsProduct_FromTheSceneOrAComponentHolder_AndWorksItOntoItsHolder()
    {
        PlayStations("""["Bag_01"]""", """["Bag_01"]""");
        var (draft, bags, cloths) = (Station<DraftFactoryEntity>("BagMaker"), Station<HolderEntity>("BagDummy", 1), Station<HolderEntity>("ClothHolder"));
        var cloth = new List<HolderEntity> { cloths };
        Assert.False(GameUtility.PassProduct("Dress_1", cloth));
        Assert.True(GameUtility.PassProduct("Cloth_1", cloth));
        // The cloth holder takes Cloth_1 once and refuses a product that makes no bag.
        Assert.False(GameUtility.PassProduct("Cloth_1", cloth));
        // No draft open: nobody takes the component.
        cloths.Tap();
        Assert.True(cloths.HasProducts);

        // One draft from the scene's cloth, pressed through the draft's blocker; the next from the
        // holder's.
        draft.Tap();
        var board = Elements<UIDraft>().Single();
        var blocker = board.Get<UnityEngine.Transform>("_blocker").gameObject;
        EventSystem.current.UnderPointer.AddRange(new[] { blocker, Station<ComponentEntity>("Cloth_1").gameObject });
        // UnderPointer lists the blocker and the scene's cloth, so a press that hits the blocker
        // reaches the cloth beneath it, and the draft takes it as its component.
        board.OnPointerDown(new PointerEventData(null) { pointerCurrentRaycast = new RaycastResult { gameObject = blocker } });
        Assert.Equal("Bag_1", draft.CurrentProductId);
        Assert.True(RunUntil(() => bags.ContainsProduct("Bag_1"), 2));
        bags.Tap();

        draft.Tap();
        cloths.Tap();
        // With a draft open, the cloth holder's tap hands over its cloth.
        Assert.False(cloths.HasProducts);
        Assert.True(RunUntil(() => bags.ContainsProduct("Bag_1"), 2));
        bags.Tap();
        // Two bags went to the two customers, one from each cloth.
        Assert.Equal(2, Game.CharactersOrderSuccess);
    }

    [Fact]
    public void MakeupSeatsACustomerWhoWantsIt_ATapInItsDangerTimeServesTheOrder_LettingThatRunOutFailsIt()
    {
        PlayStations("""["Makeup_01","Shoes_01"]""");
        var (makeup, customer) = (Station<InteractableEntity>("Makeup_1"), Waiting.Single());
        var broken = 0;
        using var subscription = MessageRouter.Subscribe<EntityBrokenMessage>(m => broken++);

        // A tap while it works (1 s) does nothing; its danger time (1 s) then runs out.
        makeup.Tap();
        // The tap seats the customer who wants makeup.
        Assert.Equal(Types.CharacterInteractState.Makeup, customer.Navigation.InteractState);
        Run(0.5f);
        makeup.Click();
        // 0.5 s plus 1.6 s passes both the 1 s of work and the 1 s of danger, so the early click
        // did nothing and the makeup breaks once.
        Run(1.6f);
        Assert.Equal((1, Types.CharacterInteractState.None), (broken, customer.Navigation.InteractState));
        // A failed makeup releases the customer but leaves the Makeup_01 order open.
        Assert.Contains("Makeup_01", customer.Orders);

        makeup.Tap();
        Run(1.1f);
        // At 1.1 s the makeup is within its danger time, so the click serves the order.
        makeup.Click();
        Assert.Equal(Types.CharacterInteractState.None, customer.Navigation.InteractState);
        Assert.Equal(new[] { "Shoes_01" }, customer.Orders);
        makeup.Tap();
        // With no makeup order left, another tap does not seat the customer.
        Assert.Equal(Types.CharacterInteractState.None, customer.Navigation.InteractState);
    }
}
