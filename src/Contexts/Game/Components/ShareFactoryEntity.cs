/*
 * Runs a group of factories that share one Identity id and one product selector. Each instance
 * fetches the selector spawned for its id. Only the instance with the lowest identity index
 * positions the selector and wires its result, so a chosen product goes to the first registered,
 * idle sibling in index order. CreateProduct then checks for a free holder and moves that factory
 * into Work, or straight into Complete when WorkTime is zero or less. Work and Complete fill a
 * clock, play the production animations and pass the product to the holders before returning to
 * Idle, a child state of Root.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using DarkTonic.MasterAudio;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Managers;
using Services.Data;
using UI.Behaviours;
using UI.Components;
using UnityEngine;
using Utilities;

namespace Contexts.Game.Components
{
    public class ShareFactoryEntity : FactoryEntity
    {
        [SerializeField]
        private string _holderGroup;

        [SerializeField]
        private string _holderId;

        private UISharedSelector _uiSharedSelector;
        private UIProgress _uiProgress;
        private List<HolderEntity> _holders;

        private UIElementsBehaviour _uiElementsBehaviour;

        protected override void Awake()
        {
            base.Awake();
            _uiElementsBehaviour = UIElementsBehaviour.GetInstance("GameUI");
        }

        protected override void Start()
        {
            base.Start();
            // The selector is fetched before FSM.Run so that Root's Enter can position and
            // initialise it.
            _uiSharedSelector = _uiElementsBehaviour.SpawnShared<UISharedSelector>(Identity.Id);
            _holders = GameUtility.GetHolders(_holderGroup, _holderId);
            FSM.Run("Root");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_uiElementsBehaviour)
            {
                _uiElementsBehaviour.Despawn(_uiSharedSelector);
                _uiElementsBehaviour.Despawn(_uiProgress);
            }
        }

        public void CreateProduct(string id)
        {
            // With no free holder the request is dropped and the factory stays idle.
            if (!GameUtility.AnyHolderAvailable(_holders))
            {
                return;
            }

            CurrentProductId = id;
            // From the shared selector this is reached only for a factory that reported IsIdle.
            FSM.CurrentState.ChangeState(UpgradeData.WorkTime > 0 ? "Work" : "Complete");
        }

        protected override RootState CreateFsm()
        {
            float timer = 0;
            return new StateMachineBuilder(gameObject.name)
                .State("Root")
                    .Enter(state =>
                    {
                        // These are the indexes of every identity with this group and id, sorted
                        // ascending, so indexes[0] names the instance that wires the selector.
                        var indexes = IdentityManager.GetIndexesKeys(Identity.Group, Identity.Id).OrderBy(i => i).ToList();
                        if (indexes.Count == 0)
                        {
                            Debug.LogError("Expected at least one identity index!");
                        }
                        else if(Identity.Index == indexes[0]) // first index
                        {
                            // The shared selector sits over the lowest-index factory.
                            _uiElementsBehaviour.SetElementPosition(_uiSharedSelector, transform.position);

                            // The sibling list is built once, when Root is entered, and includes
                            // this factory. Missing instances, objects without a
                            // ShareFactoryEntity and unregistered ones are left out.
                            var sharedFactories = new List<ShareFactoryEntity>();
                            foreach (var index in indexes)
                            {
                                var identity = IdentityManager.GetIdentity(Identity.Group, Identity.Id, index);
                                if (identity == null)
                                {
                                    continue;
                                }

                                var shareFactoryEntity = identity.GetComponent<ShareFactoryEntity>();
                                if (!shareFactoryEntity)
                                {
                                    continue;
                                }

                                if (!shareFactoryEntity.IsRegistered)
                                {
                                    continue;
                                }

                                sharedFactories.Add(shareFactoryEntity);
                            }

                            _uiSharedSelector.Init(Identity.Id, ProductIds, result =>
                            {
                                // An empty result changes nothing.
                                if (string.IsNullOrEmpty(result))
                                {
                                    return;
                                }

                                // Only the first idle factory gets the product; if none is idle,
                                // the choice has no effect.
                                foreach (var factory in sharedFactories)
                                {
                                    if (factory.IsIdle)
                                    {
                                        factory.CreateProduct(result);
                                        break;
                                    }
                                }
                            });
                        }

                        // Idle is pushed as a child of Root, so the selector wiring above runs
                        // only on Root entry while the factory states cycle beneath it.
                        state.PushState("Idle");
                    })
                    .State("Idle")
                        .Enter(state =>
                        {
                            IsIdle = true;
                            timer = 0;
                            CurrentProductId = null;
                        })
                        .Exit(state => { IsIdle = false; })
                    .End()
                    .State("Work")
                        .Enter(state =>
                        {
                            MessageRouter.Publish(new FactoryEntityWorkMessage {FactoryEntity = this});
                            MasterAudio.PlaySound("check");
                            timer = 0;
                            _uiProgress = _uiElementsBehaviour.Spawn<UIClockProgress>(Pivot.position);
                            GameAnimations.WorkFactoryProduct(CurrentProductId, UpgradeData, Pivot, View);
                            GameAnimations.AppearProductOnHolder(CurrentProductId, _holders, UpgradeData);
                        })
                        .Exit(state =>
                        {
                            _uiElementsBehaviour.Despawn(_uiProgress);
                        })
                        .Update(state =>
                        {
                            // Progress rises by deltaTime over WorkTime each frame, clamped to
                            // 0..1, so the check below reaches exactly 1.
                            timer = Mathf.Clamp01(timer + Time.deltaTime / UpgradeData.WorkTime);
                            _uiProgress.Progress = timer;
                            if (timer >= 1)
                            {
                                state.ChangeState("Complete");
                            }
                        })
                    .End()
                    .State("Complete")
                        .Enter(state =>
                        {
                            timer = 0;
                            MessageRouter.Publish(new FactoryEntityCompleteMessage {FactoryEntity = this});

                            // PassProduct's result only picks the sound; the factory returns to
                            // Idle either way.
                            if (GameUtility.PassProduct(CurrentProductId, _holders))
                            {
                                MasterAudio.PlaySound("check");
                            }
                            else
                            {
                                MasterAudio.PlaySound("return");
                            }

                            state.ChangeState("Idle");
                        })
                    .End()
                .End()
                .Build();
        }

        /// <summary>
        /// For presentation, this instance's shared selector is shown or hidden, with the callback
        /// and force passed straight through.
        /// </summary>
        public override void SetForPresentation(bool visible, System.Action callback, bool force)
        {
            SetSelectorVisible(visible, callback, force);
        }

        private void SetSelectorVisible(bool isVisible, System.Action callback = null, bool force = false)
        {
            if (_uiSharedSelector != null)
            {
                if (isVisible)
                {
                    _uiSharedSelector.Show(callback, force);
                }
                else
                {
                    _uiSharedSelector.Hide(callback, force);
                }
            }
        }
    }
}
