/*
 * A factory with a limited stock, shown on a spawned UI counter, that spends one unit each time an
 * order is passed. Start spawns the counter, fills the stock to the upgrade's usable amount, takes
 * the single produced product, and finds the matching declared order. A press in Idle goes to
 * CheckCount. When the stock is empty, CheckCount highlights the refill entity and goes back to
 * Idle. Otherwise TryConsume passes the order with this view and decrements the count on success.
 * Refill adds stock from outside.
 */
using Components;
using DarkTonic.MasterAudio;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Managers;
using Services.Data;
using UI.Behaviours;
using UI.Components;
using UnityEngine;

namespace Contexts.Game.Components
{
    public class ConsumeFactoryEntity : FactoryEntity
    {
        [SerializeField]
        private Transform _counterPosition;

        [StaticInject]
        private static ILevelDataProvider _levelDataProvider;

        private UIElementsBehaviour _uiElementsBehaviour;

        private UICounter _uiCounter;

        private int _count;

        private Identity _refillIdentity;

        private string _orderId;

        /// <summary>
        /// Maximum stock, read live from the upgrade data. Count is filled to it in Start and
        /// Refill compares against it.
        /// </summary>
        public int Capacity
        {
            get { return UpgradeData.Usable; }
        }

        public int Count
        {
            get { return _count; }
            // Negative values become 0, so Count - 1 at 0 stays 0. Before Start spawns the counter
            // only the field changes.
            set
            {
                _count = Mathf.Max(0, value);
                if (_uiCounter != null)
                {
                    _uiCounter.Value = _count;
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _uiElementsBehaviour = UIElementsBehaviour.GetInstance("GameUI");
        }

        protected override void Start()
        {
            base.Start();
            // Uses the UI instance fetched in Awake, which runs before Start.
            _uiCounter = _uiElementsBehaviour.Spawn<UICounter>(_counterPosition.position);
            Count = UpgradeData.Usable;
            // With zero or several products this logs an error and leaves CurrentProductId
            // unchanged, so no order below will match it.
            if (UpgradeData.Production.Count == 1)
            {
                CurrentProductId = UpgradeData.Production[0].Id;
            }
            else
            {
                Debug.LogError("Must be only one product!");
            }

            _refillIdentity = IdentityManager.GetIdentity("Entity", "RefillItems");

            // Picks the first order in this entity's group whose top layer holds exactly this
            // product and has no nested layer. If none matches, _orderId stays null.
            foreach (var kv in _levelDataProvider.GetDeclaredOrders(-1))
            {
                var orderId = kv.Key;
                var orderData = kv.Value;
                if (orderData.Group != Data.Group)
                {
                    continue;
                }

                var orderDataLayer = orderData.Layer;
                if (orderDataLayer.Products.Count == 1 && orderDataLayer.Products[0] == CurrentProductId &&
                    orderDataLayer.Layer == null)
                {
                    _orderId = orderId;
                    break;
                }
            }

            // Started last, after the counter, product and order id that the states read have been
            // set up.
            FSM.Run("Idle");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The counter is despawned only if the UI instance was found in Awake.
            if (_uiElementsBehaviour != null)
            {
                _uiElementsBehaviour.Despawn(_uiCounter);
            }
        }

        /// <summary>
        /// Only the current count is compared with Capacity, so the sum may go past it: Count 4,
        /// Capacity 5, amount 3 gives 7. Returns false for a non-positive amount or an already full
        /// stock.
        /// </summary>
        public bool Refill(int amount)
        {
            if (amount <= 0 || Count >= Capacity)
            {
                return false;
            }

            Count += amount;
            return true;
        }

        protected override RootState CreateFsm()
        {
            return new StateMachineBuilder(gameObject.name)
                .State("Idle")
                    .Enter(state =>
                        {
                            IsIdle = true;
                        }
                    )
                    .Exit(state => IsIdle = false)
                    .Event("POINTER_DOWN", state =>
                    {
                        // Published on every press, before the stock is checked.
                        MessageRouter.Publish(new FactoryEntityPointerDownMessage
                        {
                            FactoryEntity = this
                        });
                        state.ChangeState("CheckCount");
                    })
                .End()

                .State("CheckCount")
                    .Enter(state =>
                    {
                        // Empty stock plays the "return" sound, points the player at the refill
                        // entity and stays idle.
                        if (Count <= 0)
                        {
                            MasterAudio.PlaySound("return");
                            GameAnimations.HighlightRefill(_refillIdentity.transform, transform);
                            state.ChangeState("Idle");
                        }
                        else
                        {
                            state.ChangeState("TryConsume");
                        }
                    })
                .End()

                .State("TryConsume")
                    .Enter(state =>
                    {
                        // A unit is used only when the order pass succeeds. Either way the machine
                        // returns to Idle in the same step.
                        if (GameUtility.PassOrder(_orderId, View))
                        {
                            Count--;
                            MasterAudio.PlaySound("check");
                        }
                        else
                        {
                            MasterAudio.PlaySound("return");
                        }
                        state.ChangeState("Idle");
                    })
                .End()

                .Build();
        }

        /// <summary>
        /// Shows or hides the counter and forwards callback and force to it. The counter is
        /// assigned in Start, so this must not be called before Start has run.
        /// </summary>
        public override void SetForPresentation(bool visible, System.Action callback, bool force)
        {
            if (visible)
            {
                _uiCounter.Show(callback, force);
            }
            else
            {
                _uiCounter.Hide(callback, force);
            }
        }
    }
}
