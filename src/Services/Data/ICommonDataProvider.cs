/*
 * Declares the shared player resources: gold, lives and the time until the next life is restored,
 * each with its own Action<int> event. Gold has no setter and changes only through GoldAccrual and
 * GoldSpend, which take a reason (a GoldAccrualType, or a product type and optional product id).
 * Lives and the restore time have public setters.
 */
using System;
using Data;
using Kernel.ServiceLocator;
using Types;

namespace Services.Data
{
    public interface ICommonDataProvider : IService
    {
        event Action<int> GoldChanged;
        event Action<int> LivesChanged;
        event Action<int> LifeNextRestoringTimeChanged;

        void Update();

        ShopGoldData ShopGoldData { get; }

        LivesData LivesData { get; }

        int Gold { get; }

        void GoldAccrual(int value, GoldAccrualType type);

        void GoldSpend(int value, string productType, string productId = null);

        int Lives { get; set; }

        int LifeNextRestoringTime { get; set; }

        bool IsFullLives { get; set; }

        int CurrentCityPasses { get; set; }
    }
}
