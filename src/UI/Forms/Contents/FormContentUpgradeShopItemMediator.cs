/*
 * Builds the upgrade dialog for one entity, whose id arrives as the form's first argument. It
 * reads the current upgrade level and its next level's data, and shows the next level's price. It
 * picks a single comparison to show: count change first, then work time, then extra likes. Opening
 * and closing are announced through the message router. The upgrade click publishes the id, price
 * and target level captured at open.
 */
using System;
using Contexts.Shop;
using Data;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using UnityEngine;

namespace UI.Forms.Contents
{
    public class FormContentUpgradeShopItemMediator : FormContentMediator<FormDialogSimple, FormContentUpgradeShopItem>
    {
        [StaticInject]
        private static IEntitiesDataProvider    _entitiesDataProvider;
        [StaticInject]
        private static IGameInstance            _gameInstance;

        [SerializeField]
        private Sprite                          _timeIcon;
        [SerializeField]
        private Sprite                          _likesIcon;

        /// <summary>
        /// Id, price and next level are stored at open so the click handler publishes the same
        /// values the player saw.
        /// </summary>
        private string                          _id;
        private int                             _price;
        private int                             _upgradeLevel;
        private int                             _nextUpgradeLevel;

        protected override void OnFormOpen()
        {
            Form.ShowTitle = false;

            // Any argument type is accepted; its ToString result becomes the entity id.
            _id = Form.Args[0].ToString();

            EntityData entityData = _entitiesDataProvider.GetEntityData(_id);

            _upgradeLevel = _entitiesDataProvider.GetEntityUpgradeLevel(_id);
            // For example, level 2 upgrades to level 3, and the price comes from level 3's data.
            _nextUpgradeLevel = _upgradeLevel + 1;
            EntityUpgradeData currentEntityUpgradeData = _entitiesDataProvider.GetEntityUpgradeData(_id, _upgradeLevel);
            EntityUpgradeData nextEntityUpgradeData = _entitiesDataProvider.GetEntityUpgradeData(_id, _nextUpgradeLevel);
            _price = nextEntityUpgradeData.Price;

            // The key uses the upper-cased id, so an id of "lamp" looks up SHOP_CONTEXT/LAMP.
            View.Title = I2.Loc.LocalizationManager.GetTranslation("SHOP_CONTEXT/" + _id.ToUpperInvariant());

            // Only the first differing field drives the display; if none of the three differ, no
            // comparison is created.
            if (currentEntityUpgradeData.Count != nextEntityUpgradeData.Count)
            {
                // Icons are per count, e.g. a count going from 2 to 3 loads "..._Count-2" and
                // "..._Count-3" for the current city and segment.
                string currentIconPath = string.Format("Shop/{0}/Segment_{1}/UpgradeIcons/{2}_Count-{3}", _gameInstance.CurrentCity, _gameInstance.CurrentSegment, _id, currentEntityUpgradeData.Count);
                string nextIconPath = string.Format("Shop/{0}/Segment_{1}/UpgradeIcons/{2}_Count-{3}", _gameInstance.CurrentCity, _gameInstance.CurrentSegment, _id, nextEntityUpgradeData.Count);
                View.CreateCompare(currentIconPath, nextIconPath);
            } 
            else if (currentEntityUpgradeData.WorkTime != nextEntityUpgradeData.WorkTime)
            {
                string iconPath = string.Format("Shop/{0}/Segment_{1}/UpgradeIcons/{2}_Default", _gameInstance.CurrentCity, _gameInstance.CurrentSegment, _id);
                Sprite icon = _timeIcon;
                string currentValue = string.Format("{0} {1}", currentEntityUpgradeData.WorkTime, I2.Loc.ScriptLocalization.SHOP_CONTEXT.PARAM_SEC);
                string nextValue = string.Format("{0} {1}", nextEntityUpgradeData.WorkTime, I2.Loc.ScriptLocalization.SHOP_CONTEXT.PARAM_SEC);
                // Both sides share the default icon; the time sprite and values such as "5 sec"
                // versus "4 sec" carry the difference.
                View.CreateCompare(iconPath, iconPath, icon, currentValue, nextValue);
            }
            else if (currentEntityUpgradeData.ExtraLikes != nextEntityUpgradeData.ExtraLikes)
            {
                string iconPath = string.Format("Shop/{0}/Segment_{1}/UpgradeIcons/{2}_Default", _gameInstance.CurrentCity, _gameInstance.CurrentSegment, _id);
                Sprite icon = _likesIcon;
                // Only the next level's bonus is shown, as "+N likes"; the current side gets no
                // text.
                string currentValue = null;
                string nextValue = string.Format("+{0} {1}", nextEntityUpgradeData.ExtraLikes, I2.Loc.ScriptLocalization.SHOP_CONTEXT.PARAM_LIKES);
                View.CreateCompare(iconPath, iconPath, icon, currentValue, nextValue);
            }

            View.Price = _price;
            View.UpgradeClicked += View_UpgradeClicked;
        }

        protected override void OnFormOpened()
        {
            // Opened and closed messages bracket the dialog's lifetime for other systems to react
            // to.
            MessageRouter.Publish(new FormUpgradeShopItemOpenedMessage());
        }

        protected override void OnFormClose()
        {
            View.UpgradeClicked -= View_UpgradeClicked;
        }

        protected override void OnFormClosed()
        {
            MessageRouter.Publish(new FormUpgradeShopItemClosedMessage());
        }

        #region View Events Handlers
        private void View_UpgradeClicked()
        {
            MessageRouter.Publish(new ShopItemUpgradeMessage() { Id = _id, Price = _price, Level = _nextUpgradeLevel });
        }
        #endregion
    }
}
