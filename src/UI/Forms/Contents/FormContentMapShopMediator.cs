/*
 * Fills the map shop dialog from a zero-based shop index passed as the form's first argument.
 * Loads the icon, title and description for that shop, and marks it available when the city's pass
 * count reaches the segment's required passes. The play button is wired on open and unwired on
 * close.
 */
using Contexts.Map;
using Data;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using UnityEngine;
using UnityEngine.UI;
using Utilities.HSM;

namespace UI.Forms.Contents
{
    public class FormContentMapShopMediator : FormContentMediator<FormDialogSimple, FormContentMapShop>
    {
        [StaticInject]
        private static IGameInstance    _gameInstance;
        [StaticInject]
        private static IDataService     _dataService;
        [StaticInject]
        private static ICommonDataProvider _commonDataProvider;


        protected override void OnFormOpen()
        {
            base.OnFormOpen();

            // Args[0] must be a boxed int; the unboxing cast throws for any other type.
            int index = (int)Form.Args[0];
            // Resources and localization keys are one-based: index 2 gives Shop_3, MAP/SHOP_NAME_3
            // and MAP/SHOP_DESC_3.
            int number = index + 1;

            Image iconPrefab = Resources.Load<Image>(string.Format("Map/{0}/ShopIcons/Shop_{1}", _gameInstance.CurrentCity, number));

            string name = I2.Loc.LocalizationManager.GetTranslation(string.Format("MAP/SHOP_NAME_{0}", number));
            Form.SetTitle(name);
            string description = I2.Loc.LocalizationManager.GetTranslation(string.Format("MAP/SHOP_DESC_{0}", number));

            // For example, 4 passes against a requirement of 5 shows the shop as unavailable;
            // exactly 5 makes it available.
            bool isAvailable = _commonDataProvider.CurrentCityPasses >= _dataService.Segments[index].RequiredPasses;
            View.Init(iconPrefab.sprite, description, isAvailable);

            View.PlayButtonClicked += View_PlayButtonClicked;
        }

        protected override void OnFormClose()
        {
            base.OnFormClose();
            // Removing the handler on close keeps reopened forms from stacking duplicate play
            // handlers.
            View.PlayButtonClicked -= View_PlayButtonClicked;
        }

        #region View Events Handlers
        private void View_PlayButtonClicked()
        {
            // The message is published with no fields set.
            MessageRouter.Publish(new PlayChosenLevelMessage());
        }
        #endregion
    }
}
