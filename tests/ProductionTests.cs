using System.Collections.Generic;
using System.Linq;
using Contexts.Game;
using Contexts.Game.Components;
using Contexts.Game.Systems;
using Kernel.HSM;
using Kernel.ServiceLocator;
using UI.Components;
using Xunit;
using static GameScene;
using static GameTests;

/// <summary>
/// Production (job 25): products made at the stations, held, reworked, assembled and handed to a
/// customer, through the stations as GameSceneSystem sets them up; then the rules it rests on.
/// </summary>
public class ProductionTests
{
    /// <summary>The segment's stations and the orders they make, as the world data declares them; HatStand opens at level 2.</summary>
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
          "BagHolder":{"Group":"Bag","Upgrades":[{"UnlockedLevel":1}]},
          "Cloth_1":{"Group":"Bag","Upgrades":[{"UnlockedLevel":1}]},
          "ClothHolder":{"Group":"Bag","Upgrades":[{"UnlockedLevel":1}]},
          "Makeup_1":{"Group":"Makeup","Upgrades":[{"UnlockedLevel":1,"WorkTime":1,"DangerTime":1,"Production":[{"Id":"Makeup_1"}]}]}},
         "Orders":{
          "DressStyled":{"Group":"Dress","Weight":1,"Layer":{"Products":["Dress_1"],"Layer":{"Products":["DressStyle_1"]}}},
          "Dress_2":{"Group":"Dress","Layer":{"Products":["Dress_2"]}},
          "Shoes_2":{"Group":"Shoes","Layer":{"Products":["Shoes_2"]}},
          "Look":{"Group":"Shoes","Layer":{"Products":["Dress_2","Shoes_2"],"Layer":{"Products":["DressStyle_1"]}}},
          "Perfume_1":{"Group":"Perfume","Layer":{"Products":["Perfume_1"]}},
          "Bag_1":{"Group":"Bag","Layer":{"Products":["Bag_1"]}},
          "Makeup_1":{"Group":"Makeup","Layer":{"Products":["Makeup_1"]}},
          "Hat_1":{"Group":"Hat","Layer":{"Products":["Hat_1"]}}},
         "ProductComponents":{"Bag_1":{"DraftId":"BagDraft","ComponentId":"Cloth_1"}}}
        """;

    /// <summary>Plays a level of the stations with the scripted customers' orders (each a JSON list of order ids).</summary>
    private static void PlayStations(params string[] customers)
    {
        Boot();
        Segment(Stations);
        Play($$"""
            "Target":{"Type":"Likes","Count":100},"Condition":{"Type":"Time","Count":100},"MaxCharactersOnScene":{{customers.Length}},"CreateCharactersSequence":[{{customers.Length}}]
            """, "[" + string.Join(",", customers.Select(c => $$"""{"Items":{{c}}}""")) + "]");
        Assert.True(RunUntil(() => Waiting.Count == customers.Length));
    }

    [Fact]
    public void ProductsMadeHeldReworkedAndAssembledAtTheStationsGoToTheCustomerWhoseOrderTakesThem()
    {
        PlayStations("""["DressStyled","Shoes_1"]""");
        var customer = Waiting.Single();
        var scene = Locator.Resolve<GameSceneSystem>();
        var dummy = Station<DummyEntity>("DressDummy", 1);
        Assert.Contains(Station<UsableEntity>("DressStorage"), scene.NewEntities);
        Assert.Equal(new[] { dummy, Station<DummyEntity>("DressDummy", 2) }, scene.DummyEntities);
        Assert.False(Station<UsableEntity>("HatStand").IsRegistered);

        // A dress taken from the storage is steamed, put on the mannequin and styled there.
        Station<UsableEntity>("DressStorage").Tap();
        Run(3.2f);
        Station<ReworkEntity>("Steamer").Click();
        Assert.Equal(new[] { "Dress_1" }, dummy.Products);
        Station<UsableEntity>("DressStyle_1").Tap();
        Assert.Equal("DressStyled", dummy.OrderId);

        // Shoes chosen at the maker are made onto its holder.
        Station<SelectFactoryEntity>("ShoesMaker").Tap();
        Elements<UISelector>().Single().Pick("Shoes_1");
        var holder = Station<HolderEntity>("ShoesHolder");
        Assert.True(RunUntil(() => holder.ContainsProduct("Shoes_1"), 2));

        holder.Tap();
        Assert.Equal(new[] { "DressStyled" }, customer.Orders);
        dummy.Tap();
        Assert.Equal((0, 0, 0), (customer.Orders.Count, dummy.Products.Count, holder.Products.Count));
        Assert.Equal((1, 3 + 1), (Game.CharactersOrderSuccess, Game.Likes));
    }
}
