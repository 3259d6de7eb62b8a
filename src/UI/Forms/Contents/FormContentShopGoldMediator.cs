/*
 * Fills the gold shop view from IAP and shop data and turns its buy events into router messages.
 * On open each IAP item gets its quantity and store price, the lives price is shown, and handlers
 * are attached; handlers are detached on close. The item scale-in animation starts only once the
 * form has finished opening.
 */
using Contexts.IAP;
using Contexts.Shop;
using Data;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Analytics;
using Services.Analytics.Definitions;
using Services.Analytics.Parameters;
using Services.Data;
using Services.GameCore;
using Services.IAP;
using UI.Components;
using UnityEngine;
using UnityEngine.Purchasing;
using Utilities.HSM;

namespace UI.Forms.Contents
{
    public class FormContentShopGoldMediator : FormContentMediator<FormDialogSimple, FormContentShopGold>
    {
        [StaticInject]
        private static ICommonDataProvider      _commonDataProvider;
        [StaticInject]
        private static IIAPService              _iapService;

        private ShopGoldData                    _shopGoldData;

        protected override void OnInitialized()
        {
            // Lives purchase data is cached once at initialisation; the displayed price and the
            // purchase both read it.
            _shopGoldData = _commonDataProvider.ShopGoldData;
        }

        protected override void OnFormOpen()
        {
            Form.SetTitle(I2.Loc.ScriptLocalization.SHOP);

            foreach (var item in View.Items)
            {
                // Non-IAP items, and IAP items with no configured data, keep the values set in the
                // scene.
                if (item.IsIAP)
                {
                    var iapData = _iapService.GetIAPData(item.Id);

                    if (iapData != null)
                    {
                        var product = _iapService.GetProduct(iapData.Id);

                        // The configured quantity is cast to int, so any fractional part is
                        // truncated.
                        item.Quantity = (int)iapData.Quantity;

                        if (product != null)
                        {
                            // Uses the store's localized price string; when the store has no
                            // product for that id, the price shows "-" but the quantity is still
                            // set.
                            item.Price = product.metadata.localizedPriceString;
                        }
                        else
                        {
                            item.Price = "-";
                        }
                    }
                }
            }

            View.LivesPrice = _shopGoldData.LivesPrice;

            View.BuyIAPEvent += View_BuyIAPEvent;
            View.BuyLivesEvent += View_BuyLivesEvent;
        }

        protected override void OnFormOpened()
        {
            // Started here rather than in OnFormOpen so the staggered animation begins after the
            // form itself is open.
            View.ShowItems();
        }

        protected override void OnFormClose()
        {
            View.BuyIAPEvent -= View_BuyIAPEvent;
            View.BuyLivesEvent -= View_BuyLivesEvent;
        }

        #region View Events Handlers
        private void View_BuyIAPEvent(string id)
        {
            MessageRouter.Publish(new BuyIAPMessage() { Id = id });
        }

        private void View_BuyLivesEvent()
        {
            // Count and price come from the same cached data the view showed, so the purchase
            // matches the displayed price.
            MessageRouter.Publish(new BuyLivesMessage() { Count = _shopGoldData.LivesAddCount, Price = _shopGoldData.LivesPrice });
        }
        #endregion
    }
}
