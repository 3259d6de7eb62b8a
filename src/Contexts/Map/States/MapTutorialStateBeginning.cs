/*
 * Guides the first map visit: it waits until some level becomes Available, then opens step
 * "Map_Beginning_1". When a level is chosen, it closes the step and records "Map_Beginning" as
 * completed.
 */
using Contexts.States;
using Kernel.HSM;
using Types;
using UI.Behaviours;

namespace Contexts.Map.States
{
	public class MapTutorialStateBeginning : TutorialBaseState
	{
		class States : BaseStates
		{
			public const string PlayLevel = "PlayLevel";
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
								// Any level reaching Available triggers the step, not one
								// particular level.
								if(msg.Level.State == LevelStates.Available)
								{
									state.ChangeState(States.PlayLevel);
								}
							})
						.End()
						.State(States.PlayLevel)
							.Enter(state =>
							{
								TutorialBehaviour.Open("Map_Beginning_1");
							})
							.Message<ChooseLevelMessage>((state, msg) =>
							{
								TutorialBehaviour.Close();
								
								state.ChangeState(States.Finished);
							})
						.End()
						.State(States.Finished)
							.Enter(state =>
							{
								_tutorialService.CompleteTutorial("Map_Beginning");
							})
						.End()
					.End()
					.Build();
		}
	}
}
