using System.Collections.Generic;
using Components;
using Contexts.Game.Components.Pawn;
using Data;
using Kernel.HSM;
using Types;
using UI.Behaviours;
using UI.Components;
using UnityEngine;
using UnityEngine.Rendering;

namespace Contexts.Game.Components
{
    /// <summary>
    /// A customer. CharacterNavigation walks it in and out; while it waits, its bubble shows its
    /// orders and its patience (Progress, from 1 down to 0). It takes the orders it wants, leaves
    /// served after the last one, or leaves in a storm when its patience runs out.
    /// </summary>
    public class Character : MonoBehaviour
    {
        [SerializeField] private SortingGroup _container;
        [SerializeField] private Transform _bubblePivot;

        private UIBubble _bubble;
        private bool _disableProgress;
        private bool _disableLeaving;
        private string _interactOrderId;

        public Transform Container => _container.transform;
        public Identity Identity { get; private set; }
        public PawnView Pawn { get; private set; }
        public CharacterNavigation Navigation { get; private set; }
        public float Progress { get; private set; }
        /// <summary>
        /// The orders still wanted.
        /// </summary>
        public List<string> Orders { get; private set; } = new List<string>();
        public bool IsOrderSuccess => Navigation.IsOrderSuccess;
        /// <summary>
        /// Likes that the stations which served this character add to its own.
        /// </summary>
        public int ExtraLikes { get; private set; }

        public float Scale
        {
            set { transform.localScale = Vector3.one * value; }
        }

        public int SortingOrder
        {
            set { _container.sortingOrder = value; }
        }

        protected void Awake()
        {
            Identity = GetComponent<Identity>();
            Navigation = GetComponent<CharacterNavigation>();
        }

        /// <summary>
        /// The pawn dresses itself from the pawn data (PawnView.Init); the races are not used.
        /// </summary>
        public void SetupRace(Dictionary<string, CharRaceEquipmentData> races)
        {
        }

        public void SetupOrders(List<string> orders, bool disableCharactersProgress, bool disableCharactersLeaving)
        {
            // A copy: the level's scripted orders must not lose the ones this character takes.
            Orders = new List<string>(orders);
            _disableProgress = disableCharactersProgress;
            _disableLeaving = disableCharactersLeaving;
        }

        public void Init(PawnView pawn, Dictionary<string, OrderData> declaredOrders, Dictionary<string, CharDeclarationData> declarations)
        {
            Pawn = pawn;
            Progress = 1f;
            ExtraLikes = 0;
            _interactOrderId = null;
            pawn.Init(this);
        }

        /// <summary>
        /// On reaching its place: the bubble shows the orders.
        /// </summary>
        public void BeginOrder()
        {
            _bubble = UIElementsBehaviour.GetInstance("GameUI").Spawn<UIBubble>(_bubblePivot.position);
            _bubble.Init(Identity.Index);
            _bubble.CreateWishes(Orders);
            _bubble.Progress = Progress;

            MessageRouter.Publish(new CharacterOrdersShownMessage { Character = this, Orders = Orders });
        }

        /// <summary>
        /// Each frame while waiting: patience drains at the speed of its order level, slower during
        /// an interaction (makeup).
        /// </summary>
        public void UpdateOrder()
        {
            if (_disableProgress)
                return;

            var speed = GameUtility.GetOrderProgressSpeed(Progress);
            if (Navigation.InteractState != CharacterInteractState.None)
                speed *= Consts.Game.Character.MakeupSlow;

            Progress = Mathf.Max(0f, Progress - speed * Time.deltaTime);
            _bubble.Progress = Progress;

            if (Progress <= 0f && !_disableLeaving)
                Navigation.CompleteOrder(false);
        }

        /// <summary>
        /// Starts an interaction (makeup) for a wanted order; returns the order's bubble icon, or
        /// null when this character is not waiting for that order.
        /// </summary>
        public Transform BeginInteract(string orderId, CharacterInteractState state)
        {
            if (Navigation.State != CharacterState.WaitOrder || !Orders.Contains(orderId))
                return null;

            _interactOrderId = orderId;
            var icon = _bubble.InteractWish(orderId);
            Navigation.BeginInteract(state);
            return icon != null ? icon : transform;
        }

        /// <summary>
        /// A successful interaction serves its order; a failed one leaves the order wanted.
        /// </summary>
        public void EndInteract(bool success)
        {
            Navigation.EndInteract();
            if (success && _interactOrderId != null)
                UseOrder(_interactOrderId, 0);
            _interactOrderId = null;
        }

        /// <summary>
        /// Serves a wanted order: the pawn wears its products and patience comes back, and after the
        /// last order the character leaves served. Returns the order's bubble icon, where the
        /// product flies, or null when this character is not waiting for that order.
        /// </summary>
        public Transform UseOrder(string orderId, int extraLikes)
        {
            if (Navigation.State != CharacterState.WaitOrder || !Orders.Contains(orderId))
                return null;

            Orders.Remove(orderId);
            ExtraLikes += extraLikes;
            var icon = _bubble.UseWish(orderId);
            foreach (var product in GameUtility.GetProductsFromOrder(orderId))
                Pawn.EquipView(product);

            // Served before the use is told, so the likes of the last serve count when the use ends
            // the level.
            if (Orders.Count == 0)
                Navigation.CompleteOrder(true);
            else
                Progress = Mathf.Min(1f, Progress + Consts.Game.Character.RestoreProgressPerOrder);

            MessageRouter.Publish(new CharacterUsedOrderMessage { Character = this, OrderId = orderId });
            return icon != null ? icon : transform;
        }

        /// <summary>
        /// At the end of the level: leaves at once, neither served nor failed.
        /// </summary>
        public void ForceMoveToGoal()
        {
            ShowBubble(false);
            Navigation.MoveToGoal();
        }

        public void ShowBubble(bool show)
        {
            if (_bubble == null)
                return;

            if (show)
                _bubble.Show();
            else
                _bubble.Hide();
        }

        /// <summary>
        /// On leaving the scene: the bubble goes back to its pool.
        /// </summary>
        public void Cleanup()
        {
            if (_bubble != null)
                UIElementsBehaviour.GetInstance("GameUI").Despawn(_bubble);
            _bubble = null;
        }
    }
}
