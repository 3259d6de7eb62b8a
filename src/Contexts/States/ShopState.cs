/*
 * Gold shop state. Its dialog form follows the create, open, close and destroy lifecycle, and two
 * handlers act on purchase messages.
 */
using Kernel.Core;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.IAP;
using Services.Data;
using Services.Analytics;

namespace Contexts.States
{
    public class ShopState
    {
        [StaticInject]
        private static ICommonDataProvider _commonDataProvider;

        [StaticInject]
        private static IIAPService _iapService;

        [StaticInject]
        private static IPlayerSaves _playerSaves;

        private Form _shopGold;

        private void Awake()
        {
            _shopGold = UI.Forms.FormDialogSimple.Create("ShopGold");
        }

        private void OnEnter()
        {
            _shopGold.Open();
        }

        private void OnExit()
        {
            if(_shopGold != null)
            {
                _shopGold.Close();
            }
        }

        private void OnDestroy()
        {
            if(_shopGold != null)
                _shopGold.Destroy();
        }

        /// <summary>
        /// Passes only the product id on; the purchase outcome is handled by the IAP service.
        /// </summary>
        public void BuyIAP(BuyIAPMessage eventArgs)
        {
            _iapService.BuyProduct(eventArgs.Id);
        }

        public void BuyLives(BuyLivesMessage eventArgs)
        {
            // Lives are bought only when gold covers the price and lives are not already full.
            // Then lives are added, the gold is spent with reason "lives", and the saves go to the
            // cloud. For example, with 100 gold and a price of 30 the purchase goes through; with
            // 20 gold nothing changes and nothing is reported.
            if(_commonDataProvider.Gold >= eventArgs.Price && !_commonDataProvider.IsFullLives)
            {
                _commonDataProvider.Lives += eventArgs.Count;
                _commonDataProvider.GoldSpend(eventArgs.Price, "lives");
                _playerSaves.SaveToCloud();
            }
        }
    }
}
