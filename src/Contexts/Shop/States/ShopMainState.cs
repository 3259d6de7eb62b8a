/*
 * Owns the upgrade dialog form: Awake creates it, ShowUpgradeForm opens it for an item id,
 * UpgradeShopItem performs a purchase and closes it, and OnDestroy destroys it.
 */
using Kernel.ServiceLocator;
using Services.Data;
using UnityEngine;
using UI.Forms;
using Kernel.UI;
using Kernel.HSM;

namespace Contexts.Shop.States
{
    public class ShopMainState
    {
        [StaticInject]
        static ICommonDataProvider _commonDataProvider;
        [StaticInject]
        static IEntitiesDataProvider _entitiesDataProvider;

        private Form _formUpgradeShopItem;

        protected void Awake()
        {
            _formUpgradeShopItem = FormDialogSimple.Create("UpgradeShopItem");
        }

        protected void OnDestroy()
        {
            if (_formUpgradeShopItem != null)
            {
                _formUpgradeShopItem.Destroy();
            }
        }

        public void ShowUpgradeForm(string id)
        {
            _formUpgradeShopItem.Open(id);
        }

        public void UpgradeShopItem(string id, int price, int level)
        {
            // Too little gold returns silently, leaving the form open and nothing changed.
            if (_commonDataProvider.Gold < price)
                return;

            // The level is saved before the message is published, so listeners that re-read the
            // upgrade level see the new one.
            _entitiesDataProvider.SetEntityUpgradeLevel(id, level);
            _commonDataProvider.GoldSpend(price, "upgrade", id);

            _formUpgradeShopItem.Close();

            MessageRouter.Publish(new ShopItemUpgradedMessage()
                                  {
                                          Id = id,
                                          Level = level
                                  });
        }
    }
}
