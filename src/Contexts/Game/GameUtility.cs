/*
 * Static helpers that connect gameplay UI to the game systems. They map an order's progress value
 * to a level band from the world data, and from that band derive an emotion, likes, stars, a
 * danger flag and a fill speed. They also hand finished products to waiting characters or the
 * trash with animations, find registered holders, and spawn and destroy product views. Product
 * sequences are checked against the level's declared orders through a lazily built static cache
 * that flattens each declared order's nested layers into one product list. All dependencies come
 * from static injection, so they are not set until injection has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Contexts.Game.Components;
using Contexts.Game.Systems;
using Data;
using Kernel.ServiceLocator;
using Managers;
using Services.Data;
using Services.GameCore;
using Types;
using UniRx;
using UnityEngine;
using Utilities;

namespace Contexts.Game
{
    public static class GameUtility
    {
        [StaticInject]
        private static IGameInstance _gameInstance;

        [StaticInject]
        private static ISkinsService _skinsService;

        [StaticInject]
        private static ILevelDataProvider _levelDataProvider;

        [StaticInject]
        private static CharactersSystem _charactersSystem;

        [StaticInject]
        private static GameSceneSystem _sceneSystem;

        [StaticInject]
        private static IDataService _dataService;


        // ---------------------------------------------------------------------


        public static Emotion GetCharacterEmotion(float progress)
        {
            // The four known band types map from worst to best emotion, and any other value falls
            // back to Happy.
            switch (GetOrderLevelData(progress).Type)
            {
                case OrderLevelType.None: return Emotion.Angry;
                case OrderLevelType.Low: return Emotion.Bad;
                case OrderLevelType.Medium: return Emotion.Good;
                case OrderLevelType.High: return Emotion.Happy;
                default: return Emotion.Happy;
            }
        }

        public static int GetCharacterLikes(float progress)
        {
            // Likes come straight from the matched band, so a progress beyond every threshold
            // yields the likes of a default-constructed OrderLevelData.
            return GetOrderLevelData(progress).Likes;
        }

        public static int GetCharacterStars(float progress)
        {
            return GetOrderLevelData(progress).Stars;
        }

        public static float GetOrderProgressSpeed(float progress)
        {
            OrderLevelData current = GetOrderLevelData(progress);
            List<OrderLevelData> all = _dataService.WorldCommonData.OrderLevels;
            int index = all.IndexOf(current);

            // Speed is the width of the current band divided by its wait time. Example: bands at
            // 0.25 and 0.5 with WaitTime 5 give (0.5 - 0.25) / 5 = 0.05. The first band has no
            // lower neighbour, so its width and speed are 0.
            float bandWidth = index == 0 ? 0.0f : current.Progress - all[index - 1].Progress;
            return bandWidth / current.WaitTime;
        }

        public static bool GetIfOrderProgressDanger(float progress)
        {
            // Danger covers every band type at or below Low in the enum's declared order.
            return GetOrderLevelData(progress).Type <= OrderLevelType.Low;
        }

        public static (int number, int likes) GetBonusLikes(int comboPoints)
        {
            // Only combos of 3, 4 or 5 points grant a bonus: one bonus worth as many likes as the
            // combo points, so 4 gives (1, 4). Any other count gives (0, 0).
            switch (comboPoints)
            {
                case 3: return (1, 3);
                case 4: return (1, 4);
                case 5: return (1, 5);
                default: return (0, 0);
            }
        }


        // ---------------------------------------------------------------------


        public static Character InteractOrder(string orderId, CharacterInteractState state, Transform productView)
        {
            Transform icon;
            // Delegates to CharactersSystem, which tries characters in ascending Progress and
            // returns the first one that accepts the interaction.
            return _charactersSystem.InteractOrder(orderId, state, out icon);
        }

        public static bool PassOrder(string orderId, Transform productView)
        {
            Transform icon;
            // UseOrder hands the order to the lowest-Progress character that accepts it and
            // reports that character's order icon, which becomes the animation target.
            Character character = _charactersSystem.UseOrder(orderId, out icon);
            if (character != null)
            {
                // The product flies to the icon only when a character took the order; otherwise
                // nothing animates and the caller gets false.
                GameAnimations.ItemToOrder(productView, icon);
                return true;
            }

            return false;
        }

        public static bool PassOrder(string orderId, IEnumerable<Transform> productViews, int extraLikes = 0)
        {
            Transform icon;
            // extraLikes passes through to the character, and every product view flies to the same
            // icon, so a multi-part order animates as one delivery.
            Character character = _charactersSystem.UseOrder(orderId, out icon, extraLikes);
            if (character != null)
            {
                foreach (Transform productView in productViews)
                {
                    GameAnimations.ItemToOrder(productView, icon);
                }

                return true;
            }

            return false;
        }

        public static void PassToTrash(IEnumerable<Transform> productViews)
        {
            // Without a trash entity in the scene the views are left untouched and an error is
            // logged.
            if (_sceneSystem.TrashEntity == null)
            {
                Debug.LogError("Trash entity doesn't exist!");
                return;
            }

            Transform trash = _sceneSystem.TrashEntity.transform;
            foreach (Transform productView in productViews)
            {
                GameAnimations.ItemToTrash(productView, trash);
            }
        }

        public static bool PassProduct(string productId, List<HolderEntity> holders)
        {
            // Holders are tried in list order and the first one whose AddProduct succeeds takes
            // the product, so list order sets priority. An empty list returns false.
            foreach (HolderEntity holder in holders)
            {
                if (holder.AddProduct(productId))
                {
                    return true;
                }
            }

            return false;
        }


        // ---------------------------------------------------------------------


        public static List<HolderEntity> GetHolders(string holderGroup, string holderId)
        {
            List<HolderEntity> holderEntities = new List<HolderEntity>();
            // Looks up every identity registered under the group and id and keeps only those with
            // a HolderEntity whose IsRegistered is set. A null key set yields an empty list, never
            // null.
            var indexes = IdentityManager.GetIndexesKeys(holderGroup, holderId);
            if (indexes != null)
            {
                foreach (int index in indexes)
                {
                    HolderEntity holder = IdentityManager.GetIdentity(holderGroup, holderId, index).GetComponent<HolderEntity>();
                    if (holder != null && holder.IsRegistered)
                    {
                        holderEntities.Add(holder);
                    }
                }
            }

            return holderEntities;
        }

        public static bool AnyHolderAvailable(List<HolderEntity> holders)
        {
            // All is true for an empty list, so with no holders the method returns false without
            // animating anything. Otherwise the unavailable animation plays on every holder.
            if (holders.All(i => !i.Available))
            {
                foreach (HolderEntity holder in holders)
                {
                    GameAnimations.HolderNotAvailable(holder);
                }

                return false;
            }

            return true;
        }


        // ---------------------------------------------------------------------


        public static Transform CreateProductView(string productId, Transform pivot)
        {
            // The skin chosen for the product names the prefab, loaded under pivot from a path
            // built from the current city and segment; for example segment 2 and skin S give
            // Game/<city>/Segment_2/Holder/S.
            string skinId = _skinsService.GetUsedSkin(productId, true);
            Transform productView = ResourcesUtility.Instantiate<Transform>($"Game/{_gameInstance.CurrentCity}/Segment_{_gameInstance.CurrentSegment}/Holder/{skinId}", pivot);
            if (productView == null)
            {
                return null;
            }

            return productView;
        }

        public static void DestroyProductViews(List<Transform> views)
        {
            foreach (Transform view in views)
            {
                // Entries that are null or already destroyed are skipped, so the list may hold
                // stale views.
                if (view != null)
                {
                    UnityEngine.Object.Destroy(view.gameObject);
                }
            }
        }

        public static string GetOrderIdFromProducts(List<String> products)
        {
            // Matching is exact and order-sensitive against each declared order's flattened
            // product list. The first match in dictionary order wins, and an empty string means no
            // order matches.
            foreach (var order in GetCachedOrdersData())
            {
                if (order.Value.SequenceEqual(products))
                {
                    return order.Key;
                }
            }

            return "";
        }

        public static List<string> GetProductsFromOrder(string orderId)
        {
            // Reads the declared orders directly rather than the cache, flattening the outer layer
            // first and then each nested Layer. An unknown id gives an empty list.
            var orders = _levelDataProvider.GetDeclaredOrders();
            List<string> products = new List<string>();
            if (orders.ContainsKey(orderId))
            {
                OrderLayerData layer = orders[orderId].Layer;
                while (layer != null)
                {
                    products.AddRange(layer.Products);
                    layer = layer.Layer;
                }
            }

            return products;
        }

        public static bool IsProductsAllowed(List<String> products)
        {
            // True only when the products form a complete declared order in the same sequence; an
            // unfinished prefix of an order does not match.
            foreach (var order in GetCachedOrdersData())
            {
                if (order.Value.SequenceEqual(products))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsProductsAllowed(List<string> products, string productToAdd)
        {
            // Works on a copy so the trial append leaves the caller's list unchanged.
            List<string> productsToCheck = new List<string>(products);
            productsToCheck.Add(productToAdd);

            return IsProductsAllowed(productsToCheck);
        }

        public static bool DummyCanConsumeOrder(KeyValuePair<string, OrderData> order)
        {
            // Only dummies sharing the order's Group compete. With none in that group the order is
            // always consumable.
            var dummies = _sceneSystem.DummyEntities.FindAll(i => i.Data.Group == order.Value.Group);
            if (dummies.Count == 0)
            {
                return true;
            }

            foreach (var dummy in dummies)
            {
                // A dummy qualifies if it already carries this order id or can consume the order's
                // layers with its current products.
                if (dummy.OrderId == order.Key || DummyCanConsumeOrderProducts(order.Value.Layer, dummy))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool DummyCanConsumeOrderProducts(OrderLayerData orderLayerData, DummyEntity dummy, List<string> parentLayerProducts = null)
        {
            // An order without layers cannot be consumed by a dummy's products.
            if (orderLayerData == null)
            {
                return false;
            }

            return OrderValidator.CanConsumeLayer(orderLayerData, dummy.Products);
        }


        // ---------------------------------------------------------------------


        private static Dictionary<string, List<string>> _cachedOrdersData;

        private static Dictionary<string, List<string>> GetCachedOrdersData()
        {
            // The cache is built once, on first use, from the declared orders. Nothing in this
            // class clears it, so later calls reuse the same lists.
            if (_cachedOrdersData == null)
            {
                _cachedOrdersData = new Dictionary<string, List<string>>();
                var orders = _levelDataProvider.GetDeclaredOrders();
                foreach (var order in orders)
                {
                    // Each order's nested layers are flattened outer-first; for example a layer
                    // [A] holding a layer [B, C] caches as [A, B, C].
                    List<string> cached = GetCachedLayerData(order.Value.Layer, new List<string>());
                    _cachedOrdersData.Add(order.Key, cached);
                }
            }

            return _cachedOrdersData;
        }

        private static List<string> GetCachedLayerData(OrderLayerData layer, List<string> cached)
        {
            // Recursion ends at a null layer and returns the list it was given, which every level
            // has appended to.
            if (layer == null)
            {
                return cached;
            }

            foreach (string product in layer.Products)
            {
                cached.Add(product);
            }

            return GetCachedLayerData(layer.Layer, cached);
        }


        // ---------------------------------------------------------------------


        public static OrderLevelData GetOrderLevelData(float progress)
        {
            // Returns the first band, in list order, whose Progress threshold is at or above the
            // given progress, so bands must be listed in ascending order. Example: thresholds
            // 0.25, 0.5 and 1.0 with progress 0.4 give the 0.5 band, while exactly 0.25 still
            // gives the first.
            foreach (OrderLevelData level in _dataService.WorldCommonData.OrderLevels)
            {
                if (progress <= level.Progress)
                {
                    return level;
                }
            }

            // Progress above every threshold, or an empty list, yields a new default
            // OrderLevelData.
            return new OrderLevelData();
        }
    }
}
