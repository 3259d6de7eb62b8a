/*
 * Runs a timed work-then-danger cycle for an entity that a character must attend. A press in Idle
 * resolves the order for the first production entry and asks GameUtility for an interacting
 * character. On success, Work fills a clock widget over WorkTime. Danger then counts down, where a
 * click ends the interaction well and a full timer leads to Failed, which ends it badly. If the
 * character is gone or changes interact state during Work or Danger, the entity returns to Idle.
 */
using System;
using System.Linq;
using Components;
using Contexts.Game.Systems;
using Data;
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
    public class InteractableEntity : SceneEntity
    {
        [StaticInject]
        private static ILevelDataProvider _levelDataProvider;

        [SerializeField]
        private Types.CharacterInteractState _characterInteractState;

        private LevelParametersData _levelParameters;

        private Character _character;

        private UIElementsBehaviour _uiElementsBehaviour;

        protected override void Awake()
        {
            base.Awake();
            _uiElementsBehaviour = UIElementsBehaviour.GetInstance("GameUI");
        }

        protected override void Start()
        {
            base.Start();
            // Cached for Danger, which reads DisableDangerProgress every frame.
            _levelParameters = _levelDataProvider.GetLevelParameters(-1, -1);
            FSM.Run("Idle");
        }

        protected override RootState CreateFsm()
        {
            // Captured by the state lambdas and shared across states, so each state that times
            // itself resets timer and respawns the widget on entry.
            var timer = 0.0f;
            UIProgress uiProgress = null;
            var dangerTime = 0f;

            return new StateMachineBuilder(GetType().Name)
                .State("Idle")
                    .Event("POINTER_DOWN", (state) =>
                    {
                        // Without a production entry the press is ignored silently.
                        var productionData = UpgradeData.Production.FirstOrDefault();
                        if (productionData == null)
                        {
                            return;
                        }

                        var orderId = OrderValidator.GetOrderId(productionData.Id);
                        // A null result means no character took the order. The entity stays in
                        // Idle with the "return" sound.
                        _character = GameUtility.InteractOrder(orderId, _characterInteractState, View);
                        if (_character != null)
                        {
                            MessageRouter.Publish(new EntityBeginInteractMessage
                            {
                                Entity = this,
                                OrderId = orderId,
                                InteractState = _characterInteractState
                            });
                            MasterAudio.PlaySound("check");
                            state.ChangeState("Work");
                        }
                        else
                        {
                            MasterAudio.PlaySound("return");
                        }
                    })
                .End()

                .State("Work")
                    .Enter(state =>
                    {
                        timer = 0;
                        uiProgress = _uiElementsBehaviour.Spawn<UIClockProgress>(Pivot.position);
                    })
                    .Exit(state =>
                    {
                        MessageRouter.Publish(new EntityWorkCompleteMessage
                        {
                            Entity = this
                        });
                        _uiElementsBehaviour.Despawn(uiProgress);
                    })
                    .Update(state =>
                        {
                            // A progress fraction: WorkTime 4 with frame time 0.02 adds 0.005 per
                            // frame and reaches 1 after 200 frames. Clamp01 caps it at exactly 1
                            // for the check below.
                            timer = Mathf.Clamp01(timer + Time.deltaTime / UpgradeData.WorkTime);
                            uiProgress.Progress = timer;

                            // Completion is checked first, so on the frame the timer fills the
                            // entity enters Danger even if the character has left.
                            if (timer >= 1.0f)
                            {
                                state.ChangeState("Danger");
                            }
                            else if (_character == null || _character.Navigation.InteractState != _characterInteractState)
                            {
                                state.ChangeState("Idle");
                            }
                        }
                    )
                .End()

                .State("Danger")
                    .Enter(state =>
                    {
                        // A DangerTime of 0 or less falls back to WorkTime: DangerTime 0 with
                        // WorkTime 5 gives a 5 second countdown.
                        dangerTime = UpgradeData.DangerTime > 0 ? UpgradeData.DangerTime : UpgradeData.WorkTime;
                        timer = 0;
                        // A new widget is spawned because leaving Work despawned the previous one.
                        uiProgress = _uiElementsBehaviour.Spawn<UIClockProgress>(Pivot.position);
                        // The danger widget is given the dangerTime used for the countdown.
                        uiProgress.SetAsDanger(dangerTime);
                        MessageRouter.Publish(new EntityDangerStartMessage
                        {
                            Entity = this
                        });
                    })
                    .Exit(state => _uiElementsBehaviour.Despawn(uiProgress))
                    .Update(state =>
                        {
                            // While DisableDangerProgress is set the timer is held at 0, so Failed
                            // is never reached. Only a click or the character leaving ends Danger.
                            timer = _levelParameters.DisableDangerProgress
                                ? 0
                                : Mathf.Clamp01(timer + Time.deltaTime / dangerTime);
                            uiProgress.Progress = timer;
                            // Sent every frame with the widget's progress value.
                            MessageRouter.Publish(new EntityDangerProgressChangedMessage
                            {
                                Entity = this,
                                Progress = uiProgress.Progress
                            });

                            if (timer >= 1.0f)
                            {
                                state.ChangeState("Failed");
                            }
                            else if (_character == null || _character.Navigation.InteractState != _characterInteractState)
                            {
                                state.ChangeState("Idle");
                            }
                        }
                    )
                    .Event("POINTER_CLICK", state =>
                    {
                        MessageRouter.Publish(new EntityEndInteractMessage
                        {
                            Entity = this
                        });
                        MasterAudio.PlaySound("check");
                        // true marks a successful end of the interaction. Failed passes false.
                        _character.EndInteract(true);
                        state.ChangeState("Idle");
                    })
                .End()

                .State("Failed")
                    .Enter(state =>
                    {
                        // Failed is transient: it reports the break, ends the interaction as
                        // unsuccessful and returns to Idle on entry.
                        MessageRouter.Publish(new EntityBrokenMessage
                        {
                            Entity = this
                        });
                        MasterAudio.PlaySound("return");
                        _character.EndInteract(false);
                        state.ChangeState("Idle");
                    })
                .End()

                .Build();
        }
    }
}
