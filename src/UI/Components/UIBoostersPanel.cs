using System.Collections.Generic;
using Data;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.Data;
using Types;
using UnityEngine;

namespace UI.Components
{
    /// <summary>
    /// The boosters a dialog offers for the current level (level start, pause, game over).
    /// </summary>
    public class UIBoostersPanel : MonoBehaviour
    {
        [StaticInject] private static IBoostersDataProvider _boostersDataProvider;

        private BoosterScreenId _screenId;

        public Dictionary<string, BoosterData> Boosters { get; private set; } = new Dictionary<string, BoosterData>();

        /// <summary>
        /// Takes the boosters offered of the type for the current level; the screen is reported
        /// with each booster used.
        /// </summary>
        public void Init(BoosterOfferTypes offerType, bool beforeLevel = false, BoosterScreenId screenId = BoosterScreenId.StartLevel)
        {
            Boosters = _boostersDataProvider.GetOfferedBoosters(offerType);
            _screenId = screenId;
        }

        /// <summary>
        /// A booster's button: one from stock, or bought with gold when there is none, is used for
        /// the level (once a level) and UsedBoosterMessage tells the screen. Nothing happens when
        /// it is already used or cannot be paid for.
        /// </summary>
        public void BoosterClickedExecute(string id)
        {
            if (_boostersDataProvider.IsBoosterUsed(id))
                return;
            if (_boostersDataProvider.GetBoosterAvailableCount(id) == 0 && !_boostersDataProvider.TryBuyBooster(id))
                return;

            _boostersDataProvider.UseBooster(id);
            MessageRouter.Publish(new UsedBoosterMessage { Id = id, ScreenId = _screenId });
        }

        public void ShowBoosters()
        {
            gameObject.SetActive(true);
            MessageRouter.Publish(new ShownBoostersPanelMessage());
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
