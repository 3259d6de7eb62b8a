/*
 * Runs a tap-driven production station as a four-state machine: Idle waits for a tap, Draft shows
 * a draft widget and accepts one component through UseComponentMessage, Work fills a clock over
 * WorkTime while the product animations play, and Complete hands the product to a holder before
 * returning to Idle. The states share CurrentProductId, a timer captured by the state closures,
 * and the draft and progress widgets. Awake fetches the UI behaviour and Start collects the
 * holders before the machine starts in Idle, so both exist before any state needs them.
 */
using System.Collections.Generic;
using System.Linq;
using Configs;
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
    /// <summary>
    /// Station where the player builds a product by dropping components onto a draft, then works it
    /// into holders.
    /// </summary>
    public class DraftFactoryEntity : FactoryEntity
    {
        /// <summary>
        /// Statically injected provider that the Draft state asks whether a production entry can be
        /// made from this draft and a given component.
        /// </summary>
        [StaticInject]
        private static IEntitiesDataProvider _entitiesDataProvider;

        /// <summary>
        /// Draft id passed both to the draft widget's Init and to the CanCreateProduct check.
        /// </summary>
        [SerializeField]
        private string _draftId;

        /// <summary>
        /// Group and id pair that Start hands to GameUtility.GetHolders to collect this station's
        /// holders.
        /// </summary>
        [SerializeField]
        private string _holderGroup;

        [SerializeField]
        private string _holderId;

        /// <summary>
        /// Draft widget spawned on entering Draft and despawned on leaving it and in OnDestroy.
        /// </summary>
        private UIDraft _uiDraft;

        /// <summary>
        /// Clock widget that exists only while the station is in Work.
        /// </summary>
        private UIProgress _uiProgress;

        /// <summary>
        /// Holders checked for a free slot before a component is accepted; in Complete they receive
        /// the finished product.
        /// </summary>
        private List<HolderEntity> _holders;

        private UIElementsBehaviour _uiElementsBehaviour;

        protected override void Awake()
        {
            base.Awake();
            // Fetched in Awake so it is ready before any state spawns a widget and before
            // OnDestroy runs.
            _uiElementsBehaviour = UIElementsBehaviour.GetInstance("GameUI");
        }

        protected override void Start()
        {
            base.Start();
            // Holders are collected before the machine runs, because the Draft message handler and
            // Complete both read them.
            _holders = GameUtility.GetHolders(_holderGroup, _holderId);
            FSM.Run("Idle");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // If the lookup in Awake found nothing there is no behaviour to despawn with, so
            // cleanup is skipped.
            if (_uiElementsBehaviour != null)
            {
                _uiElementsBehaviour.Despawn(_uiDraft);
                _uiElementsBehaviour.Despawn(_uiProgress);
            }
        }

        protected override RootState CreateFsm()
        {
            // One timer serves every state's closures; Idle, Work and Complete each reset it so a
            // new cycle starts from zero.
            var timer = 0.0f;
            return new StateMachineBuilder(gameObject.name)
                .State("Idle")
                    .Enter(state =>
                    {
                        IsIdle = true;
                        timer = 0;
                        // Returning to Idle clears the chosen product, so the next draft starts
                        // empty.
                        CurrentProductId = null;
                    })
                    .Exit(state => IsIdle = false)
                    .Event("POINTER_DOWN", state =>
                    {
                        MessageRouter.Publish(new FactoryEntityPointerDownMessage
                        {
                            FactoryEntity = this
                        });
                        state.ChangeState("Draft");
                    })
                .End()

                .State("Draft")
                    .Enter(state =>
                    {
                        MasterAudio.PlaySound("menu_click");
                        // The callback passed to Spawn publishes the shown message that identifies
                        // this station.
                        _uiDraft = _uiElementsBehaviour.Spawn<UIDraft>(transform.position, () =>
                        {
                            MessageRouter.Publish(new FactoryDraftShownMessage
                            {
                                FactoryEntity = this
                            });
                        });
                        // When the draft closes without a chosen product, the station returns to
                        // Idle.
                        _uiDraft.Init(_draftId, () =>
                        {
                            if (string.IsNullOrEmpty(CurrentProductId))
                            {
                                state.ChangeState("Idle");
                            }
                        });
                    })
                    .Exit(state => _uiElementsBehaviour.Despawn(_uiDraft))
                    .Message<UseComponentMessage>((state, msg) =>
                    {
                        // The component is refused once a product has been chosen, so a draft
                        // takes one component per cycle.
                        var accepted = false;
                        if (!string.IsNullOrEmpty(CurrentProductId))
                        {
                            msg.ResultCallback?.Invoke(accepted);
                            return;
                        }

                        var componentId = msg.ComponentId;
                        // The first production entry that the draft and component can create is
                        // chosen; a free holder is also required before anything is accepted.
                        var productionData = UpgradeData.Production.FirstOrDefault(i =>
                            _entitiesDataProvider.CanCreateProduct(i.Id, _draftId, componentId));
                        if (productionData != null && GameUtility.AnyHolderAvailable(_holders))
                        {
                            CurrentProductId = productionData.Id;
                            _uiDraft.AddComponent(componentId, () =>
                            {
                                // Holders are checked again when the component animation ends,
                                // since one may have filled meanwhile; if none is free the station
                                // stays in Draft.
                                if (!GameUtility.AnyHolderAvailable(_holders))
                                {
                                    return;
                                }
                                // A WorkTime of zero skips the timed Work state, which also avoids
                                // dividing by zero there.
                                var nextState = UpgradeData.WorkTime > 0 ? "Work" : "Complete";
                                // The transition goes through FSM.CurrentState instead of the
                                // handler's state argument, since the callback can run after this
                                // handler has returned.
                                FSM.CurrentState.ChangeState(nextState);
                            });
                            accepted = true;
                        }

                        // The callback is answered on every path: true only when a production
                        // entry matched and a holder was free, false otherwise.
                        msg.ResultCallback?.Invoke(accepted);
                    })
                    .Message<FactoryResetSelectorStateMessage>((state, msg) =>
                    {
                        // The force flag from the message goes on to Hide, and no completion
                        // callback is given.
                        SetSelectorVisible(false, null, msg.Force);
                        // A forced reset leaves the draft only if no product was chosen; a chosen
                        // product keeps its pending transition.
                        if (string.IsNullOrEmpty(CurrentProductId))
                        {
                            state.ChangeState("Idle");
                        }
                    })
                .End()

                .State("Work")
                    .Enter(state =>
                    {
                        MessageRouter.Publish(new FactoryEntityWorkMessage
                        {
                            FactoryEntity = this
                        });
                        MasterAudio.PlaySound("check");
                        timer = 0.0f;
                        // The clock is placed at the pivot, where the work animation also plays.
                        _uiProgress = _uiElementsBehaviour.Spawn<UIClockProgress>(Pivot.position);
                        GameAnimations.WorkFactoryProduct(CurrentProductId, UpgradeData, Pivot, View);
                        GameAnimations.AppearProductOnHolder(CurrentProductId, _holders, UpgradeData);
                    })
                    .Exit(state => _uiElementsBehaviour.Despawn(_uiProgress))
                    .Update(state =>
                        {
                            // Work is entered only when WorkTime is above zero, so the division is
                            // defined; with WorkTime 4 and 0.5 s frames the timer grows by 0.125
                            // and reaches 1 after eight frames.
                            timer = Mathf.Clamp01(timer + Time.deltaTime / UpgradeData.WorkTime);
                            _uiProgress.Progress = timer;
                            if (timer >= 1.0f)
                            {
                                state.ChangeState("Complete");
                            }
                        }
                    )
                .End()

                .State("Complete")
                    .Enter(state =>
                    {
                        // The timer is reset even though it is not read here, so the next cycle
                        // starts from zero.
                        timer = 0;
                        MessageRouter.Publish(new FactoryEntityCompleteMessage
                        {
                            FactoryEntity = this
                        });
                        // The sound reports whether a holder took the product.
                        if (GameUtility.PassProduct(CurrentProductId, _holders))
                        {
                            MasterAudio.PlaySound("check");
                        }
                        else
                        {
                            MasterAudio.PlaySound("return");
                        }
                        // Idle's entry clears CurrentProductId, which is why PassProduct must run
                        // before this transition.
                        state.ChangeState("Idle");
                    })
                .End()
                .Build();
        }

        /// <summary>
        /// Does nothing when no draft widget exists; otherwise it forwards the callback and force
        /// flag to Show or Hide according to isVisible.
        /// </summary>
        private void SetSelectorVisible(bool isVisible, System.Action callback = null, bool force = false)
        {
            if (_uiDraft != null)
            {
                if (isVisible)
                {
                    _uiDraft.Show(callback, force);
                }
                else
                {
                    _uiDraft.Hide(callback, force);
                }
            }
        }
    }
}
