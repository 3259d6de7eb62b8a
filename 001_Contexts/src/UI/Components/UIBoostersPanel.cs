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

        public Dictionary<string, BoosterData> Boosters { get; private set; } = new Dictionary<string, BoosterData>();

        /// <summary>
        /// Takes the boosters offered of the type for the current level; the dialogs also pass
        /// their screen, which buying and using boosters (not part of the panel yet) would report.
        /// </summary>
        public void Init(BoosterOfferTypes offerType, bool beforeLevel = false, BoosterScreenId screenId = BoosterScreenId.StartLevel)
        {
            Boosters = _boostersDataProvider.GetOfferedBoosters(offerType);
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
