/*
 * Runs a short tutorial around the first DressMaker factory, which is resolved from the "Entity"
 * identity group when the root state is entered. Once that factory is reported as a newly shown
 * entity, the tutorial raises SmartPause, opens a prompt and waits until the factory reports work
 * on Dress_2. It then lowers the pause, closes the prompt and completes the tutorial.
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
    public class GameTutorialStateProductionSecondDress : TutorialBaseState
    {
        public class States : BaseStates
        {
            public const string MakeDress = "MakeDress";
        }

        #region Values

        private const string ProductId = "Dress_2";

        private const string IdentityGroup = "Entity";

        private const string SharedFactoryId = "DressMaker";

        #endregion

        #region Fields

        private Contexts.Game.Components.FactoryEntity _sharedFactory;

        #endregion

        #region Methods

        protected override RootState CreateStateMachine(string stateMachineName) {

            return new StateMachineBuilder(stateMachineName)
                  .State("Root")
                        .Enter(state => {

                            var sharedFactoryIdentity = IdentityManager.GetIdentity(IdentityGroup, SharedFactoryId, 1);
                            _sharedFactory = sharedFactoryIdentity.GetComponent<Contexts.Game.Components.FactoryEntity>();

                            state.PushState("Idle");
                        })

                        .State("Idle")
                            .Message<ShownNewEntityMessage>((state, msg) => {
                                // Compares identities rather than entity references, so the
                                // message's entity only needs to carry the same identity as the
                                // resolved factory; other new entities leave Idle waiting.
                                if (msg.Entity.Identity == _sharedFactory.Identity) {
                                    state.ChangeState("MakeDress");
                                }
                            })
                        .End()

                        .State("MakeDress")
                            .Enter(state => {

                                // Raised on Enter and lowered in the work handler below, the only
                                // way out of MakeDress.
                                _gameInstance.SmartPause++;

                                TutorialBehaviour.Open("Game_ProductionSecondDress_01");
                            })
                            .Message<FactoryEntityWorkMessage>((state, msg) => {
                                // Both conditions must hold; work on any other product at this
                                // factory keeps the pause raised and the prompt open.
                                if(msg.FactoryEntity == _sharedFactory && msg.FactoryEntity.CurrentProductId == ProductId) {

                                    // Undone inside the handler because MakeDress has no Exit;
                                    // without it the counter would stay raised after completion.
                                    _gameInstance.SmartPause--;

                                    TutorialBehaviour.Close();

                                    state.ChangeState("Finished");
                                }
                            })
                        .End()

                        .State("Finished")
                            .Enter(state => {

                                _tutorialService.CompleteTutorial("Game_ProductionSecondDress");
                            })
                        .End()

                  .End()
                  .Build();
        }

        #endregion
    }
}
