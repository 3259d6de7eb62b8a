/*
 * Looks up segment, level, order and reward data from the data service's segment list, where an
 * index of -1 means the game instance's current segment or level. GiveRewards applies each reward
 * by type through the boosters and common data providers and saves the current city. UnlockTable
 * builds a running map of table unlocks over levels 0 through the target level and stores it in a
 * field. GetUnlockedTable returns that field, so it holds the result of the latest UnlockTable
 * call and is null before the first one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.PlayerSaves;
using Kernel.ServiceLocator;
using Services.GameCore;
using Types;
using LevelData = Data.LevelData;
using UnlockData = Data.UnlockData;

namespace Services.Data.Impl
{
    [RegisterSingleton(typeof(ILevelDataProvider))]
    internal class LevelDataProvider : ILevelDataProvider
    {
        [StaticInject] private static IGameInstance _gameInstance;
        [StaticInject] private static IDataService _dataService;
        [StaticInject] private static IBoostersDataProvider _boostersDataProvider;
        [StaticInject] private static ICommonDataProvider _commonDataProvider;
        [StaticInject] private static IPlayerSaves _playerSaves;

        /// <summary>
        /// Running table-unlock map from the latest UnlockTable call, keyed by ItemId; each call
        /// replaces it with a new dictionary.
        /// </summary>
        private Dictionary<string, UnlockData> _unlockedTable;
        
        public CityData SaveCityData => _playerSaves.Data.City;

        public void Awake()
        {
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
        }

        public Dictionary<string, OrderData> GetDeclaredOrders(int segmentIndex)
        {
            // Only -1 is swapped for the current segment; any other negative value reaches the
            // range check and throws.
            var index = GetCurrentSegmentIndex(segmentIndex);
            var segments = _dataService.Segments;

            if (index < 0 || index > segments.Count - 1)
                throw new IndexOutOfRangeException($"segmentIndex: {index}");

            return _dataService.Segments[index].Orders;
        }

        public List<LevelOrderData> GetLevelOrders(int segmentIndex, int levelIndex)
        {
            return GetLevelData(segmentIndex, levelIndex).Orders;
        }

        public LevelParametersData GetLevelParameters(int segmentIndex, int levelIndex)
        {
            return GetLevelData(segmentIndex, levelIndex).Parameters;
        }

        public LevelData GetLevelData(int segmentIndex, int levelIndex)
        {
            // Each index is resolved on its own, so (-1, 3) reads level 3 of the current segment.
            var segIndex = GetCurrentSegmentIndex(segmentIndex);
            var lvlIndex = GetCurrentLevelIndex(levelIndex);
            var segments = _dataService.Segments;

            if (segIndex < 0 || segIndex > segments.Count - 1)
                throw new IndexOutOfRangeException($"segmentIndex: {segIndex}");

            var levels = _dataService.Segments[segIndex].Levels;

            if (lvlIndex < 0 || lvlIndex > levels.Count - 1)
                throw new IndexOutOfRangeException($"levelIndex: {lvlIndex}");

            return levels[lvlIndex];
        }

        public List<RewardData> GetRewards(bool isReplayLevel, int segmentIndex, int levelIndex)
        {
            // Replay levels take the shared replay reward list, so the indices are neither read
            // nor checked.
            return isReplayLevel
                ? _dataService.WorldCommonData.ReplayLevelRewards
                : GetLevelData(segmentIndex, levelIndex).Rewards;
        }

        public void GiveRewards(bool isReplayLevel, int segmentIndex, int levelIndex)
        {
            var rewards = GetRewards(isReplayLevel, segmentIndex, levelIndex);

            foreach (var reward in rewards)
            {
                // A reward whose type matches no case changes nothing, but the save below still
                // runs for it.
                switch (reward.Type)
                {
                    case RewardTypes.Booster:
                    {
                        _boostersDataProvider.AddAvailableBooster(reward.ItemId, reward.Value);
                        break;
                    }
                    case RewardTypes.Gold:
                    {
                        _commonDataProvider.GoldAccrual(reward.Value, GoldAccrualType.Reward);
                        break;
                    }
                    case RewardTypes.Energy:
                    {
                        // An ItemId of "Max" fills lives to full and ignores Value; any other
                        // ItemId adds Value to Lives.
                        if (reward.ItemId == "Max")
                            _commonDataProvider.IsFullLives = true;
                        else
                            _commonDataProvider.Lives += reward.Value;

                        break;
                    }
                    case RewardTypes.Pass:
                    {
                        _commonDataProvider.CurrentCityPasses += reward.Value;
                        break;
                    }
                }

                // The save sits inside the loop, so three rewards cause three saves and an empty
                // list causes none.
                _playerSaves.SaveCurrentCity();
            }
        }

        public Dictionary<string, UnlockData> UnlockTable(int segmentIndex, int levelIndex)
        {
            var segIndex = GetCurrentSegmentIndex(segmentIndex);
            var lvlIndex = GetCurrentLevelIndex(levelIndex);
            var result = new Dictionary<string, UnlockData>();
            var segments = _dataService.Segments;

            if (!segments.IsIndexInBounds(segIndex))
                throw new IndexOutOfRangeException(nameof(segmentIndex));

            var levels = segments[segIndex].Levels;

            if (!levels.IsIndexInBounds(lvlIndex))
                throw new IndexOutOfRangeException(nameof(levelIndex));

            _unlockedTable = new Dictionary<string, UnlockData>();

            // Levels are walked in order from 0, so a later level's entry for an ItemId overrides
            // an earlier one. Only the target level's own entries go into the returned result.
            for (var i = 0; i <= lvlIndex; i++)
            {
                var isLastIteration = i == lvlIndex;

                foreach (var unlocksData in levels[i].Unlocks.Where(x => x.Type == UnlockTypes.Table))
                {
                    // Every entry here has the Table type and is stored under its ItemId, so a
                    // match means the key is already present. Removing it first keeps the Add
                    // below from throwing. Two entries with the same ItemId in the target level
                    // would still make result.Add throw.
                    var existingTable = _unlockedTable.Values.FirstOrDefault(x => x.Type == unlocksData.Type &&
                                                                               x.ItemId == unlocksData.ItemId);
                    
                    if (existingTable != null)
                        _unlockedTable.Remove(unlocksData.ItemId);

                    // Level -1 revokes an unlock. Example: level 0 unlocks "A" and level 2 gives
                    // "A" Level -1; for target level 2, "A" is removed and not added back.
                    if (unlocksData.Level == -1)
                        continue;

                    _unlockedTable.Add(unlocksData.ItemId, unlocksData);

                    if (isLastIteration)
                        result.Add(unlocksData.ItemId, unlocksData);
                }
            }

            return result;
        }

        public Dictionary<string, UnlockData> GetUnlockedTable(int segmentIndex)
        {
            // segmentIndex is ignored; the map comes from the latest UnlockTable call, whatever
            // segment that call used.
            return _unlockedTable;
        }

        private int GetCurrentSegmentIndex(int segmentIndex)
        {
            return segmentIndex == -1 ? _gameInstance.CurrentSegment : segmentIndex;
        }

        private int GetCurrentLevelIndex(int levelIndex)
        {
            return levelIndex == -1 ? _gameInstance.CurrentLevel : levelIndex;
        }
    }
}
