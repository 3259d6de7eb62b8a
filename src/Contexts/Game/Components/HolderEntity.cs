/*
 * A holder that gathers products toward one of the declared layered orders, or holds a single
 * component, depending on its use mode. It spawns a skin view under Pivot for each product it
 * accepts. HolderRootOrder and HolderOrderLayer mirror an order's nested layers as a chain of
 * product lists, which ProcessOrder fills one level at a time. In Idle a press tries to pass the
 * order or use the component, and a double press drops everything when allowed. Cleanup destroys
 * the views, resets all order state and publishes the matching messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Configs;
using Data;
using DarkTonic.MasterAudio;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.Data;
using UnityEngine;

namespace Contexts.Game.Components
{
    /// <summary>
    /// Root of the holder's progress. Layer is the first filled level and stays null until a
    /// product is accepted.
    /// </summary>
    [Serializable]
    public class HolderRootOrder
    {
        public HolderOrderLayer Layer;
    }

    /// <summary>
    /// One level of progress: the products placed at this level and a link to the next deeper
    /// level.
    /// </summary>
    [Serializable]
    public class HolderOrderLayer
    {
        public HolderOrderLayer Layer;

        public List<string> Products = new List<string>();
    }

    public class HolderEntity : SceneEntity
    {
        [StaticInject]
        private static Services.GameCore.IGameInstance _gameInstance;

        [StaticInject]
        private static ILevelDataProvider _levelDataProvider;

        [StaticInject]
        private static IEntitiesDataProvider _entitiesDataProvider;

        [StaticInject]
        private static ISkinsService _skinsService;

        [SerializeField]
        private HolderUseModes _useMode;

        /// <summary>
        /// Shared by every declared order during AddProduct. Cleanup replaces it with a fresh
        /// instance.
        /// </summary>
        private HolderRootOrder _order = new HolderRootOrder();

        private string _orderId;

        private string _componentId;

        /// <summary>
        /// Keyed by product id, with one spawned view transform per id. Created in OnInit.
        /// </summary>
        public Dictionary<string, Transform> Products { get; private set; }

        public bool HasProducts
        {
            get { return Products.Count > 0; }
        }

        public bool Available
        {
            get { return !HasProducts; }
        }

        public bool ContainsProduct(string productId)
        {
            return Products.ContainsKey(productId);
        }

        /// <summary>
        /// Gates double-press dropping. OnInit sets it to true.
        /// </summary>
        public bool CanDropProducts { get; set; }

        protected override void OnInit()
        {
            base.OnInit();
            CanDropProducts = true;
            Products = new Dictionary<string, Transform>();
        }

        protected override void Start()
        {
            base.Start();
            FSM.Run("Idle");
        }

        protected override RootState CreateFsm()
        {
            return new StateMachineBuilder(gameObject.name)
                .State("Idle")
                    .Enter(state =>
                        {
                            // Entering Idle turns the trigger off. AddProduct turns it on once a
                            // product is held.
                            IsTriggerEnabled = false;
                        }
                    )
                    .Event("POINTER_DOWN", state =>
                        {
                            MessageRouter.Publish(new HolderEntityPointerDownMessage
                            {
                                HolderEntity = this
                            });
                            if (Use())
                            {
                                MasterAudio.PlaySound("check");
                            }
                            else
                            {
                                MasterAudio.PlaySound("return");
                            }
                        }
                    )
                    .Event("POINTER_DOUBLE_DOWN", state =>
                        {
                            // Cleanup returns false when nothing is held, so an empty holder plays
                            // no sound.
                            if (CanDropProducts && Cleanup(true))
                            {
                                MasterAudio.PlaySound("garbage");
                            }
                        }
                    )
                .End()
                .Build();
        }

        /// <summary>
        /// In Order mode the declared orders are tried in turn against the shared progress chain,
        /// and the first one that accepts the product wins. _orderId is only set when that product
        /// reaches the deepest level. In Component mode only a known component id is taken, and
        /// only while the holder is empty, so at most one is held. Returns false if nothing
        /// accepted the product.
        /// </summary>
        public bool AddProduct(string productId)
        {
            switch (_useMode)
            {
                case HolderUseModes.Order:
                    foreach (var kv in _levelDataProvider.GetDeclaredOrders(-1))
                    {
                        var orderId = kv.Key;
                        var orderData = kv.Value;
                        var isProductAdded = false;
                        var isOrderComplete = false;
                        ProcessOrder(productId, orderData.Layer, ref _order.Layer, ref isProductAdded,
                            ref isOrderComplete);
                        if (isOrderComplete)
                        {
                            _orderId = orderId;
                        }
                        if (isProductAdded)
                        {
                            IsTriggerEnabled = true;
                            CreateProductView(productId);
                            return true;
                        }
                    }

                    break;
                case HolderUseModes.Component:
                    if (_entitiesDataProvider.ComponentExists(productId) && !HasProducts)
                    {
                        _componentId = productId;
                        IsTriggerEnabled = true;
                        CreateProductView(productId);
                        return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// A product is placed at a level when the order level lists it, it is not already there,
        /// and no product placed there falls outside the list. It is then offered to the next
        /// level. A level whose products exactly match the order's passes the product down
        /// unchanged. Example: order [bun] then [patty, cheese]. Bun fills level one. Patty then
        /// matches level one exactly, goes down, and is placed at level two, the last, so
        /// isOrderComplete is set.
        /// </summary>
        private void ProcessOrder(string productId, OrderLayerData orderDataLayer, ref HolderOrderLayer holderOrderLayer,
            ref bool isProductAdded, ref bool isOrderComplete)
        {
            // Past the deepest declared level. Completion counts only if this call chain placed
            // the product somewhere.
            if (orderDataLayer == null)
            {
                if (isProductAdded)
                {
                    isOrderComplete = true;
                }

                return;
            }

            var products = holderOrderLayer == null
                ? new List<string>()
                : new List<string>(holderOrderLayer.Products);
            products.Add(productId);
            if (orderDataLayer.Products.Contains(productId) && !products.Except(orderDataLayer.Products).Any())
            {
                if (holderOrderLayer == null)
                {
                    holderOrderLayer = new HolderOrderLayer();
                }

                // A duplicate at this level is rejected and is not offered deeper.
                if (!holderOrderLayer.Products.Contains(productId))
                {
                    isProductAdded = true;
                    holderOrderLayer.Products.Add(productId);
                    ProcessOrder(productId, orderDataLayer.Layer, ref holderOrderLayer.Layer, ref isProductAdded,
                        ref isOrderComplete);
                    return;
                }
            }
            else if (holderOrderLayer != null && IsProductsEqual(orderDataLayer.Products, holderOrderLayer.Products))
            {
                ProcessOrder(productId, orderDataLayer.Layer, ref holderOrderLayer.Layer, ref isProductAdded,
                    ref isOrderComplete);
            }
        }

        /// <summary>
        /// Equal counts and every element of a found in b.
        /// </summary>
        private bool IsProductsEqual(List<string> a, List<string> b)
        {
            return a.Count() == b.Count() && !a.Except(b).Any();
        }

        private void CreateProductView(string productId)
        {
            var skin = _skinsService.GetUsedSkin(productId);
            // The path is built from the current city, the current segment and the skin in use for
            // the product, and the view is parented under Pivot.
            var currentProductView = Utilities.ResourcesUtility.Instantiate<Transform>(
                string.Format("Game/{0}/Segment_{1}/Holder/{2}",
                    _gameInstance.CurrentCity, _gameInstance.CurrentSegment, skin),
                Pivot);
            // If instantiation returns null, the product is not recorded in Products and no
            // message is published.
            if (currentProductView == null)
            {
                return;
            }

            Products.Add(productId, currentProductView);
            MessageRouter.Publish(new HolderEntityAddedProductMessage
            {
                HolderEntity = this,
                ProductId = productId
            });
        }

        private bool Use()
        {
            switch (_useMode)
            {
                case HolderUseModes.Order:
                    if (GameUtility.PassOrder(_orderId, Products.Values))
                    {
                        Cleanup(false);
                        return true;
                    }

                    break;
                case HolderUseModes.Component:
                    var accepted = false;
                    // accepted is read right after Publish returns, so only a ResultCallback
                    // called during Publish counts.
                    MessageRouter.Publish(new UseComponentMessage
                    {
                        ComponentId = _componentId,
                        ResultCallback = i => accepted = i
                    });
                    if (accepted)
                    {
                        Cleanup(false);
                        return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// wasDropping adds a drop message for each product. A successful use passes false and gets
        /// only the cleanup message. Returns false when empty.
        /// </summary>
        private bool Cleanup(bool wasDropping)
        {
            if (Products.Count > 0)
            {
                foreach (var kv in Products)
                {
                    Destroy(kv.Value.gameObject);
                    if (wasDropping)
                    {
                        MessageRouter.Publish(new HolderEntityDropCompleteMessage
                        {
                            HolderEntity = this,
                            ProductId = kv.Key
                        });
                    }
                }

                Products.Clear();
                _order = new HolderRootOrder();
                _orderId = string.Empty;
                _componentId = string.Empty;
                IsTriggerEnabled = false;
                MessageRouter.Publish(new HolderEntityCleanupCompleteMessage
                {
                    HolderEntity = this
                });
                return true;
            }

            return false;
        }
    }
}
