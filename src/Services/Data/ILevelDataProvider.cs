/*
 * Declares per-level lookups for orders, level parameters, level data, rewards and unlock tables,
 * each addressed by a segment index and a level index that default to -1. GetRewards returns a
 * list, while GiveRewards returns nothing.
 */
using System.Collections.Generic;
using Data;
using Kernel.ServiceLocator;

namespace Services.Data
{
    public interface ILevelDataProvider : IService
    {
        Dictionary<string, OrderData> GetDeclaredOrders(int segmentIndex = -1);

        List<LevelOrderData> GetLevelOrders(int segmentIndex = -1, int levelIndex = -1);

        LevelParametersData GetLevelParameters(int segmentIndex = -1, int levelIndex = -1);

        LevelData GetLevelData(int segmentIndex = -1, int levelIndex = -1);

        /// <summary>
        /// isReplayLevel is the first argument of both reward methods and is required, so it can't
        /// be left at a default the way the indices can.
        /// </summary>
        List<RewardData> GetRewards(bool isReplayLevel, int segmentIndex = -1, int levelIndex = -1);

        void GiveRewards(bool isReplayLevel, int segmentIndex = -1, int levelIndex = -1);

        Dictionary<string, UnlockData> UnlockTable(int segmentIndex = -1, int levelIndex = -1);

        Dictionary<string, UnlockData> GetUnlockedTable(int segmentIndex = -1);
    }
}
