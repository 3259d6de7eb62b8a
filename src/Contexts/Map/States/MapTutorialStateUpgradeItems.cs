/*
 * Opens the upgrade-items hint as soon as the machine starts and closes it once the shop loads.
 * Root pushes Idle, and Idle's entry moves straight on to ShowShopUpgrades. LoadShopMessage then
 * closes the hint and moves to Finished.
 */
using Contexts.States;
using Kernel.HSM;
using Types;
using UI.Behaviours;

namespace Contexts.Map.States
{
	public class MapTutorialStateUpgradeItems : TutorialBaseState
	{
		public class States : BaseStates
		{
			public const string ShowShopUpgrades = "ShowShopUpgrades";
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
							.Enter(state =>
							{
								// Idle's entry moves straight on, so Idle is never a resting state
								// here.
								state.ChangeState(States.ShowShopUpgrades);
							})
						.End()
						.State(States.ShowShopUpgrades)
							.Enter(state =>
							{
								TutorialBehaviour.Open("Map_UpgradeItems_01");
							})
							.Message<LoadShopMessage>((state, msg) =>
							{
								TutorialBehaviour.Close();
								state.ChangeState(States.Finished);
							})
						.End()
						.State(States.Finished)
						.End()
					.End()
					.Build();
		}
	}
}
