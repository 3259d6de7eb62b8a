/*
 * Declares the booster contract: reading a booster's config, listing the boosters offered for an
 * offer type, and keeping two separate records per id, an available count and a used set. Buying
 * is split into IsBoosterCanBeBought and TryBuyBooster, whose bool result tells the caller whether
 * the purchase went through.
 */
using System.Collections.Generic;
using Data;
using Kernel.ServiceLocator;
using Types;

namespace Services.Data
{
    public interface IBoostersDataProvider : IService
    {
        IEnumerable<string> UsedBoosters { get; }

        BoosterData GetBoosterConfig(string id);

        /// <summary>
        /// The segment and level indices default to -1 when omitted; how -1 is resolved is left to
        /// the implementation.
        /// </summary>
        Dictionary<string, BoosterData> GetOfferedBoosters(BoosterOfferTypes offerType, int segmentIndex = -1,
                                                            int levelIndex = -1);

        int GetBoosterAvailableCount(string id);

        void UseBooster(string id);

        bool IsBoosterUsed(string id);

        bool IsBoosterCanBeBought(string id);

        bool TryBuyBooster(string id);

        void RemoveUsedBooster(string id);

        void ClearUsedBoosters();

        void AddAvailableBooster(string id, int count);

        void RemoveAvailableBooster(string id, int count);
    }
}
