/*
 * Runs a clickable scene entity through a state machine with three states: Idle, Work and
 * ConsumeProduct. A pointer press in Idle starts Work when the entity has a positive work time,
 * showing a clock that fills over that time; otherwise it goes straight to consuming.
 * ConsumeProduct offers the entity's first production item to target entities found by group and
 * id. It gives the item either to every target that accepts it or to the first one that does, then
 * plays a sound, publishes the result and returns to Idle. The start and end of Work are also
 * published as messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Contexts.Game.Utils;
using Data;
using DarkTonic.MasterAudio;
using Managers;
using Kernel.HSM;
using UI.Behaviours;
using UI.Components;
using UnityEngine;

namespace Contexts.Game.Components
{
    public class UsableEntity : SceneEntity
    {
        /// <summary>
        /// The group and id used with IdentityManager to find the entities that receive the
        /// product.
        /// </summary>
        [SerializeField] private string _targetGroup = "Entity";
        [SerializeField] private string _targetId;
        [SerializeField] private bool _pingTargetsOnFailed;
        [SerializeField] private bool _fillTargetsOnStart;
        [SerializeField] private bool _fillAllTargets;

        /// <summary>
        /// Fraction of the current work that is done, from 0 to 1.
        /// </summary>
        private float _workTimer;
        private UIProgress _workProgress;
        private float _workTime;
        private ProductionData _product;

        private UIElementsBehaviour _uiElementsBehaviour;

        protected override void Awake()
        {
            base.Awake();
            _uiElementsBehaviour = UIElementsBehaviour.GetInstance("GameUI");
        }

        protected override void Start()
        {
            base.Start();

            _workTimer = 0;
            _workProgress = null;
            // These values are read from the upgrade data at Start. The first production entry is
            // the only product this entity hands out.
            _workTime = UpgradeData.WorkTime;
            _product = UpgradeData.Production.FirstOrDefault();

            // This runs after the fields are set, because the Idle start callback reads the
            // product.
            FSM.Run("Idle");
        }

        protected override RootState CreateFsm()
        {
            return new StateMachineBuilder(GetType().Name)
                .State("Idle")
                    // Start
                    .Start(state =>
                    {
                        // On start, targets that accept the product are filled with zero extra
                        // likes; a refused Consume is logged as an error.
                        if (_fillTargetsOnStart)
                        {
                            foreach (var target in GetTargetEntities())
                            {
                                if (target.CanConsume(_product.Id))
                                {
                                    if (!target.Consume(_product.Id, 0))
                                        Debug.LogError($"Can't fill target on start with product: {_product.Id}");
                                }
                            }
                        }
                    })
                    // Event
                    .Event("POINTER_DOWN", state =>
                    {
                        // A work time of zero or less skips Work, which also keeps the Update step
                        // from dividing by zero.
                        state.ChangeState(_workTime > 0 ? "Work" : "ConsumeProduct");
                    })
                .End()
                .State("Work")
                    // Enter
                    .Enter(state =>
                    {
                        _workTimer = 0;
                        // The clock is spawned at the view's position and despawned in Exit.
                        _workProgress = _uiElementsBehaviour.Spawn<UIClockProgress>(View.transform.position);

                        MasterAudio.PlaySound("check");
                        MessageRouter.Publish(new EntityWorkStartMessage {Entity = this});
                    })
                    // Exit
                    .Exit(state =>
                    {
                        MessageRouter.Publish(new EntityWorkCompleteMessage {Entity = this});
                        _uiElementsBehaviour.Despawn(_workProgress);
                    })
                    // Update
                    .Update(state =>
                    {
                        // Each frame adds the elapsed time divided by the work time. Example: with
                        // a 2 second work time at 60 frames per second, each frame adds about
                        // 0.0083, so progress reaches 1 after about 120 frames.
                        _workTimer = Mathf.Clamp01(_workTimer + Time.deltaTime / _workTime);
                        _workProgress.Progress = _workTimer;

                        if (_workTimer >= 1)
                        {
                            state.ChangeState("ConsumeProduct");
                        }
                    })
                .End()
                .State("ConsumeProduct")
                    // Enter
                    .Enter(state =>
                    {
                        // This flag ends up true when at least one Consume call returned true, and
                        // that drives the sound, the ping and the Success flag.
                        var consumed = false;
                        // With fill-all set, every accepting target receives the product and the
                        // extra likes; otherwise only the first accepting target does.
                        if (_fillAllTargets)
                        {
                            foreach (var target in GetTargetEntities())
                            {
                                if (target.CanConsume(_product.Id))
                                    consumed |= target.Consume(_product.Id, UpgradeData.ExtraLikes);
                            }
                        }
                        else
                        {
                            var target = FindTargetEntity(_product.Id);
                            if (target != null)
                            {
                                consumed = target.Consume(_product.Id, UpgradeData.ExtraLikes);
                            }
                        }

                        // The failure sound also plays when no target accepted the product or none
                        // was found.
                        MasterAudio.PlaySound(consumed ? "check" : "return");
                        if (!consumed && _pingTargetsOnFailed)
                        {
                            GameAnimations.PingObjects(_targetGroup, _targetId);
                        }

                        MessageRouter.Publish(new EntityConsumeMessage
                        {
                            Entity = this,
                            ProductId = _product.Id,
                            Success = consumed
                        });

                        // The change back to Idle happens inside Enter, so ConsumeProduct lasts a
                        // single step.
                        state.ChangeState("Idle");
                    })
                .End()
                .Build();
        }

        private IConsumeEntity FindTargetEntity(string productId)
        {
            // Targets are tried in Index order, so the lowest-indexed target that accepts the
            // product wins.
            foreach (var target in GetTargetEntities())
            {
                if (target.CanConsume(productId))
                {
                    return target;
                }
            }
            return null;
        }

        private IEnumerable<IConsumeEntity> GetTargetEntities()
        {
            var list = new List<IConsumeEntity>();

            // Ordering by Index gives both fill modes the same target order.
            var identities = IdentityManager.GetIdentities(_targetGroup, _targetId)
                .OrderBy(x => x.Index);

            foreach (var identity in identities)
            {
                var targetEntity = identity.GetComponent<IConsumeEntity>();
                if (targetEntity == null)
                {
                    // Identities without an IConsumeEntity component are skipped with a warning.
                    Debug.LogWarning("Does not implement interface IConsumeEntity: " + identity);
                    continue;
                }

                list.Add(targetEntity);
            }

            return list;
        }
    }
}
