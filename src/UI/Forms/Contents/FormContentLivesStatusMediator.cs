/*
 * Mediates the no-energy dialog. Shop gold data is cached at initialization. On open, buying is
 * enabled only when gold is at least the lives price, the price is shown, and the restore text is
 * filled at once before the mediator subscribes to countdown changes. A buy click publishes a
 * message with the cached lives count and price. Close removes both handlers.
 */
using System;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using I2.Loc;
using UI.Messages;
using UI.Behaviours;
using Data;

namespace UI.Forms.Contents
{
    public class FormContentLivesStatusMediator : FormContentMediator<FormDialogSimple, FormContentLivesStatus>
    {
        [StaticInject] private static ICommonDataProvider _commonDataProvider = null;
        [StaticInject] private static IDataService _dataService = null;
        
        /// <summary>
        /// Cached once in OnInitialized; the buy message reads its count and price from here.
        /// </summary>
        private ShopGoldData _shopGoldData;

        protected override void OnInitialized()
        {
            _shopGoldData = _commonDataProvider.ShopGoldData;
        }

        protected override void OnFormOpen()
        {
            Form.SetTitle(ScriptLocalization.NO_ENERGY_TITLE);
            View.CanBuy = _commonDataProvider.Gold >= _shopGoldData.LivesPrice;
            View.Price = _dataService.ShopGoldData.LivesPrice;
            // Called directly so the text is correct before the first change event arrives.
            CommonDataProvider_LifeNextRestoringTimeChanged(_commonDataProvider.LifeNextRestoringTime);
            _commonDataProvider.LifeNextRestoringTimeChanged += CommonDataProvider_LifeNextRestoringTimeChanged;

            View.BuyClickedEvent += View_BuyClickedEvent;
        }

        private void CommonDataProvider_LifeNextRestoringTimeChanged(int time)
        {
            // With full lives the countdown text is cleared.
            if(_commonDataProvider.IsFullLives)
            {
                View.RestoreText = string.Empty;
            }
            else
            {
                var span = TimeSpan.FromSeconds(time);
                // Time is in seconds: 125 gives 02:05.
                string timeStr = $"{span.Minutes:D2}:{span.Seconds:D2}";
                View.RestoreText = string.Format(ScriptLocalization.ENERGY_RESTORE_FORMAT, 1, timeStr);
            }
        }

        protected override void OnFormClose()
        {
            _commonDataProvider.LifeNextRestoringTimeChanged -= CommonDataProvider_LifeNextRestoringTimeChanged;
            View.BuyClickedEvent -= View_BuyClickedEvent;
        }

        private void View_BuyClickedEvent()
        {
            MessageRouter.Publish(new BuyLivesMessage { Count = _shopGoldData.LivesAddCount, Price = _shopGoldData.LivesPrice });
        }
    }
}
