/*
 * Shows the level-targets hint. Idle auto-chooses the first level to become Available and waits
 * for the level-start window. That window opens step "Map_LevelTargets_01", and closing it records
 * "Map_LevelTargets".
 */
using Contexts.States;
using Kernel.HSM;
using Types;
using UI.Behaviours;

namespace Contexts.Map.States
{
	public class MapTutorialStateLevelTargets : TutorialBaseState
	{
		class States : BaseStates
		{
			public const string ShowTarget = "ShowTarget";
		}

		protected override RootState CreateStateMachine(string stateMachineName)
		{
			return new StateMachineBuilder(stateMachineName)
					.State(States.Root)
						.Enter(state =>
						{
							state.PushState(States.Idle);
						})
						.State(States.Idle)
							.Message<LevelStateChangedMessage>((state, msg) =>
							{
								if(msg.Level.State == LevelStates.Available)
								{
									// Publishes the same message a level click would, so the
									// level-start window opens without player input.
									MessageRouter.Publish(new ChooseLevelMessage{Level = msg.Level});
								}
							})
							.Message<LevelStartOpenedMessage>((state, msg) =>
							{
								state.ChangeState(States.ShowTarget);
							})
						.End()
						.State(States.ShowTarget)
							.Enter(state =>
							{
								TutorialBehaviour.Open("Map_LevelTargets_01");
							})
							.Event("TUTORIAL_CLOSED", state =>
							{
								state.ChangeState(States.Finished);
							})
						.End()
						.State(States.Finished)
							.Enter(state =>
							{
								_tutorialService.CompleteTutorial("Map_LevelTargets");
							})
						.End()
					.End()
					.Build();
		}
	}
}
