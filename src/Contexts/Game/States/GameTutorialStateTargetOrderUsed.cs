/*
 * Shows the order-used level-target tutorial. The first orders shown by any character open two
 * popups one after the other, each advancing on TUTORIAL_CLOSED. The game stays paused from the
 * first popup until completion.
 */
using Contexts.States;
using Kernel.HSM;
using UI.Behaviours;

namespace Contexts.Game.States
{
    public class GameTutorialStateTargetOrderUsed : TutorialBaseState
    {
	    public class States : BaseStates
	    {
		    public const string ShowLevelTarget = "ShowLevelTarget";
		    public const string ShowEntity = "ShowEntity";
	    }

		protected override RootState CreateStateMachine(string stateMachineName)
		{
			return new StateMachineBuilder(stateMachineName)
				.State("Root")
					.Enter(state =>
					{
						state.PushState(States.Idle);
					})
					.State(States.Idle)
						.Message<CharacterOrdersShownMessage>((state, msg) =>
						{
							// Any order message starts the steps, regardless of the character or
							// the order id.
							state.ChangeState(States.ShowLevelTarget);
						})
					.End()

					.State(States.ShowLevelTarget)
						.Enter(state =>
						{
							// Held through ShowEntity and released in Finished, so both popups
							// share one pause.
							_gameInstance.SmartPause++;
							TutorialBehaviour.Open("Game_TargetOrderUsed_01");
						})
						.Event(GameMessages.TUTORIAL_CLOSED, (state) =>
						{
							state.ChangeState(States.ShowEntity);
						})
					.End()

					.State(States.ShowEntity)
						.Enter(state =>
						{
							TutorialBehaviour.Open("Game_TargetOrderUsed_02");
						})
						.Event(GameMessages.TUTORIAL_CLOSED, (state) =>
						{
							state.ChangeState(States.Finished);
						})
					.End()

					.State(States.Finished)
					.Enter(state =>
					{
						// Undoes the ShowLevelTarget pause before completion is recorded.
						_gameInstance.SmartPause--;
						_tutorialService.CompleteTutorial("Game_TargetOrderUsed");
					})
					.End()

				.End()
				.Build();
		}
    }
}
