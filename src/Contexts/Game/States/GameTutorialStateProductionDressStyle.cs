/*
 * Guides the player through making a styled dress for a single order. The root state resolves the
 * dress storage, the first steamer, the first dress dummy and the DressStyle_1 entity, then
 * enables ScreenBlocker and pushes Idle. Idle accepts only an orders message holding exactly one
 * order, Dress_02. The machine then moves forward on successful EntityConsumeMessage events in a
 * fixed order (storage, then steamer, then style entity) and finishes on a successful
 * EntityUseMessage for the dummy. Each prompt state opens its TutorialBehaviour page on Enter and
 * closes it on Exit, and SmartPause is never changed.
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
    public class GameTutorialStateProductionDressStyle : TutorialBaseState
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
        /// Resolved once in Root's Enter; the handlers compare each message's entity to these by
        /// reference.
        /// </summary>
        private Contexts.Game.Components.SceneEntity _dressStorageEntity;
        private Contexts.Game.Components.SceneEntity _steamerEntity;
        private Contexts.Game.Components.SceneEntity _dressDummyEntity;
        private Contexts.Game.Components.SceneEntity _dressStyleEntity;

        #endregion

        #region Methods

        protected override RootState CreateStateMachine(string stateMachineName) {

            return new StateMachineBuilder(stateMachineName)
                  .State("Root")
                        .Enter(state => {

                            var dressStorageIdentity = IdentityManager.GetIdentity(IdentityGroup, DressStorageId);
                            _dressStorageEntity = dressStorageIdentity.GetComponent<Contexts.Game.Components.SceneEntity>();

                            // The third argument selects numbered instances: steamer 1 and dummy 1
                            // are the only ones this tutorial reacts to.
                            var steamerIdentity = IdentityManager.GetIdentity(IdentityGroup, SteamerFactoryId, 1);
                            _steamerEntity = steamerIdentity.GetComponent<Contexts.Game.Components.SceneEntity>();

                            var dressDummyIdentity = IdentityManager.GetIdentity(IdentityGroup, DummyId, 1);
                            _dressDummyEntity = dressDummyIdentity.GetComponent<Contexts.Game.Components.SceneEntity>();

                            var dressStyleIdentity = IdentityManager.GetIdentity(IdentityGroup, "DressStyle_1");
                            _dressStyleEntity = dressStyleIdentity.GetComponent<Contexts.Game.Components.SceneEntity>();

                            // The blocker stays on from here until an accepted order reaches
                            // ShowCharacter_1, which disables it.
                            ScreenBlocker.Enable();

                            state.PushState("Idle");

                        })

                        .State("Idle")
                            .Message<CharacterOrdersShownMessage>((state, msg) => {
                                var orders = msg.Orders;
                                // Needs a list of exactly one entry equal to Dress_02; e.g.
                                // [Dress_02, Shoes_01] fails the count test, is only logged, and
                                // Idle keeps waiting for a later orders message.
                                if(orders.Count == 1 && orders[0] == OrderId_1) {
                                    state.ChangeState("ShowCharacter_1");
                                }
                                else {
                                    Debug.Log("Unexpected order!");
                                }
                            })
                        .End()

                        .State("ShowCharacter_1")
                            .Enter(state => {

                                // The order has been accepted, so the blocker is lifted before the
                                // first prompt opens.
                                ScreenBlocker.Disable();

                                TutorialBehaviour.Open("Game_ProductionDressStyle_01");
                            })
                            .Exit(state => {

                                TutorialBehaviour.Close();
                            })
                            .Message<EntityConsumeMessage>((state, msg) => {
                                // The storage consume must succeed; a failed one keeps the first
                                // prompt open and the state unchanged.
                                if (msg.Entity == _dressStorageEntity && msg.Success) {
                                    state.ChangeState("WaitDress");
                                }
                            })
                        .End()

                        .State("WaitDress")
                            .Message<EntityConsumeMessage>((state, msg) => {
                                // WaitDress opens no prompt; it waits until the first steamer
                                // reports a successful consume, and any other consume is ignored.
                                if (msg.Entity == _steamerEntity && msg.Success) {
                                    state.ChangeState("DressStyle");
                                }
                            })
                        .End()

                        .State("DressStyle")
                            .Enter(state => {

                                // Second prompt; Exit closes it before the next state's Enter
                                // opens the third.
                                TutorialBehaviour.Open("Game_ProductionDressStyle_02");
                            })
                            .Exit(state => {

                                TutorialBehaviour.Close();
                            })
                            .Message<EntityConsumeMessage>((state, msg) => {
                                // Only a successful consume on DressStyle_1 moves on to the
                                // hand-over step.
                                if (msg.Entity == _dressStyleEntity && msg.Success) {
                                    state.ChangeState("GiveDressToCharacter");
                                }
                            })
                        .End()

                        .State("GiveDressToCharacter")
                            .Enter(state => {

                                ScreenBlocker.Disable();

                                // Third prompt, closed by Exit on the move to Finished.
                                TutorialBehaviour.Open("Game_ProductionDressStyle_03");
                            })
                            .Exit(state => {

                                TutorialBehaviour.Close();
                            })
                            .Message<EntityUseMessage>((state, msg) => {
                                // Needs Success as well as the first dummy; a use of any other
                                // entity, or a failed use, leaves this state waiting.
                                if (msg.Entity == _dressDummyEntity && msg.Success) {
                                    state.ChangeState("Finished");
                                }
                            })
                        .End()

                        .State("Finished")
                            .Enter(state => {

                                // Finished has no outgoing transition; completing the tutorial by
                                // name is its only action.
                                _tutorialService.CompleteTutorial("Game_ProductionDressStyle");
                            })
                        .End()

                  .End()
                  .Build();
        }

        #endregion
    }
}
