/*
 * Plain message types for the shop: item selection, an upgrade request with price and level, an
 * upgrade result, and data-free signals for the upgrade form opening and closing.
 */
namespace Contexts.Shop
{
    public class ShopItemSelectedMessage
    {
        public string Id { get; set; }
    }

    public class ShopItemUpgradeMessage
    {
        public string Id { get; set; }

        public int Price { get; set; }

        public int Level { get; set; }
    }

    public class ShopItemUpgradedMessage
    {
        public string Id { get; set; }

        public int Level { get; set; }
    }

    public class FormUpgradeShopItemOpenedMessage
    {
    }

    public class FormUpgradeShopItemClosedMessage
    {
    }
}
