/*
 * Collects products dropped onto a scene entity, keeps their views and the order id derived from
 * them, and hands the result on when tapped. Consume accepts a product only if OrderValidator
 * allows it after the products already held. It then rebuilds OrderId from the full list and adds
 * the product's view under Pivot. A single pointer press passes the order through
 * GameUtility.PassOrder and publishes an EntityUseMessage. A double press throws the views away
 * and clears everything.
 */
using System.Linq;
using System.Collections.Generic;
using Contexts.Game.Systems;
using DarkTonic.MasterAudio;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.Data;
using UnityEngine;

namespace Contexts.Game.Components
{
    public class DummyEntity : SceneEntity, IConsumeEntity
    {
        [StaticInject]
        private static ILevelDataProvider _levelDataProvider;
        
        public string OrderId { get; private set; } = "";
        
        /// <summary>
        /// Products accepted so far, in order. OrderId is recomputed from this list on each accept.
        /// </summary>
        public List<string> Products { get; private set; } = new List<string>();

        public List<Transform> Views { get; private set; }
        
        /// <summary>
        /// Extra likes summed over the accepted products and passed with the order on use.
        /// </summary>
        private int _extraLikes;

        protected override void Awake()
        {
            base.Awake();
            
            Views = new List<Transform>();
        }

        protected override void Start()
        {
            base.Start();

            FSM.Run("Idle");
        }

        protected override RootState CreateFsm()
        {
            return new StateMachineBuilder(GetType().Name)
                .State("Idle")
                .Event("POINTER_DOWN", state =>
                {
                    MasterAudio.PlaySound(Use() ? "check" : "return");
                })
                .Event("POINTER_DOUBLE_DOWN", state =>
                {
                    GameUtility.PassToTrash(Views);
                    Clear();
                    MasterAudio.PlaySound("garbage");
                })
                .End()
                .Build();
        }

        public bool CanConsume(string productId)
        {
            // An unregistered entity refuses every product.
            if (IsRegistered == false)
            {
                return false;
            }
            
            return OrderValidator.CanConsume(Products, productId);
        }

        public bool Consume(string productId, int extraLikes)
        {
            if (OrderValidator.CanConsume(Products, productId))
            {
                Products.Add(productId);
                OrderId = OrderValidator.GetOrderId(Products);
                _extraLikes += extraLikes;
                
                // This product replaces the views shown so far, while the earlier products stay in
                // Products.
                if (productId == "DressAccessory_1_1")
                {
                    GameUtility.DestroyProductViews(Views);
                    Views.Clear();
                }

                var view = GameUtility.CreateProductView(productId, Pivot);

                if (view != null)
                {
                    Views.Add(view);
                }

                if (view != null && view.name.StartsWith("BraceletAccessory_"))
                {
                    // Bracelets are fanned out diagonally around the pivot, ordered by name.
                    // Example with three: offset is 1, so the views sit at (0.2, 0.1), (0, 0) and
                    // (-0.2, -0.1), with sorting orders 5, 6 and 7.
                    var braceletViews = Views.Where(x => x.name.StartsWith("BraceletAccessory_")).OrderBy(x => x.name);
                    var braceletViewCount = braceletViews.Count();

                    if (braceletViewCount > 1)
                    {
                        var delta = 0.2f;
                        var deltaY = 0.1f;
                        var index = 0;
                        var offset = 0.5f * (braceletViewCount - 1);
                            
                        foreach (var braceletView in braceletViews)
                        {
                            braceletView.localPosition = Vector3.right * (offset - index) * delta + Vector3.up * (offset - index) * deltaY;
                            
                            foreach (var sr in braceletView.GetComponentsInChildren<SpriteRenderer>())
                            {
                                sr.sortingOrder = 5 + index;
                            }

                            index++;
                        }
                    }
                }
                
                return true;
            }
            
            return false;
        }

        private bool Use()
        {
            // Copied before Clear runs, so the published message carries the id that was passed.
            var orderId = OrderId;
            var result = GameUtility.PassOrder(OrderId, Views, _extraLikes);

            if (result)
            {
                Clear();
            }
            
            MessageRouter.Publish(new EntityUseMessage
            {
                Entity = this,
                OrderId = orderId,
                Success = result
            }); 
            
            return result;
        }

        /// <summary>
        /// Empties views, products, order id and extra likes.
        /// </summary>
        private void Clear()
        {
            GameUtility.DestroyProductViews(Views);
            Views.Clear();
            Products.Clear();
            OrderId = "";
            _extraLikes = 0;
        }
    }
}
