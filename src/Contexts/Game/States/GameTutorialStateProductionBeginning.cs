/*
 * Runs a scripted first-level tutorial as a hierarchical state machine. The root state looks up
 * and caches the scene entities the steps care about, then pushes a linear chain of child steps.
 * Most steps open a hint on Enter and close it on Exit. Most steps advance only when a game
 * message names one of the cached entities and reports success, so an action on any other entity,
 * or a failed one, leaves the step in place. ScreenBlocker is turned on while the game works by
 * itself (the opening delay, steamer work, a served character leaving) and off when a hint asks
 * the player to act. The Finished step closes any open hint and records the whole tutorial as
 * complete.
 */
using Components;
using Contexts.Game.Components;
using Contexts.States;
using Managers;
using Services.Tutorial;
using Types;
using UI.Behaviours;
using UnityEngine;

namespace Contexts.Game.States
{
    /// <summary>
    /// Scripted first level: the player takes a dress from storage, waits for the steamer, puts it
    /// on the mannequin, serves two characters, then takes an extra top. Each step advances only on
    /// the expected entity and a successful action.
    /// </summary>
    public class GameTutorialStateProductionBeginning : TutorialBaseState
    {
        /// <summary>
        /// Step names for this tutorial; Finished, which ends the chain, is inherited from
        /// BaseStates rather than declared here.
        /// </summary>
        public class States : BaseStates
        {
            public const string Greetings = "Greetings";
            public const string ShowCharacter_1 = "ShowCharacter_1";
            public const string ShowCharacter_2 = "ShowCharacter_2";
            public const string ShowOrder_1 = "ShowOrder_1";

            public const string ConsumeDress_1 = "ConsumeDress_1";
            public const string ConsumeDress_2 = "ConsumeDress_2";

            public const string WaitDress_1 = "WaitDress_1";
            public const string WaitDress_2 = "WaitDress_2";

            public const string GiveDressToMannequin_1 = "GiveDressToMannequin_1";
            public const string GiveDressToMannequin_2 = "GiveDressToMannequin_2";
            public const string GiveDressToCharacter_1 = "GiveDressToCharacter_1";
            public const string GiveDressToCharacter_2 = "GiveDressToCharacter_2";
            public const string GiveDressExtraToMannequin = "GiveDressExtraToMannequin";

            public const string WaitCompleteCharacter_1 = "WaitCompleteCharacter_1";
            public const string WaitCompleteCharacter_2 = "WaitCompleteCharacter_2";

            public const string WaitCharacter_1 = "WaitCharacter_1";
            public const string WaitCharacter_2 = "WaitCharacter_2";

            public const string WaitCharacter_3 = "WaitCharacter_3";

            public const string MakeTwoItems = "MakeTwoItems";
        }

        /// <summary>
        /// Order ids are compared by exact string with a character's single shown order in
        /// WaitCharacter_1 and WaitCharacter_2.
        /// </summary>
        private const string OrderId_1 = "Dress_01";
        private const string ProductId_1 = "Dress_1";

        private const string OrderId_2 = "Dress_12";
        private const string ProductId_2 = "Dress_2";

        /// <summary>
        /// Used as the identity id when looking up the extra item whose successful consume finishes
        /// the tutorial.
        /// </summary>
        private const string ProductId_Extra = "DressTop_2_1";

        /// <summary>
        /// Every entity below is looked up under this one identity group.
        /// </summary>
        private const string IdentityGroup = "Entity";

        private const string DressStorageId_1 = "DressStorage_1";
        private const string DressStorageId_2 = "JeansStorage_1";
        private const string SteamerFactoryId = "Steamer";

        private const string DummyId = "DressDummy";

        /// <summary>
        /// Filled once in the root Enter and compared by reference with the Entity of incoming
        /// messages, so every step that filters on an entity depends on that lookup having run
        /// first.
        /// </summary>
        private SceneEntity _dressStorageEntity_1;
        private SceneEntity _dressStorageEntity_2;
        private SceneEntity _dressExtra;
        private SceneEntity _steamerEntity;
        private SceneEntity _dressDummyEntity;

        /// <summary>
        /// Scaled time spent in GiveDressToMannequin_2, zeroed each time that state is entered.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Set when the delayed hint opens or the steamer breaks in GiveDressToMannequin_2; nothing
        /// here clears it, so that hint opens at most once.
        /// </summary>
        private bool _delayedTutorShown;

        protected override Kernel.HSM.RootState CreateStateMachine(string stateMachineName)
        {
            var sb = new Kernel.HSM.StateMachineBuilder(stateMachineName);

            return
                sb.State("Root")
                .Enter(state =>
                {
                    {
                        var dressStorageIdentity_1 = IdentityManager.GetIdentity(IdentityGroup, DressStorageId_1);
                        _dressStorageEntity_1 = dressStorageIdentity_1.GetComponent<SceneEntity>();
                    }

                    {
                        var dressStorageIdentity_2 = IdentityManager.GetIdentity(IdentityGroup, DressStorageId_2);
                        _dressStorageEntity_2 = dressStorageIdentity_2.GetComponent<SceneEntity>();
                    }

                    {
                        // The steamer and dummy lookups pass an extra argument 1 that the storage
                        // and extra item lookups do not.
                        var dressFactoryIdentity = IdentityManager.GetIdentity(IdentityGroup, SteamerFactoryId, 1);
                        _steamerEntity = dressFactoryIdentity.GetComponent<SceneEntity>();
                    }

                    {
                        var dressDummyIdentity = IdentityManager.GetIdentity(IdentityGroup, DummyId, 1);
                        _dressDummyEntity = dressDummyIdentity.GetComponent<SceneEntity>();
                    }

                    {
                        var dressExtraIdentity = IdentityManager.GetIdentity(IdentityGroup, ProductId_Extra);
                        _dressExtra = dressExtraIdentity.GetComponent<SceneEntity>();
                    }

                    // Input is blocked and characters paused during the one-second delay before
                    // the greeting.
                    ScreenBlocker.Enable();
                    // Characters stay paused through the greeting and the first consume step, and
                    // are released only in WaitDress_1.
                    _charactersSystem.PauseCharacters(true);
                    // PushState makes Greetings a child of Root, so the entity fields are already
                    // filled before any step handles a message.
                    state.PushState(States.Greetings);
                })

                .State(States.Greetings)
                    .Enter(state =>
                    {
                        // The blocker is released only when the greeting opens.
                        DoDelayed(1f, () =>
                        {
                            ScreenBlocker.Disable();
                            TutorialBehaviour.Open("Game_ProductionBeginning_01");
                        });
                    })
                    .Event(TutorialBehaviour.TUTORIAL_CLOSED, state =>
                    {
                        // The greeting has no condition of its own: its close event is the only
                        // way forward.
                        state.ChangeState(States.ConsumeDress_1);
                    })
                .End()

                .State(States.ConsumeDress_1)
                    .Enter(state =>
                    {
                        TutorialBehaviour.Open("Game_ProductionBeginning_04");
                    })
                    .Exit(state =>
                    {
                        // Closing on Exit covers every way out of the state, so the next step
                        // starts without this hint.
                        TutorialBehaviour.Close();
                    })

                    .Message<EntityConsumeMessage>((state, msg) =>
                    {
                        // Consuming from any other entity, or a failed consume, keeps the player
                        // on this step.
                        if (msg.Entity == _dressStorageEntity_1)
                        {
                            if (msg.Success)
                            {
                                state.ChangeState(States.WaitDress_1);
                            }
                        }
                    })
                .End()

                .State(States.WaitDress_1)
                    .Enter(state =>
                    {
                        // No Exit handler closes this hint; the next step opens its own hint once
                        // the steamer reports its work done.
                        TutorialBehaviour.Open("Game_ProductionBeginning_04_1");
                        // Characters are released here, and input is blocked while the steamer
                        // works.
                        _charactersSystem.PauseCharacters(false);
                        ScreenBlocker.Enable();
                    })
                    .Message<EntityWorkCompleteMessage>((state, msg) =>
                    {
                        // Work completion from any entity other than the cached steamer is
                        // ignored.
                        if (msg.Entity == _steamerEntity)
                        {
                            state.ChangeState(States.GiveDressToMannequin_1);
                        }
                    })
                .End()

                .State(States.WaitCharacter_1)
                    .Enter(state =>
                    {
                    })
                    .Message<CharacterOrdersShownMessage>((state, msg) =>
                    {
                        var orders = msg.Orders;
                        // Needs exactly one order equal to OrderId_1; a list with only that id
                        // advances, while two orders or a different id only log and keep waiting.
                        if (orders.Count == 1 && orders[0] == OrderId_1)
                        {
                            state.ChangeState(States.GiveDressToMannequin_1);
                        }
                        else
                        {
                            Debug.Log("Unexpected order!");
                        }
                    })
                .End()

                .State(States.GiveDressToMannequin_1)
                    .Enter(state =>
                    {
                        // Input is freed because the player must now act on the steamer.
                        ScreenBlocker.Disable();
                        TutorialBehaviour.Open("Game_ProductionBeginning_05");
                    })
                    .Exit(state =>
                    {
                        TutorialBehaviour.Close();
                    })

                    .Message<EntityConsumeMessage>((state, msg) =>
                    {
                        // Both checks must hold: a consume from the cached steamer that also
                        // succeeded.
                        if (msg.Entity == _steamerEntity && msg.Success)
                        {
                            state.ChangeState(States.GiveDressToCharacter_1);
                        }
                    })
                .End()

                .State(States.GiveDressToCharacter_1)
                    .Enter(state =>
                    {
                        ScreenBlocker.Disable();
                        TutorialBehaviour.Open("Game_ProductionBeginning_06");
                    })
                    .Exit(state =>
                    {
                        TutorialBehaviour.Close();
                    })

                    .Message<EntityUseMessage>((state, msg) =>
                    {
                        // Advances only on a successful use of the cached dummy entity; uses of
                        // other entities are ignored.
                        if (msg.Entity == _dressDummyEntity && msg.Success)
                        {
                            state.ChangeState(States.WaitCompleteCharacter_1);
                        }
                    })
                .End()

                .State(States.WaitCompleteCharacter_1)
                    .Enter(state =>
                    {
                        // Input stays blocked until a character reports the state change handled
                        // below.
                        ScreenBlocker.Enable();
                    })
                    .Message<CharacterStateChangedMessage>((state, msg) =>
                    {
                        // The first character leaving with the dress ends its step; the next order
                        // is then awaited.
                        if (msg.State == CharacterState.MoveToGoal)
                        {
                            // Any character entering MoveToGoal advances, not only the one just
                            // served; every other state is ignored.
                            state.ChangeState(States.WaitCharacter_2);
                        }
                    })
                .End()

                .State(States.WaitCharacter_2)
                    .Enter(state =>
                    {
                    })
                    .Message<CharacterOrdersShownMessage>((state, msg) =>
                    {
                        var orders = msg.Orders;
                        // Any order other than exactly the second dress only logs and keeps
                        // waiting.
                        if (orders.Count == 1 && orders[0] == OrderId_2)
                        {
                            state.ChangeState(States.ConsumeDress_2);
                        }
                        else
                        {
                            Debug.Log("Unexpected order!");
                        }
                    })
                .End()

                .State(States.ConsumeDress_2)
                    .Enter(state =>
                    {
                        // Releases the block set in WaitCompleteCharacter_1 so the player can take
                        // the second item from storage.
                        ScreenBlocker.Disable();
                        TutorialBehaviour.Open("Game_ProductionBeginning_09");
                    })
                    .Exit(state =>
                    {
                        TutorialBehaviour.Close();
                    })

                    .Message<EntityConsumeMessage>((state, msg) =>
                    {
                        if (msg.Entity == _dressStorageEntity_2)
                        {
                            if (msg.Success)
                            {
                                state.ChangeState(States.WaitDress_2);
                            }
                        }
                    })
                .End()

                .State(States.WaitDress_2)
                    .Enter(state =>
                    {
                        // Blocks input again while the steamer works on the second item; no hint
                        // opens in this step.
                        ScreenBlocker.Enable();
                    })
                    .Message<EntityWorkCompleteMessage>((state, msg) =>
                    {
                        // Same steamer filter as WaitDress_1, leading to the second mannequin
                        // step.
                        if (msg.Entity == _steamerEntity)
                        {
                            state.ChangeState(States.GiveDressToMannequin_2);
                        }
                    })
                .End()

                .State(States.GiveDressToMannequin_2)
                    .Enter(state =>
                    {
                        // The hint is delayed: the timer advances at half speed, so reaching 3
                        // takes about 6 seconds of real time.
                        _timer = 0;
                        ScreenBlocker.Disable();
                    })
                    .Update(state =>
                    {
                        // At 60 frames per second each frame adds about 0.0083, so the threshold
                        // of 3 is crossed after roughly 360 frames; Time.deltaTime follows Unity's
                        // time scale, so a slowed time scale delays the hint further.
                        _timer += Time.deltaTime * 0.5f;

                        // The flag keeps the hint from reopening every frame once shown.
                        if (_timer >= 3 && !_delayedTutorShown)
                        {
                            TutorialBehaviour.Open("Game_ProductionBeginning_10");
                            _delayedTutorShown = true;
                        }
                    })
                    .Exit(state =>
                    {
                        // Closing on Exit covers both outcomes, whether the delayed hint was shown
                        // or never reached.
                        TutorialBehaviour.Close();
                    })

                    .Message<EntityConsumeMessage>((state, msg) =>
                    {
                        if (msg.Entity == _steamerEntity && msg.Success)
                        {
                            // A successful consume can arrive before the timer reaches 3, in which
                            // case the delayed hint never opens.
                            state.ChangeState(States.GiveDressExtraToMannequin);
                        }
                    })
                    .Message<EntityBrokenMessage>((state, msg) =>
                    {
                        // A steamer breakdown closes this hint, and keeps the delayed one from
                        // opening later, so it does not overlap the broken-machine hint.
                        if (msg.Entity == _steamerEntity)
                        {
                            TutorialBehaviour.Close();
                            _delayedTutorShown = true;
                        }
                    })
                .End()

                .State(States.GiveDressExtraToMannequin)
                    .Enter(state =>
                    {
                        // This hint opens at once on Enter, with no timer.
                        TutorialBehaviour.Open("Game_ProductionBeginning_11");
                    })
                    .Exit(state =>
                    {
                        TutorialBehaviour.Close();
                    })

                    .Message<EntityConsumeMessage>((state, msg) =>
                    {
                        // Only a successful consume of the entity looked up by ProductId_Extra
                        // completes the chain.
                        if (msg.Entity == _dressExtra)
                        {
                            if (msg.Success)
                            {
                                // Finished has no message or event handlers, so the machine stays
                                // there after completion.
                                state.ChangeState(States.Finished);
                            }
                        }
                    })
                .End()
                .State(States.Finished)
                    .Enter(state => 
                    {
                        // Closes any hint still open before recording completion of the whole
                        // tutorial.
                        TutorialBehaviour.Close();
                        // Completion is recorded under the tutorial-wide id, not under any of the
                        // step ids opened along the way.
                        _tutorialService.CompleteTutorial("Game_ProductionBeginning");
                    })
                .End()

                .End()
                .Build();
        }
    }
}
