/*
 * Chooses which orders each new character carries. Init snapshots the level's parameters, scripted
 * orders and declared orders. It then collects the productions offered by the segment's unlocked
 * entities at their current upgrade levels and keeps only the declared orders those productions
 * can make. GetNextOrder first replays the scripted orders in sequence, then draws from two
 * refilled queues: per-character order counts shaped by the level difficulty, and a shuffled pool
 * where each order appears once more than its Weight. Picks avoid orders held by characters still
 * ordering and allow at most two orders per group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Kernel.ServiceLocator;
using Newtonsoft.Json;
using Services.Data;
using Services.GameCore;
using UnityEngine;

namespace Contexts.Game.Systems
{
    public class CharacterOrdersSystem : IDisposableService
    {
        [StaticInject]
        private static IGameInstance _gameInstance;

        [StaticInject]
        private static ILevelDataProvider _levelDataProvider;

        [StaticInject]
        private static IEntitiesDataProvider _entitiesDataProvider;

        [StaticInject]
        private static CharactersSystem _charactersSystem;

        private LevelParametersData _levelParameters;

        private List<LevelOrderData> _levelOrders;

        private Dictionary<string, OrderData> _declaredOrders;

        private Dictionary<string, ProductionData> _availableProductions;

        /// <summary>
        /// Ids of declared orders that the available productions can make; the weighted pool is
        /// built from these.
        /// </summary>
        private List<string> _availableOrders = new List<string>();

        /// <summary>
        /// Queue of per-character order counts, each from 1 to 3. Its head is consumed by each
        /// successful pooled pick.
        /// </summary>
        private List<int> _difficulty = new List<int>();

        /// <summary>
        /// Weighted, shuffled pool of order ids, from which picked ids are removed one occurrence
        /// at a time.
        /// </summary>
        private List<string> _orders = new List<string>();

        /// <summary>
        /// Position in the scripted level orders, advanced by every GetNextOrder call that returns
        /// one.
        /// </summary>
        private int _orderIndex;

        private float _levelDifficulty;

        private int _pointsDifficulty;


        // ---------------------------------------------------------------------


        public void Awake()
        {
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
        }

        public void Init()
        {
            _levelParameters = _levelDataProvider.GetLevelParameters();
            _levelOrders = _levelDataProvider.GetLevelOrders();
            _declaredOrders = _levelDataProvider.GetDeclaredOrders();

            _levelDifficulty = _levelParameters.Difficulty;
            // Maps difficulty to points as four plus one per 12.5 difficulty, so 50 gives 4 + 4 =
            // 8 and 100 gives 12. GetDifficultyValues clamps the result to 4..12.
            _pointsDifficulty = Mathf.RoundToInt(_levelDifficulty / 12.5f) + 4;

            Debug.LogFormat("Set level difficulty: {0} ({1})", _levelDifficulty, _pointsDifficulty);

            InitProductions();
            // Productions must be collected first because InitOrders filters the declared orders
            // against them.
            InitOrders();
        }

        public List<string> GetNextOrder()
        {
            // Scripted orders take precedence: each call returns the next entry's Items until the
            // list is exhausted, and only then does the random pool apply.
            if (_levelOrders != null && _orderIndex < _levelOrders.Count)
            {
                return _levelOrders[_orderIndex++].Items;
            }

            if (_availableOrders.Count == 0)
            {
                return new List<string>();
            }

            // Declared orders are re-read on each pooled pick, so sorting and group checks use the
            // provider's current data.
            _declaredOrders = _levelDataProvider.GetDeclaredOrders();
            // Keeps at least four counts queued; each refill adds four.
            while (_difficulty.Count < 4)
            {
                _difficulty.AddRange(GetDifficultyValues());
            }

            // Refills the pool until it holds at least as many ids as there are available orders,
            // or at least twelve, whichever is reached first.
            while (_orders.Count < _availableOrders.Count && _orders.Count < 12)
            {
                _orders.AddRange(GetOrdersValues());
            }

            int count = _difficulty[0];
            List<string> uniqueOrders = GetUniqueOrders(_orders, count);
            // When no order passes the selection rules, the difficulty count stays queued for the
            // next call and the character gets no orders.
            if (uniqueOrders.Count == 0)
            {
                return new List<string>();
            }

            // Returned orders follow their declaration position, via GetIndexByKey, not the random
            // pick order.
            List<string> uniqueOrdersSorted = uniqueOrders
                .OrderBy(x => _declaredOrders.GetIndexByKey(x))
                .ToList();

            _difficulty.RemoveAt(0);
            for (int i = 0; i < uniqueOrders.Count; i++)
            {
                // List.Remove drops only the first occurrence, so weighted duplicates of a picked
                // order stay in the pool for later characters.
                _orders.Remove(uniqueOrders[i]);
            }

            return uniqueOrdersSorted;
        }

        private void InitProductions()
        {
            _availableProductions = new Dictionary<string, ProductionData>();

            int segmentId = _gameInstance.CurrentSegment;

            var availableEntities = _entitiesDataProvider.GetUnlockedEntities(segmentId);
            foreach (var pair in availableEntities)
            {
                string entityId = pair.Key;
                EntityData entityData = pair.Value;

                // Entities without upgrade data are logged and skipped rather than stopping the
                // whole scan.
                if (entityData == null || entityData.Upgrades == null || entityData.Upgrades.Count == 0)
                {
                    Debug.LogError("Bad EntityData: " + entityId);
                    continue;
                }

                // Only the productions of the entity's current upgrade level in this segment
                // count.
                int upgradeLevel = _entitiesDataProvider.GetEntityUpgradeLevel(entityId, segmentId);
                EntityUpgradeData upgradeData = _entitiesDataProvider.GetEntityUpgradeData(entityId, upgradeLevel, segmentId);
                if (upgradeData.Production == null)
                {
                    continue;
                }

                foreach (ProductionData productionData in upgradeData.Production)
                {
                    // When several entities offer the same production id, the first one seen is
                    // kept.
                    if (!_availableProductions.ContainsKey(productionData.Id))
                    {
                        _availableProductions.Add(productionData.Id, productionData);
                    }
                }
            }
        }

        private void InitOrders()
        {
            _availableOrders = new List<string>();

            var declaredOrders = _levelDataProvider.GetDeclaredOrders();
            foreach (var pair in declaredOrders)
            {
                // An order is available when its id is itself a production or every product in all
                // its layers is produced. An order with no layers passes IsValidOrder.
                if (_availableProductions.ContainsKey(pair.Key) || IsValidOrder(pair.Value.Layer))
                {
                    _availableOrders.Add(pair.Key);
                }
            }
        }

        private bool IsValidOrder(OrderLayerData layer)
        {
            if (layer == null)
            {
                return true;
            }

            foreach (string product in layer.Products)
            {
                if (!_availableProductions.ContainsKey(product))
                {
                    return false;
                }
            }

            return IsValidOrder(layer.Layer);
        }

        private List<int> GetDifficultyValues()
        {
            // Spare points range from 0 to 8 after the clamp. Four characters start with one order
            // each, and random slots gain one per point, capped at three. Example: 8 difficulty
            // points leave 4 spare, giving counts that total 8, such as [2, 3, 1, 2].
            int points = Mathf.Clamp(_pointsDifficulty, 4, 12) - 4;

            var values = new List<int>
            {
                1, 1, 1, 1
            };

            // Four slots can each take two increments, so at most eight spare points always fit
            // and the sum never exceeds 12.
            while (points > 0 && values.Sum() < 12)
            {
                int index = UnityEngine.Random.Range(0, values.Count);
                if (values[index] < 3)
                {
                    values[index]++;
                    points--;
                }
            }

            return values;
        }

        private List<string> GetOrdersValues()
        {
            List<string> values = new List<string>();

            foreach (string id in _availableOrders)
            {
                if (_declaredOrders.ContainsKey(id))
                {
                    var data = _declaredOrders[id];
                    // Each order is listed Weight times plus once more, so a Weight of 0 still
                    // leaves one entry and a Weight of 2 gives three.
                    for (int i = 0; i < data.Weight; i++)
                    {
                        values.Add(id);
                    }

                    values.Add(id);
                }
            }

            // Shuffles by sorting on a fresh random key per element.
            values = values.OrderBy(x => UnityEngine.Random.value).ToList();
            Debug.LogFormat("OrdersValues: {0}", JsonConvert.SerializeObject(values, Formatting.None));

            return values;
        }

        private List<string> GetUniqueOrders(List<string> orders, int count)
        {
            _levelDataProvider.GetDeclaredOrders();
            Dictionary<string, int> groups = new Dictionary<string, int>();
            List<string> unique = new List<string>();
            // Reshuffles the pool so repeated ids do not cluster at the front of the scan.
            List<string> ordersRandomized = orders.OrderBy(x => UnityEngine.Random.value).ToList();
            // Pass 0 takes only orders that no active character holds. Pass 1 fills the remaining
            // slots and may repeat a held order unless it is marked SingleOrder.
            for (int pass = 0; pass < 2; pass++)
            {
                for (int i = 0; i < ordersRandomized.Count; i++)
                {
                    if (unique.Count >= count)
                    {
                        break;
                    }

                    string order = ordersRandomized[i];
                    // Ids already picked, or no longer declared, are skipped, so duplicates in the
                    // pool never yield the same order twice for one character.
                    if (unique.Contains(order) || !_declaredOrders.ContainsKey(order))
                    {
                        continue;
                    }

                    OrderData data = _declaredOrders[order];
                    bool containsOrder = ContainsOrderInScene(order);
                    if (pass == 0 && containsOrder)
                    {
                        continue;
                    }

                    if (pass == 1 && data.SingleOrder && containsOrder)
                    {
                        continue;
                    }

                    string group = data.Group;
                    if (!groups.ContainsKey(group))
                    {
                        groups[group] = 0;
                    }

                    // Group counts persist across both passes, so a character never gets more than
                    // two orders from one group, which can leave fewer than count picks.
                    if (groups[group] >= 2)
                    {
                        continue;
                    }

                    unique.Add(order);
                    groups[group]++;
                }
            }

            return unique;
        }

        private bool ContainsOrderInScene(string orderId)
        {
            foreach (var character in _charactersSystem.Characters)
            {
                // Characters whose order is complete no longer count as holding their orders.
                if (character.Navigation.IsOrderComplete)
                {
                    continue;
                }

                if (character.Orders.Contains(orderId))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
