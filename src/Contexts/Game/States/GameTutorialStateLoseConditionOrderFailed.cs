/*
 * Runs a two-step tutorial explaining the order-failed lose condition. It starts when the first
 * character's orders are shown. The game stays paused from the first step's opening until the
 * second step closes. Afterwards the machine marks the tutorial complete in a final state.
 */
using Components;
using Contexts.States;
using Managers;
using Services.Tutorial;
using UI.Behaviours;

namespace Contexts.Game.States
{
    public class GameTutorialStateLoseConditionOrderFailed : TutorialBaseState
    {
        public class States : BaseStates
        {
            public const string ShowProgress = "ShowProgress";
            public const string ShowLoseCondition = "ShowLoseCondition";
        }

        protected override Kernel.HSM.RootState CreateStateMachine(string stateMachineName)
        {
            var sb = new Kernel.HSM.StateMachineBuilder(stateMachineName);

            return
                sb.State("Root")
                .Enter(state =>
                {
                    state.PushState("Idle");
                })

                .State(States.Idle)
                    .Message<CharacterOrdersShownMessage>((state, msg) => 
                    {
                        // Only the character with identity index 0 starts the tutorial; orders
                        // shown for other characters are ignored.
                        if (msg.Character.Identity.Index == 0)
                        {
                            state.ChangeState(States.ShowProgress);
                        }
                    })
                .End()

                .State(States.ShowProgress)
                    .Enter(state => 
                    {
                        // This pause is held through both steps and lowered only when the second
                        // step closes.
                        _gameInstance.SmartPause++;
                        TutorialBehaviour.Open("Game_LoseCondition_OrderFailed_01");
                    })
                    .Event(TutorialBehaviour.TUTORIAL_CLOSED, state => 
                    {
                        // The second step opens as soon as the first one closes, with the pause
                        // still in effect.
                        state.ChangeState(States.ShowLoseCondition);
                    })
                .End()

                .State(States.ShowLoseCondition)
                    .Enter(state =>
                    {
                        TutorialBehaviour.Open("Game_LoseCondition_OrderFailed_02");
                    })
                    .Event(TutorialBehaviour.TUTORIAL_CLOSED, state =>
                    {
                        // This releases the single pause raised in ShowProgress.
                        _gameInstance.SmartPause--;
                        state.ChangeState(States.Finished);
                    })
                .End()

                .State(States.Finished)
                    .Enter(state => 
                    {
                        // Finished handles no messages, so the machine stays here once the
                        // tutorial is recorded as complete.
                        _tutorialService.CompleteTutorial("Game_LoseCondition_OrderFailed");
                    })
                .End()

                .End()
                .Build();
        }
    }
}
