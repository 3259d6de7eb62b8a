/*
 * Combines the entities declared per segment in the loaded world config with the unlock records
 * kept per segment in the current city's save. The save holds the upgrade level reached by each
 * unlocked entity, where 0 means no record. A declared upgrade list maps level n to index n - 1.
 * UnlockLevelEntities advances free upgrades whose unlock level has been reached. The other
 * queries read these records to list unlocked entities, their upgrade data and the products they
 * make. Most methods treat a segment index of -1 as the game instance's current segment.
 */
using System.Collections.Generic;
using System.Linq;
using Kernel.ServiceLocator;
using Data;
using Data.PlayerSaves;
using Services.GameCore;
using UnityEngine;

namespace Services.Data.Impl
{
    [RegisterSingleton(typeof(IEntitiesDataProvider))]
    class EntitiesDataProvider : IEntitiesDataProvider
    {
        [StaticInject] static IDataService      _dataService;
        [StaticInject] static IPlayerSaves      _playerSaves;
        [StaticInject] static IGameInstance     _gameInstance;

        public CityData SaveCityData { get { return _playerSaves.Data.City; } }

        public void Awake() {}
        public       void               Destroy()       {}
        public       void               Reset()         {}


        /// <summary>
        /// -1 selects the current segment. Any other value passes through unchanged, with no bounds
        /// check here.
        /// </summary>
        private int         GetCurrentSegmentIndex(int segmentIndex)
        {
            if (segmentIndex != -1)
                return segmentIndex;
            return _gameInstance.CurrentSegment;
        }

        public       Dictionary<string, EntityData> GetDeclaredEntities(int segmentIndex)
        {
            int currentSegmentIndex = GetCurrentSegmentIndex(segmentIndex);
            var segments = _dataService.Segments;
            // An index that fails the bounds check throws IndexOutOfRangeException, with the
            // variable name as its message, instead of returning null.
            if(segments.IsIndexInBounds(currentSegmentIndex) == false)
                throw new System.IndexOutOfRangeException(nameof(currentSegmentIndex));

            return segments[currentSegmentIndex].Entities;
        }

        /// <summary>
        /// Returns each entity whose level changed, with its new level. The index is used as given,
        /// so -1 is not turned into the current segment here.
        /// </summary>
        public Dictionary<string, int> UnlockLevelEntities(int segmentIndex, int levelIndex)
        {
            Dictionary<string, int> updatedEntities = new Dictionary<string, int>();

            var segments = _dataService.Segments;
            if(segments.IsIndexInBounds(segmentIndex) == false)
                throw new System.IndexOutOfRangeException(nameof(segmentIndex));

            var declaredSegment = segments[segmentIndex];

            global::Data.PlayerSaves.SegmentData saveSegment = null;
            // A save record for the segment is created on first use, so calling this for a new
            // segment adds an empty record even when nothing unlocks.
            if(SaveCityData.Segments.TryGetValue(segmentIndex, out saveSegment) == false)
            {
                saveSegment = new global::Data.PlayerSaves.SegmentData();
                SaveCityData.Segments.Add(segmentIndex, saveSegment);
            }

            // These records are gathered before the loop, so records added below are not in the
            // list. Each declared entity key is visited only once per call.
            var savedUnlockedEntities = saveSegment.Unlocked.FindAll(i => i.Type == Types.UnlockTypes.Entity);
            foreach (var declaredEntity in declaredSegment.Entities)
            {
                var entityId = declaredEntity.Key;
                var entity = declaredEntity.Value;
                int upgradeLevel = GetEntityUpgradeLevel(entityId, segmentIndex);
                // An entity already at its last declared upgrade is skipped, and the others can
                // move up at most one level per call.
                if (upgradeLevel < entity.Upgrades.Count)
                {
                    var nextUpgradeLevel = upgradeLevel + 1;
                    var nextUpgradeLevelData = GetEntityUpgradeData(entityId, nextUpgradeLevel, segmentIndex);

                    // The next level opens when UnlockedLevel - 1 is at most levelIndex and its
                    // price is zero or less; upgrades with a price are not advanced here. For
                    // example, UnlockedLevel 3 qualifies once levelIndex reaches 2.
                    if(nextUpgradeLevelData.UnlockedLevel - 1 <= levelIndex && nextUpgradeLevelData.Price <= 0)
                    {
                        var saveEntity = savedUnlockedEntities.Find(i => i.ItemId == entityId);
                        
                        if(saveEntity != null)
                        {
                            // The saved level is only ever raised here, never lowered.
                            if(saveEntity.Level < nextUpgradeLevel)
                            {
                                saveEntity.Level = nextUpgradeLevel;
                                updatedEntities.Add(entityId, nextUpgradeLevel);
                            }
                        }
                        else
                        {
                            saveSegment.Unlocked.Add(new global::Data.PlayerSaves.UnlockData() { Type = Types.UnlockTypes.Entity, ItemId = entityId, Level = nextUpgradeLevel });
                            updatedEntities.Add(entityId, nextUpgradeLevel);
                        }
                    }
                }
            }

            // The city save is written on every call, even when nothing changed.
            _playerSaves.SaveCurrentCity();

            return updatedEntities;
        }

        public       Dictionary<string, EntityData> GetUnlockedEntities(int segmentIndex)
        {
            Dictionary<string, EntityData> entities = new Dictionary<string, EntityData>();
            if (SaveCityData.Segments.ContainsKey(segmentIndex))
            {
                // The index is used as given, so -1 gives an empty result unless a record is
                // stored under -1. An id that appears more than once is added once. An id missing
                // from the declared entities is stored with a null value.
                foreach (var info in SaveCityData.Segments[segmentIndex].Unlocked.Where(i => i.Type == Types.UnlockTypes.Entity))
                {
                    var entityId = info.ItemId;
                    if(entities.ContainsKey(entityId) == false)
                        entities.Add(entityId, GetEntityData(entityId, segmentIndex));
                }
            }

            return entities;
        }
        public       int                GetEntityUpgradeLevel(string entityId, int segmentIndex)          
        {
            int currentSegmentIndex = GetCurrentSegmentIndex(segmentIndex);
            int level = 0;
            if (SaveCityData.Segments.ContainsKey(currentSegmentIndex))
            {
                // Gives 0 when the segment has no record or the entity was never unlocked. If one
                // id has several records, the first one counts.
                var entity = SaveCityData.Segments[currentSegmentIndex].Unlocked.Where(i => i.Type == Types.UnlockTypes.Entity).FirstOrDefault(i => i.ItemId == entityId);
                if (entity != null)
                {
                    level = entity.Level;
                }
            }

            return level;
        }
        public       void               SetEntityUpgradeLevel(string entityId, int upgradeLevel, int segmentIndex)        
        {
            int currentSegmentIndex = GetCurrentSegmentIndex(segmentIndex);
            if (SaveCityData.Segments.ContainsKey(currentSegmentIndex))
            {
                // Only an entity that already has a record is updated; none is created. Nothing is
                // saved when the segment has no record.
                var entity = SaveCityData.Segments[currentSegmentIndex].Unlocked.Where(i => i.Type == Types.UnlockTypes.Entity).FirstOrDefault(i => i.ItemId == entityId);
                if (entity != null)
                {
                    entity.Level = upgradeLevel;
                }

                _playerSaves.SaveCity(_gameInstance.CurrentCity, SaveCityData);
            }
        }
        public       EntityData         GetEntityData(string entityId, int segmentIndex)                  
        {
            int currentSegmentIndex = GetCurrentSegmentIndex(segmentIndex);
            var entities = GetDeclaredEntities(currentSegmentIndex);
            // GetDeclaredEntities already throws for a bad segment index, so null here means an
            // unknown entity id or a null entity map.
            if (entities == null || entities.ContainsKey(entityId) == false)
                return null;
            return entities[entityId];
        }
        public       EntityUpgradeData  GetEntityUpgradeData(string entityId, int upgradeLevel, int segmentIndex) 
        {
            var entities = GetDeclaredEntities(segmentIndex);
            if (entities == null || entities.ContainsKey(entityId) == false)
                return null;

            var entity = entities[entityId];
            // A level of 0 or below gives null, and a level above the last upgrade is clamped to
            // it. For example, with 3 upgrades, level 5 returns Upgrades[2] and level 1 returns
            // Upgrades[0].
            if (upgradeLevel <= 0)
                return null;
            upgradeLevel = Mathf.Min(upgradeLevel, entity.Upgrades.Count);
            return entity.Upgrades[upgradeLevel - 1];
        }
        public       bool               CanCreateProduct(string productId, string draftId, string componentId, int segmentIndex)
        {
            var components = GetProductComponents(segmentIndex);
            if (components.ContainsKey(productId) == false)
                return false;

            var component = components[productId];

            // True only when the product has a component entry whose draft id and component id
            // both match.
            return component.DraftId == draftId && component.ComponentId == componentId;
        }
        public       bool               ComponentExists(string componentId, int segmentIndex)             
        {
            return GetProductComponents(segmentIndex).Any(i => i.Value.ComponentId == componentId);
        }
        public       List<string>       GetUnlockedProducts(int segmentIndex)                             
        {
            List<string> products = new List<string>();
            var entities = GetUnlockedEntities(segmentIndex);
            foreach (var entity in entities)
            {
                // Only each entity's current level data is read, so a product is listed only if
                // the level the entity has now produces it. Products appear in first-seen order,
                // without duplicates.
                int level = GetEntityUpgradeLevel(entity.Key, segmentIndex);
                var data = GetEntityUpgradeData(entity.Key, level, segmentIndex);
                if (data.Production != null)
                {
                    foreach (var production in data.Production)
                    {
                        if (!products.Contains(production.Id))
                            products.Add(production.Id);
                    }
                }
            }
            return products;
        }
        /// <summary>
        /// Maps each product id to the index of the first declared level whose entity unlocks
        /// produce it. For example, if level 0 unlocks nothing that produces and level 1 unlocks an
        /// upgrade making X, then X maps to 1.
        /// </summary>
        public       Dictionary<string, int> GetProductsUnlockLevels(int segmentIndex)
        {
            int currentSegmentIndex = GetCurrentSegmentIndex(segmentIndex);
            Dictionary<string, int> unlockLevels = new Dictionary<string, int>();

            var declaredSegment = _dataService.Segments[currentSegmentIndex];
            int levelIndex = 0;
            foreach(var declaredLevel in declaredSegment.Levels)
            {
                foreach (var info in declaredLevel.Unlocks.Where(x => x.Type == Types.UnlockTypes.Entity))
                {
                    var data = GetEntityUpgradeData(info.ItemId, info.Level, currentSegmentIndex);
                    if (data.Production != null)
                    {
                        foreach (var production in data.Production)
                        {
                            if (!unlockLevels.ContainsKey(production.Id))
                                unlockLevels.Add(production.Id, levelIndex);
                        }
                    }
                }

                // The levels are walked with foreach, so the index is counted by hand, starting at
                // 0 for the first level.
                ++levelIndex;
            }

            return unlockLevels;
        }

        /// <summary>
        /// The default of -1 selects the current segment, and the list is indexed with no bounds
        /// check.
        /// </summary>
        private Dictionary<string, ProductComponentData> GetProductComponents(int segmentIndex = -1) 
        {
            int currentSegmentIndex = GetCurrentSegmentIndex(segmentIndex);
            return _dataService.Segments[currentSegmentIndex].ProductComponents;
        }
    }
}
