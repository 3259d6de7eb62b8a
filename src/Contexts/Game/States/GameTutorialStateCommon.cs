/*
 * Drives the in-game tutorial hints as a hierarchical state machine that waits in Idle and
 * branches on game messages. The triggers are a broken steamer or makeup station, bonus likes, a
 * failed level condition, or orders that no order group can complete. Each hint state checks or
 * records completion with the tutorial service, so each hint shows once. It raises the game's
 * SmartPause while a hint is open and lowers it when the hint closes. Condition-failure hints then
 * chain into a one-time hint for a booster offered on failure.
 */
using Components;
using Contexts.Game.Components;
using Contexts.Game.Systems;
using Contexts.States;
using Data;
using Kernel.ServiceLocator;
using Kernel;
using Kernel.HSM;
using Managers;
using Services.Data;
using Services.Tutorial;
using Stats;
using System;
using System.Collections.Generic;
using System.Linq;
using Types;
using UI.Behaviours;
using UnityEngine;

namespace Contexts.Game.States
{
    public class GameTutorialStateCommon : TutorialBaseState
    {
        /// <summary>
        /// State names used by this machine; each hint state ends by returning to Idle.
        /// </summary>
        private class States : BaseStates
        {
            public const string MakeupBroken = "MakeupBroken";
            public const string SteamerBroken = "SteamerBroken";
            public const string BoostersGameOver = "BoostersGameOver";
            public const string BonusLikes = "BonusLikes";
            public const string ConditionFailed_Time = "ConditionFailed_Time";
            public const string ConditionFailed_Characters = "ConditionFailed_Characters";
            public const string ConditionFailed_OrderUsed = "ConditionFailed_OrderUsed";
            public const string ConditionFailed_OrderFailed = "ConditionFailed_OrderFailed";
            public const string ConditionFailed_ProductDropped = "ConditionFailed_ProductDropped";
            public const string ConditionFailed_ProductDropped_Extra = "ConditionFailed_ProductDropped_Extra";
            public const string CheckDropItem = "CheckDropItem";
            public const string DropItem = "DropItem";
        }

        [StaticInject]
        private static IBoostersDataProvider _boostersDataProvider;

        [StaticInject]
        private static GameSceneSystem _sceneSystem;

        [StaticInject]
        private static ILevelDataProvider _levelDataProvider;

        private Identity _newItem_Identity;
        private FactoryEntity _refill_FactoryEntity;
        private string _refillItems_StepId;
        private HolderEntity _holder_DropItem;
        /// <summary>
        /// Entity from the latest EntityBrokenMessage during play, read by the MakeupBroken and
        /// SteamerBroken enter handlers to anchor their hint.
        /// </summary>
        private SceneEntity _broken_Entity;
        /// <summary>
        /// Message kept by the Idle handler so the ConditionFailed_* states can point their hint at
        /// its FailedIdentity.
        /// </summary>
        private GameConditionFailedMessage _gameConditionFailedMsg;
        /// <summary>
        /// Step id chosen on entering BoostersGameOver, reused to complete that same tutorial once
        /// a booster is used.
        /// </summary>
        private string _boostersGameOver_TutorId;

        protected override RootState CreateStateMachine(string stateMachineName)
        {
            var sb = new StateMachineBuilder(stateMachineName);

            // Root enters by pushing Idle, so message handling starts in Idle.
            return
                sb.State("Root")
                .Enter(state => state.PushState("Idle"))

                .State(States.Idle)
                .Message<CharacterOrdersShownMessage>(((state, msg) =>
                {
                    // Any orders being shown re-runs the drop-item check, which returns to Idle
                    // when nothing is blocked.
                    state.ChangeState(States.CheckDropItem);
                }))
                .Message<EntityConsumeMessage>(((state, msg) =>
                {
                    // Consuming an entity can change which orders are still reachable, so the
                    // check runs again.
                    state.ChangeState(States.CheckDropItem);
                }))
                .Message<EntityBrokenMessage>(((state, msg) =>
                {
                    // Breakages outside active play are ignored and the machine stays in Idle.
                    if (_gameSystem.GameState != GameState.Play)
                    {
                        return;
                    }

                    _broken_Entity = msg.Entity;
                    // Only the "Steamer" and "Makeup_1" ids have hints; any other broken entity
                    // leaves the machine in Idle.
                    if (_broken_Entity.Identity.Id == "Steamer")
                    {
                        state.ChangeState(States.SteamerBroken);
                    }
                    else if (_broken_Entity.Identity.Id == "Makeup_1")
                    {
                        state.ChangeState(States.MakeupBroken);
                    }
                }))
                .Message<BonusLikesMessage>(((state, msg) =>
                {
                    state.ChangeState(States.BonusLikes);
                }))
                .Message<GameConditionFailedMessage>(((state, msg) =>
                {
                    // Both a failure id and a target identity are needed, because the hint state
                    // name is built from the id and the hint points at the identity.
                    if (!string.IsNullOrEmpty(msg.FailedId) && msg.FailedIdentity != null)
                    {
                        if (!_tutorialService.IsTutorialCompleted("Game_ConditionFailed_" + msg.FailedId))
                        {
                            _gameConditionFailedMsg = msg;
                            // For example, FailedId "Time" checks "Game_ConditionFailed_Time" and
                            // moves to ConditionFailed_Time, whose close handler completes that
                            // same key.
                            state.ChangeState("ConditionFailed_" + msg.FailedId);
                        }
                    }
                }))
                .End()

                .State(States.MakeupBroken)
                .Enter(state =>
                {
                    // Once this hint is completed it is skipped, and the pause is not raised.
                    if (_tutorialService.IsTutorialCompleted("Game_" + States.MakeupBroken))
                    {
                        state.ChangeState(States.Idle);
                    }
                    else
                    {
                        // The pause raised here is lowered only by the TUTORIAL_CLOSED handler
                        // below, so the two must stay paired.
                        _gameInstance.SmartPause++;
                        TutorialBehaviour.Open("Game_" + States.MakeupBroken, _broken_Entity.Identity);
                    }
                })
                .Event(TutorialBehaviour.TUTORIAL_CLOSED, state =>
                {
                    _tutorialService.CompleteTutorial("Game_" + States.MakeupBroken);
                    _gameInstance.SmartPause--;

                    state.ChangeState(States.Idle);
                })
                .End()

                .State(States.SteamerBroken)
                .Enter(state =>
                {
                    if (_tutorialService.IsTutorialCompleted("Game_" + States.SteamerBroken))
                    {
                        state.ChangeState(States.Idle);
                    }
                    else
                    {
                        // The steamer hint is anchored to the Identity on the entity's pivot
                        // rather than on the entity itself.
                        var steamerPivotIdentity = _broken_Entity.Pivot.GetComponent<Identity>();
                        if (steamerPivotIdentity == null)
                        {
                            Debug.LogError("Missed pivot identity!");
                            // Returning before the pause is raised, as no hint opens to lower it.
                            return;
                        }

                        _gameInstance.SmartPause++;
                        TutorialBehaviour.Open("Game_" + States.SteamerBroken, steamerPivotIdentity);
                    }
                })
                .Event(TutorialBehaviour.TUTORIAL_CLOSED, state =>
                {
                    _tutorialService.CompleteTutorial("Game_" + States.SteamerBroken);
                    _gameInstance.SmartPause--;

                    state.ChangeState(States.Idle);
                })
                .End()

                .State(States.BonusLikes)
                .Enter(state =>
                {
                    // Completion is tracked under "Game_BonusLikes", while the step opened is
                    // "Game_BonusLikes_1".
                    if (_tutorialService.IsTutorialCompleted("Game_BonusLikes"))
                    {
                        state.ChangeState(States.Idle);
                    }
                    else
                    {
                        _gameInstance.SmartPause++;
                        TutorialBehaviour.Open("Game_BonusLikes_1");
                    }
                })
                .Event(TutorialBehaviour.TUTORIAL_CLOSED, state =>
                {
                    _tutorialService.CompleteTutorial("Game_BonusLikes");
                    _gameInstance.SmartPause--;

                    state.ChangeState(States.Idle);
                })
                .End()

                .State(States.ConditionFailed_Time)
                .Enter(state =>
                {
                    // There is no completion check here, because Idle checks before entering any
                    // ConditionFailed_* state.
                    _gameInstance.SmartPause++;
                    TutorialBehaviour.Open("Game_" + States.ConditionFailed_Time, _gameConditionFailedMsg.FailedIdentity);
                })
                .Event(TutorialBehaviour.TUTORIAL_CLOSED, state =>
                {
                    _gameInstance.SmartPause--;
                    _tutorialService.CompleteTutorial("Game_" + States.ConditionFailed_Time);

                    // After a condition-failure hint closes, the booster hint may follow.
                    state.ChangeState(States.BoostersGameOver);
                })
                .End()

                .State(States.ConditionFailed_Characters)
                .Enter(state =>
                {
                    _gameInstance.SmartPause++;
                    TutorialBehaviour.Open("Game_" + States.ConditionFailed_Characters, _gameConditionFailedMsg.FailedIdentity);
                })
                .Event(TutorialBehaviour.TUTORIAL_CLOSED, state =>
                {
                    _gameInstance.SmartPause--;
                    _tutorialService.CompleteTutorial("Game_" + States.ConditionFailed_Characters);

                    state.ChangeState(States.BoostersGameOver);
                })
                .End()

                .State(States.ConditionFailed_OrderUsed)
                .Enter(state =>
                {
                    _gameInstance.SmartPause++;
                    TutorialBehaviour.Open("Game_" + States.ConditionFailed_OrderUsed, _gameConditionFailedMsg.FailedIdentity);
                })
                .Event(TutorialBehaviour.TUTORIAL_CLOSED, state =>
                {
                    _gameInstance.SmartPause--;
                    _tutorialService.CompleteTutorial("Game_" + States.ConditionFailed_OrderUsed);

                    state.ChangeState(States.BoostersGameOver);
                })
                .End()

                .State(States.BoostersGameOver)
                .Enter(state =>
                {
                    // Only the first booster offered for failure is used for the hint.
                    var boosters = _boostersDataProvider.GetOfferedBoosters(BoosterOfferTypes.OnFail);
                    var boostersFirst = boosters.FirstOrDefault();
                    // An empty offer yields the default pair, which is taken to mean there is no
                    // booster to teach.
                    if (boostersFirst.Equals(default(KeyValuePair<string, BoosterData>)))
                    {
                        state.ChangeState(States.Idle);
                        return;
                    }

                    _boostersGameOver_TutorId = "Game_BoostersGameOver_" + boostersFirst.Key;
                    // The hint is skipped if it was already shown, or if no tutorial step exists
                    // for this booster's key.
                    if (_tutorialService.IsTutorialCompleted(_boostersGameOver_TutorId)
                        || !_tutorialService.IsTutorialStepExists(_boostersGameOver_TutorId))
                    {
                        state.ChangeState(States.Idle);
                        return;
                    }

                    // This hint opens without raising the pause. It stays open until a booster is
                    // used, because this state handles no TUTORIAL_CLOSED event.
                    TutorialBehaviour.Open(_boostersGameOver_TutorId);
                })
                .Message<UsedBoosterMessage>(((state, msg) =>
                {
                    // Using the booster closes the hint from code and marks it done.
                    TutorialBehaviour.Close();
                    _tutorialService.CompleteTutorial(_boostersGameOver_TutorId);

                    state.ChangeState(States.Idle);
                }))
                .End()

                .State(States.CheckDropItem)
                .Enter(state =>
                {
                    // Once the drop-item hint is completed, the order scan is skipped.
                    if (_tutorialService.IsTutorialCompleted("Game_" + States.DropItem))
                    {
                        state.ChangeState(States.Idle);
                        return;
                    }

                    // Collects the order ids currently held by all characters, with duplicates
                    // removed.
                    var allOrders = new HashSet<string>
                        (
                            _charactersSystem.Characters.SelectMany(i => i.Orders)
                        );

                    // Keeps the level's declared orders that some character holds, grouped by
                    // their Group value.
                    var declaredOrdersGroups = _levelDataProvider.GetDeclaredOrders()
                        .Where(i => allOrders.Contains(i.Key))
                        .GroupBy(i => i.Value.Group);

                    bool expectedOrder = false;
                    string expectedIdentity = string.Empty;
                    foreach (var declaredOrders in declaredOrdersGroups)
                    {
                        var canBeCompleted = false;
                        foreach (var order in declaredOrders)
                        {
                            // The non-short-circuit OR calls the check for every order in the
                            // group. A group counts as completable if any one order passes.
                            canBeCompleted |= GameUtility.DummyCanConsumeOrder(order);
                        }

                        // For example, if a group holds orders A and B and both checks return
                        // false, that group is blocked and the scan stops there.
                        if (!canBeCompleted)
                        {
                            expectedIdentity = declaredOrders.Key;
                            expectedOrder = true;
                            break;
                        }
                    }

                    // The hint appears only when at least one group has no order that can be
                    // completed.
                    state.ChangeState(expectedOrder ? States.DropItem : States.Idle);
                })
                .End()

                .State(States.DropItem)
                .Enter(state =>
                {
                    // The pause is raised for the hint and lowered in the close handler.
                    _gameInstance.SmartPause++;

                    TutorialBehaviour.Open("Game_" + States.DropItem);
                })
                .Event(TutorialBehaviour.TUTORIAL_CLOSED, state =>
                {
                    _tutorialService.CompleteTutorial("Game_" + States.DropItem);
                    _gameInstance.SmartPause--;

                    state.ChangeState(States.Idle);
                })
                .End()

                .End()
                .Build();
        }
    }
}
