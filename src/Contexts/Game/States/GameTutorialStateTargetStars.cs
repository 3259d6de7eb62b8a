/*
 * Shows the stars level-target tutorial. Once the character with index 0 shows its orders, two
 * popups open in turn, each advancing on TUTORIAL_CLOSED. The game stays paused from the first
 * popup until completion.
 */
using Contexts.States;
using Kernel.HSM;
using UI.Behaviours;

namespace Contexts.Game.States
{
    public class GameTutorialStateTargetStars : TutorialBaseState
    {
	    public class States : BaseStates
	    {
		    public const string ShowLevelTarget = "ShowLevelTarget";
			public const string ShowStar = "ShowStar";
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
							// Orders shown by characters with any other index leave the machine in
							// Idle.
							if (msg.Character.Identity.Index == 0)
							{
								state.ChangeState(States.ShowLevelTarget);
							}
						})
					.End()

					.State(States.ShowLevelTarget)
						.Enter(state =>
						{
							// One increment covers both popups; it is undone in Finished.
							_gameInstance.SmartPause++;
							TutorialBehaviour.Open("Game_TargetStars_01");
						})
						.Event(GameMessages.TUTORIAL_CLOSED, (state) =>
						{
							state.ChangeState(States.ShowStar);
						})
					.End()

					.State(States.ShowStar)
						.Enter(state =>
						{
							TutorialBehaviour.Open("Game_TargetStars_02");
						})
						.Event(GameMessages.TUTORIAL_CLOSED, (state) =>
						{
							state.ChangeState(States.Finished);
						})
					.End()

					.State(States.Finished)
					.Enter(state =>
					{
						// Balances the ShowLevelTarget increment before the tutorial is marked
						// complete.
						_gameInstance.SmartPause--;
						_tutorialService.CompleteTutorial("Game_TargetStars");
					})
					.End()

				.End()
				.Build();
		}
    }
}
