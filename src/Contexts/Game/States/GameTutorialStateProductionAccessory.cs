/*
 * Drives a short tutorial as a hierarchical state machine whose root state looks up six scene
 * entities in the "Entity" identity group and pushes Idle, which at once moves to WaitDress. From
 * there the machine moves forward on two successful EntityConsumeMessage events, first for the
 * DressStyle_1 entity and then for the DressAccessory_1_2 entity. It then waits for an
 * EntityUseMessage on either dress dummy, after which Finished marks the tutorial complete.
 * SmartPause is raised when DressStyle is entered and lowered only when GiveDressToCharacter is
 * left, so it stays raised across both prompts. Messages that match no condition leave the current
 * state unchanged.
 */
using UnityEngine;


using Kernel.HSM;

using Managers;

using UI.Behaviours;
using Kernel.Context;
using DG.Tweening;
using Components;
using Contexts.States;

namespace Contexts.Game.States
{
    /// <summary>
    /// Tutorial whose whole flow lives in the state tree returned by CreateStateMachine; the fields
    /// below are filled by the root state's Enter and read by the message handlers.
    /// </summary>
    public class GameTutorialStateProductionAccessory : TutorialBaseState
    {
        public class States : BaseStates
        {
            public const string ShowCharacter_1 = "ShowCharacter_1";
            public const string ShowCharacter_2 = "ShowCharacter_2";
            public const string DressStyle = "DressStyle";
            public const string ConsumeDress = "ConsumeDress";
            public const string WaitDress = "WaitDress";
            public const string GiveDressToMannequin = "GiveDressToMannequin";
            public const string GiveDressToCharacter = "GiveDressToCharacter";
            public const string WaitCompleteCharacter_1 = "WaitCompleteCharacter_1";
            public const string ShowTarget = "ShowTarget";
            public const string ShowCondition = "ShowCondition";
            public const string Сongratulation = "Сongratulation";
            public const string WaitCharacter_2 = "WaitCharacter_2";
            public const string GiveShoes = "GiveShoes";
        }

        #region Values

        private const string OrderId_1 = "Dress_02";
        private const string ProductId_1 = "Dress_1";

        private const string OrderId_2 = "Shoes_01";
        private const string ProductId_2 = "Shoes_1";

        private const string IdentityGroup = "Entity";

        private const string DressStorageId = "DressStorage";
        private const string SteamerFactoryId = "Steamer";
        private const string DummyId = "DressDummy";

        #endregion

        #region Fields

        /// <summary>
        /// Resolved once when Root is entered; handlers compare message entities against these by
        /// reference, so they must be set before any child state handles a message.
        /// </summary>
        private Contexts.Game.Components.SceneEntity _dressStorageEntity;
        private Contexts.Game.Components.SceneEntity _steamerEntity;
        private Contexts.Game.Components.SceneEntity _dressDummy1Entity;
        private Contexts.Game.Components.SceneEntity _dressDummy2Entity;
        private Contexts.Game.Components.SceneEntity _dressStyleEntity;
        private Contexts.Game.Components.SceneEntity _dressAccessoryEntity;

        #endregion

        #region Methods

        /// <summary>
        /// Idle, WaitDress, DressStyle, GiveDressToCharacter and Finished are nested under Root and
        /// reached by string name, so each ChangeState argument must match a State name exactly.
        /// </summary>
        protected override RootState CreateStateMachine(string stateMachineName) {

            return new StateMachineBuilder(stateMachineName)
                  .State("Root")
                        .Enter(state => {

                            var dressStorageIdentity = IdentityManager.GetIdentity(IdentityGroup, DressStorageId);
                            _dressStorageEntity = dressStorageIdentity.GetComponent<Contexts.Game.Components.SceneEntity>();

                            var steamerIdentity = IdentityManager.GetIdentity(IdentityGroup, SteamerFactoryId, 1);
                            _steamerEntity = steamerIdentity.GetComponent<Contexts.Game.Components.SceneEntity>();

                            // DummyId is looked up twice, with 1 and 2 as the third argument,
                            // giving two separate dummies; a use message on either one ends the
                            // tutorial in GiveDressToCharacter.
                            var dressDummy1Identity = IdentityManager.GetIdentity(IdentityGroup, DummyId, 1);
                            _dressDummy1Entity = dressDummy1Identity.GetComponent<Contexts.Game.Components.SceneEntity>();

                            var dressDummy2Identity = IdentityManager.GetIdentity(IdentityGroup, DummyId, 2);
                            _dressDummy2Entity = dressDummy2Identity.GetComponent<Contexts.Game.Components.SceneEntity>();

                            // These two identities are named by literals rather than the constants
                            // above; they are the entities the consume checks in WaitDress and
                            // DressStyle wait for.
                            var dressStyleIdentity = IdentityManager.GetIdentity(IdentityGroup, "DressStyle_1");
                            _dressStyleEntity = dressStyleIdentity.GetComponent<Contexts.Game.Components.SceneEntity>();

                            var dressAccessoryIdentity = IdentityManager.GetIdentity(IdentityGroup, "DressAccessory_1_2");
                            _dressAccessoryEntity = dressAccessoryIdentity.GetComponent<Contexts.Game.Components.SceneEntity>();

                            // All lookups run before Idle is pushed, so no child handler sees an
                            // unset field.
                            state.PushState("Idle");

                        })

                        .State("Idle")
                            .Enter(state => {
                                // Idle has no condition of its own and forwards straight to
                                // WaitDress on entry.
                                state.ChangeState("WaitDress");
                            })
                        .End()

                        .State("WaitDress")
                            .Message<EntityConsumeMessage>((state, msg) => {
                                // Both the reference match and Success are needed; a failed
                                // consume on the style entity, or any consume on another entity,
                                // is ignored and the tutorial keeps waiting.
                                if (msg.Entity == _dressStyleEntity && msg.Success) {
                                    state.ChangeState("DressStyle");
                                }
                            })
                        .End()

                        .State("DressStyle")
                            .Enter(state => {

                                // Raised here but lowered in GiveDressToCharacter's Exit rather
                                // than this state's Exit, so the pause spans both prompts; e.g. a
                                // count of 0 becomes 1 here and returns to 0 only on the move to
                                // Finished.
                                _gameInstance.SmartPause++;

                                TutorialBehaviour.Open("Game_ProductionDressAccessory_01");
                            })
                            .Exit(state => {

                                // Closing on Exit clears the first prompt before
                                // GiveDressToCharacter's Enter opens the second.
                                TutorialBehaviour.Close();
                            })
                            .Message<EntityConsumeMessage>((state, msg) => {
                                // Only a successful consume on the accessory entity moves on; the
                                // pause raised on Enter stays in effect across the transition.
                                if (msg.Entity == _dressAccessoryEntity && msg.Success) {
                                    state.ChangeState("GiveDressToCharacter");
                                }
                            })
                        .End()

                        .State("GiveDressToCharacter")
                            .Enter(state => {

                                TutorialBehaviour.Open("Game_ProductionDressAccessory_02");
                            })
                            .Exit(state => {

                                // Balances the increment made on entering DressStyle; this Exit
                                // runs on the move to Finished, the only transition out of this
                                // state.
                                _gameInstance.SmartPause--;

                                TutorialBehaviour.Close();
                            })
                            .Message<EntityUseMessage>((state, msg) => {
                                // Unlike the consume checks, this one does not test msg.Success,
                                // so any use message on either dummy finishes the tutorial.
                                if (msg.Entity == _dressDummy1Entity || msg.Entity == _dressDummy2Entity) {
                                    state.ChangeState("Finished");
                                }
                            })
                        .End()

                        .State("Finished")
                            .Enter(state => {

                                // Finished has no outgoing transition; completing the tutorial by
                                // name is its only action.
                                _tutorialService.CompleteTutorial("Game_ProductionDressAccessory");
                            })
                        .End()

                  .End()
                  .Build();
        }

        #endregion
    }
}
