/*
 * Shows the characters level-target tutorial. The first orders shown by any character open two
 * popups in turn, each advancing when TUTORIAL_CLOSED arrives. The game stays paused from the
 * first popup until completion.
 */
using Contexts.States;
using Kernel.HSM;
using UI.Behaviours;

namespace Contexts.Game.States
{
    public class GameTutorialStateTargetCharacters : TutorialBaseState
    {
	    public class States : BaseStates
	    {
		    public const string ShowLevelTarget = "ShowLevelTarget";
		    public const string ShowOrder = "ShowOrder";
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
							// Any order message starts the steps, whatever the character or the
							// order.
							state.ChangeState(States.ShowLevelTarget);
						})
					.End()

					.State(States.ShowLevelTarget)
						.Enter(state =>
						{
							// This single SmartPause increment spans both popups and is undone
							// only in Finished.
							_gameInstance.SmartPause++;
							TutorialBehaviour.Open("Game_TargetCharacters_01");
						})
						.Event(GameMessages.TUTORIAL_CLOSED, (state) =>
						{
							state.ChangeState(States.ShowOrder);
						})
					.End()

					.State(States.ShowOrder)
						.Enter(state =>
						{
							TutorialBehaviour.Open("Game_TargetCharacters_02");
						})
						.Event(GameMessages.TUTORIAL_CLOSED, (state) =>
						{
							state.ChangeState(States.Finished);
						})
					.End()

					.State(States.Finished)
					.Enter(state =>
					{
						// Pairs with the increment in ShowLevelTarget before the tutorial is
						// marked complete.
						_gameInstance.SmartPause--;
						_tutorialService.CompleteTutorial("Game_TargetCharacters");
					})
					.End()

				.End()
				.Build();
		}
    }
}
