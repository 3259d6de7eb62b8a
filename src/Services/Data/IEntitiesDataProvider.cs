/*
 * Declares per-segment entity queries: the declared entities, the unlocked subset, upgrade levels
 * and upgrade data, and the product-creation checks. Results are keyed by entity or product id
 * strings, and most methods take an optional segment index that defaults to -1.
 */
using System.Collections.Generic;
using Data;
using Kernel.ServiceLocator;

namespace Services.Data
{
    public interface IEntitiesDataProvider : IService
    {
        Dictionary<string, EntityData> GetDeclaredEntities(int segmentIndex);

        /// <summary>
        /// Unlike most lookups here, both indices are required, with no -1 default, and the result
        /// maps an id string to an int.
        /// </summary>
        Dictionary<string, int> UnlockLevelEntities(int segmentIndex, int levelIndex);

        Dictionary<string, EntityData> GetUnlockedEntities(int segmentIndex);

        int GetEntityUpgradeLevel(string entityId, int segmentIndex = -1);

        void SetEntityUpgradeLevel(string entityId, int upgradeLevel, int segmentIndex = -1);

        EntityData GetEntityData(string entityId, int segmentIndex = -1);

        EntityUpgradeData GetEntityUpgradeData(string entityId, int upgradeLevel, int segmentIndex = -1);

        /// <summary>
        /// Checks a product id, a draft id and a component id together. ComponentExists checks a
        /// component id on its own.
        /// </summary>
        bool CanCreateProduct(string productId, string draftId, string componentId, int segmentIndex = -1);

        bool ComponentExists(string componentId, int segmentIndex = -1);

        List<string> GetUnlockedProducts(int segmentIndex);

        Dictionary<string, int> GetProductsUnlockLevels(int segmentIndex = -1);
    }
}
