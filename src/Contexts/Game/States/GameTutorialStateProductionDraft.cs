/*
 * Walks the player from a character's Bag_01 order, through the BagMaker factory and its draft
 * view, to using a Cloth_1 component. The root state resolves the component, factory and first
 * BagDummy holder from the "Entity" identity group, enables ScreenBlocker and pushes Idle. Each
 * later state opens or closes a TutorialBehaviour prompt and moves on only when a matching message
 * or the TUTORIAL_CLOSED event arrives. ScreenBlocker is on while the tutorial waits for the game
 * to respond and off while the player must act. SmartPause goes up and down in pairs, so along the
 * single path it ends where it began.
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
    public class GameTutorialStateProductionDraft : TutorialBaseState
    {
        public class States : BaseStates
        {
            public const string ShowOrder = "ShowOrder";
            public const string UseDraftFactory = "UseDraftFactory";
            public const string WaitDraftSelect = "WaitDraftSelect";
            public const string UseComponent = "UseComponent";
            public const string WaitProduct = "WaitProduct";
            public const string GiveProduct = "GiveProduct";
        }

        #region Values

        private const string OrderId = "Bag_01";
        private const string ProductId = "Bag_1";

        private const string IdentityGroup = "Entity";

        private const string ComponentId = "Cloth_1";
        
        private const string DraftFactoryId = "BagMaker";
        private const string DraftHolderId = "BagDummy";

        #endregion

        #region Fields

        private Game.Components.ComponentEntity _component;

        private Contexts.Game.Components.FactoryEntity _draftFactory;
        private Contexts.Game.Components.HolderEntity _draftHolder;

        #endregion

        #region Methods

        protected override RootState CreateStateMachine(string stateMachineName) {

            return new StateMachineBuilder(stateMachineName)
                  .State("Root")
                        .Enter(state => {

                            var componentIdentity = IdentityManager.GetIdentity(IdentityGroup, ComponentId);
                            _component = componentIdentity.GetComponent<Contexts.Game.Components.ComponentEntity>();

                            var draftFactoryIdentity = IdentityManager.GetIdentity(IdentityGroup, DraftFactoryId);
                            _draftFactory = draftFactoryIdentity.GetComponent<Contexts.Game.Components.FactoryEntity>();

                            var draftHolderIdentity = IdentityManager.GetIdentity(IdentityGroup, DraftHolderId, 1);
                            _draftHolder = draftHolderIdentity.GetComponent<Contexts.Game.Components.HolderEntity>();

                            ScreenBlocker.Enable();

                            state.PushState("Idle");

                        })

                        .State("Idle")
                            .Message<CharacterOrdersShownMessage>((state, msg) => {
                                // Contains checks the whole order list, so Bag_01 shown alongside
                                // other orders still passes; otherwise the miss is logged and Idle
                                // waits for the next orders message.
                                if (msg.Orders.Contains(OrderId)) {
                                    state.ChangeState("ShowOrder");
                                }
                                else {
                                    Debug.Log("Unexpected order!");
                                }
                            })
                        .End()

                        .State("ShowOrder")
                            .Enter(state => {

                                // The blocker enabled in Root is lifted only now that the order is
                                // on screen and the player must read the first prompt.
                                ScreenBlocker.Disable();

                                _gameInstance.SmartPause++;

                                TutorialBehaviour.Open("Game_ProductionDraft_01");
                            })
                            .Event("TUTORIAL_CLOSED", state => {
                                // This state has no Exit and does not close its prompt itself; the
                                // move on waits for the TUTORIAL_CLOSED event.
                                state.ChangeState("UseDraftFactory");
                            })
                        .End()

                        .State("UseDraftFactory")
                            .Enter(state => {

                                TutorialBehaviour.Open("Game_ProductionDraft_02");
                            })
                            .Message<FactoryEntityPointerDownMessage>((state, msg) => {
                                // Only a pointer-down on the BagMaker entity counts; the prompt is
                                // closed and the blocker re-enabled here in the handler because
                                // UseDraftFactory has no Exit.
                                if (msg.FactoryEntity == _draftFactory) {

                                    TutorialBehaviour.Close();

                                    ScreenBlocker.Enable();

                                    state.ChangeState("WaitDraftSelect");
                                }
                            })
                        .End()

                        .State("WaitDraftSelect")
                            .Enter(state => {

                                // Lowers the count raised in ShowOrder, from 1 back to 0, while
                                // the tutorial waits for the draft view.
                                _gameInstance.SmartPause--;
                            })
                            .Message<FactoryDraftShownMessage>((state, msg) => {
                                // Matched by factory reference; a draft view shown for any other
                                // factory is ignored.
                                if(msg.FactoryEntity == _draftFactory) {
                                    state.ChangeState("UseComponent");
                                }
                            })
                        .End()

                        .State("UseComponent")
                            .Enter(state => {

                                ScreenBlocker.Disable();

                                // Raised again for the third prompt and lowered in Finished's
                                // Enter.
                                _gameInstance.SmartPause++;

                                TutorialBehaviour.Open("Game_ProductionDraft_03");
                            })
                            .Message<UseComponentMessage>((state, msg) => {
                                // Compared by id string, not against the resolved _component
                                // entity, so any use of a component with id Cloth_1 ends this
                                // step.
                                if(msg.ComponentId == ComponentId) {

                                    TutorialBehaviour.Close();

                                    state.ChangeState("Finished");
                                }
                            })
                        .End()

                        .State("Finished")
                            .Enter(state => {

                                // Balances the increment in UseComponent; along the only path the
                                // counter goes 0, 1, 0, 1, 0.
                                _gameInstance.SmartPause--;

                                _tutorialService.CompleteTutorial("Game_ProductionDraft");
                            })
                        .End()

                  .End()
                  .Build();
        }

        #endregion
    }
}
