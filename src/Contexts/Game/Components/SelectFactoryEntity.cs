/*
 * Runs a factory whose product is picked from its own selector. A press in Idle moves to Select,
 * which spawns a selector over the entity. An empty choice returns to Idle. Any other choice is
 * taken only when a holder is free, and then leads to Work, or straight to Complete when WorkTime
 * is zero or less. Work fills a clock and plays the production animations, and Complete passes the
 * product to the holders before going back to Idle. A FactoryResetSelectorStateMessage received
 * during Select hides the selector and returns to Idle.
 */
using System.Collections.Generic;
using Data;
using DarkTonic.MasterAudio;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.Data;
using UI.Behaviours;
using UI.Components;
using UnityEngine;
using Utilities;

namespace Contexts.Game.Components
{
    public class SelectFactoryEntity : FactoryEntity
    {
        [SerializeField]
        private string _holderGroup;

        [SerializeField]
        private string _holderId;

        private UISelector _uiSelector;
        private UIProgress _uiProgress;
        /// <summary>
        /// Holder entities resolved once in Start from _holderGroup and _holderId.
        /// </summary>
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
            _holders = GameUtility.GetHolders(_holderGroup, _holderId);
            FSM.Run("Idle");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Spawned UI is handed back to the UI behaviour if it still exists when this entity is
            // destroyed.
            if (_uiElementsBehaviour)
            {
                _uiElementsBehaviour.Despawn(_uiSelector);
                _uiElementsBehaviour.Despawn(_uiProgress);
            }
        }

        protected override RootState CreateFsm()
        {
            float timer = 0;
            return new StateMachineBuilder(gameObject.name)
                .State("Idle")
                    .Enter(state =>
                    {
                        // IsIdle and CurrentProductId are reset on every return to Idle.
                        IsIdle = true;
                        timer = 0;
                        CurrentProductId = null;
                    })
                    .Exit(state => { IsIdle = false; })
                    .Event("POINTER_DOWN", state =>
                    {
                        MessageRouter.Publish(new FactoryEntityPointerDownMessage {FactoryEntity = this});
                        state.ChangeState("Select");
                    })
                .End()
                .State("Select")
                    .Enter(state =>
                    {
                        MasterAudio.PlaySound("menu_click");
                        // The callback passed to Spawn publishes the offered product ids.
                        _uiSelector = _uiElementsBehaviour.Spawn<UISelector>(transform.position, () =>
                        {
                            MessageRouter.Publish(new FactorySelectorShownMessage {Items = ProductIds});
                        });
                        _uiSelector.Init(Identity.Id, ProductIds, result =>
                        {
                            if (string.IsNullOrEmpty(result))
                            {
                                state.ChangeState("Idle");
                                return;
                            }

                            // With no free holder the choice is ignored and the selector stays
                            // open in Select.
                            if (!GameUtility.AnyHolderAvailable(_holders))
                            {
                                return;
                            }

                            CurrentProductId = result;
                            // Leaving Select runs its Exit, which despawns the selector.
                            FSM.CurrentState.ChangeState(UpgradeData.WorkTime > 0 ? "Work" : "Complete");
                        });
                    })
                    .Exit(state =>
                    {
                        _uiElementsBehaviour.Despawn(_uiSelector);
                    })
                    .Message<FactoryResetSelectorStateMessage>((state, msg) =>
                    {
                        // Force is passed on to the hide call before the state change despawns the
                        // selector.
                        SetSelectorVisible(false, force: msg.Force);
                        state.ChangeState("Idle");
                    })
                .End()
                .State("Work")
                    .Enter(state =>
                    {
                        MessageRouter.Publish(new FactoryEntityWorkMessage {FactoryEntity = this});
                        MasterAudio.PlaySound("check");
                        timer = 0;
                        _uiProgress = _uiElementsBehaviour.Spawn<UIClockProgress>(Pivot.position);
                        // Both animations start as Work is entered, using the chosen product and
                        // the upgrade data.
                        GameAnimations.WorkFactoryProduct(CurrentProductId, UpgradeData, Pivot, View);
                        GameAnimations.AppearProductOnHolder(CurrentProductId, _holders, UpgradeData);
                    })
                    .Exit(state =>
                    {
                        _uiElementsBehaviour.Despawn(_uiProgress);
                    })
                    .Update(state =>
                    {
                        // Each frame adds deltaTime over WorkTime, clamped to 0..1; for example,
                        // WorkTime 2 fills the clock in 2 s.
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

                        // The sound shows whether the holders took the product; Idle follows
                        // either way.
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
                .Build();
        }

        private void SetSelectorVisible(bool isVisible, System.Action callback = null, bool force = false)
        {
            // Does nothing when no selector has been spawned.
            if (_uiSelector != null)
            {
                if (isVisible)
                {
                    _uiSelector.Show(callback, force);
                }
                else
                {
                    _uiSelector.Hide(callback, force);
                }
            }
        }
    }
}
