/*
 * Teaches picking a product at the EarringsMaker factory and then handing it over from the first
 * EarringsDummy holder. The root state resolves both entities, enables ScreenBlocker and pushes
 * Idle. The flow then runs from an Earrings_01 order through prompts for tapping the factory,
 * choosing Earrings_1 in the selector, waiting for the holder to receive it and tapping the
 * holder. Choosing a different product sends the machine back to WaitSelect, so the selection
 * steps can repeat any number of times. SmartPause is raised on entering each prompt state and
 * lowered on entering the next wait state or Finished.
 */
using UnityEngine;

using System.Linq;

using Kernel.HSM;

using Managers;

using UI.Behaviours;
using Kernel.Context;
using DG.Tweening;
using Components;
using Contexts.States;

namespace Contexts.Game.States
{
    public class GameTutorialStateProductionSelect : TutorialBaseState
    {
        public class States : BaseStates
        {
            public const string ShowOrder = "ShowOrder";
            public const string UseFactory = "UseFactory";
            public const string WaitSelect = "WaitSelect";
            public const string SelectProduct = "SelectProduct";
            public const string WaitProduct = "WaitProduct";
            public const string GiveProduct = "GiveProduct";
        }

        #region Values

        private const string OrderId = "Earrings_01";
        private const string ProductId = "Earrings_1";

        private const string IdentityGroup = "Entity";

        private const string SelectFactoryId = "EarringsMaker";

        private const string HolderId = "EarringsDummy";

        #endregion

        #region Fields

        private Contexts.Game.Components.FactoryEntity _selectFactory;

        private Contexts.Game.Components.HolderEntity _holder;

        #endregion

        #region Methods

        protected override RootState CreateStateMachine(string stateMachineName) {

            return new StateMachineBuilder(stateMachineName)
                  .State("Root")
                        .Enter(state => {

                            var selectFactoryIdentity = IdentityManager.GetIdentity(IdentityGroup, SelectFactoryId);
                            _selectFactory = selectFactoryIdentity.GetComponent<Contexts.Game.Components.FactoryEntity>();

                            var holderIdentity = IdentityManager.GetIdentity(IdentityGroup, HolderId, 1);
                            _holder = holderIdentity.GetComponent<Contexts.Game.Components.HolderEntity>();

                            ScreenBlocker.Enable();

                            state.PushState("Idle");

                        })

                        .State("Idle")
                            .Message<CharacterOrdersShownMessage>((state, msg) => {
                                // Contains scans the whole order list, so Earrings_01 among other
                                // orders still passes; otherwise the miss is logged and Idle keeps
                                // waiting.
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

                                ScreenBlocker.Disable();

                                _gameInstance.SmartPause++;

                                TutorialBehaviour.Open("Game_ProductionSelect_01");
                            })
                            .Event("TUTORIAL_CLOSED", state => {
                                // ShowOrder has no Exit and does not close its prompt; the move on
                                // waits for the TUTORIAL_CLOSED event.
                                state.ChangeState("UseFactory");
                            })
                        .End()

                        .State("UseFactory")
                            .Enter(state => {

                                TutorialBehaviour.Open("Game_ProductionSelect_02");
                            })
                            .Message<FactoryEntityPointerDownMessage>((state, msg) => {
                                // Only a pointer-down on the EarringsMaker entity counts; prompt
                                // closing and blocker enabling happen here because UseFactory has
                                // no Exit.
                                if (msg.FactoryEntity == _selectFactory) {

                                    TutorialBehaviour.Close();

                                    ScreenBlocker.Enable();

                                    state.ChangeState("WaitSelect");
                                }
                            })
                        .End()

                        .State("WaitSelect")
                            .Enter(state => {

                                // Lowers the count raised in ShowOrder or, after a wrong pick, the
                                // one raised in SelectProduct; either way it goes from 1 to 0.
                                _gameInstance.SmartPause--;
                            })
                            .Message<FactorySelectorShownMessage>((state, msg) => {
                                // Moves on only if the selector lists Earrings_1; a selector
                                // without it leaves the tutorial waiting here.
                                if(msg.Items.Contains(ProductId)) {
                                    state.ChangeState("SelectProduct");
                                }
                            })
                        .End()

                        .State("SelectProduct")
                            .Enter(state => {

                                ScreenBlocker.Disable();

                                // Raised for the selection prompt; lowered by WaitSelect or
                                // WaitProduct, whichever the work handler picks.
                                _gameInstance.SmartPause++;

                                TutorialBehaviour.Open("Game_ProductionSelect_03");
                            })
                            .Message<FactoryEntityWorkMessage>((state, msg) => {
                                // Work on the earrings moves on; another product picked at this
                                // factory is made while the tutorial waits for a new selection.
                                if(msg.FactoryEntity == _selectFactory) {

                                    TutorialBehaviour.Close();

                                    // E.g. with another product chosen, WaitSelect's Enter takes
                                    // the count from 1 to 0, and the next selector listing
                                    // Earrings_1 re-enters SelectProduct and raises it to 1 again.
                                    state.ChangeState(_selectFactory.CurrentProductId == ProductId ? "WaitProduct" : "WaitSelect");
                                }
                            })
                        .End()

                        .State("WaitProduct")
                            .Enter(state => {

                                // Blocks input and lifts the pause while production runs, until
                                // the holder reports the earrings.
                                ScreenBlocker.Enable();

                                _gameInstance.SmartPause--;
                            })
                            .Message<HolderEntityAddedProductMessage>((state, msg) => {

                                var holder = msg.HolderEntity;
                                // The message must come from the resolved holder, and that holder
                                // must already contain Earrings_1; other additions are ignored.
                                if(holder == _holder && holder.ContainsProduct(ProductId)) {

                                    // Switched off while GiveProduct's prompt is shown and back on
                                    // in its pointer-down handler, so the holder ends the tutorial
                                    // with CanDropProducts true.
                                    _holder.CanDropProducts = false;

                                    state.ChangeState("GiveProduct");
                                }
                            })
                        .End()

                        .State("GiveProduct")
                            .Enter(state => {

                                ScreenBlocker.Disable();

                                // Raised for the last prompt and lowered in Finished's Enter.
                                _gameInstance.SmartPause++;

                                TutorialBehaviour.Open("Game_ProductionSelect_04");
                            })
                            .Message<HolderEntityPointerDownMessage>((state, msg) => {
                                // Only a tap on the resolved holder ends the last step; taps on
                                // other holders leave the prompt open.
                                if (msg.HolderEntity == _holder) {

                                    _holder.CanDropProducts = true;

                                    TutorialBehaviour.Close();

                                    state.ChangeState("Finished");
                                }
                            })
                        .End()

                        .State("Finished")
                            .Enter(state => {

                                // Balances the increment in GiveProduct, so on every path the
                                // counter returns to the value it had before ShowOrder.
                                _gameInstance.SmartPause--;

                                _tutorialService.CompleteTutorial("Game_ProductionSelect");
                            })
                        .End()

                  .End()
                  .Build();
        }

        #endregion
    }
}
