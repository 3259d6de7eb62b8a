/*
 * Runs the makeup production tutorial as a message-driven state machine. After a single makeup
 * order appears, it shows two popups and waits for the player to start interacting with the makeup
 * entity and make some progress. It then shows a final popup until the interaction ends.
 * SmartPause is raised for the first two popups, released while the player works and raised again
 * for the last popup.
 */
using Contexts.Game.Components;
using Contexts.States;
using Kernel.HSM;
using Managers;
using Types;
using UI.Behaviours;

namespace Contexts.Game.States
{
	public class GameTutorialStateProductionMakeup : TutorialBaseState
	{
		public class States : BaseStates
		{
			public const string ShowOrder = "ShowOrder";
			public const string ShowMakeup = "ShowMakeup";
			public const string WaitMakeup = "WaitMakeup";
			public const string GiveMakeup = "GiveMakeup";
		}

		private const string OrderId_1 = "Makeup_01";
		private const string IdentityGroup = "Entity";
		private const string MakeupId = "Makeup_1";

		private SceneEntity       _makeupEntity;

		protected override RootState CreateStateMachine(string stateMachineName)
		{
			return new StateMachineBuilder(stateMachineName)
				.State("Root")
					.Enter(state =>
					{
						var makeupIdentifier = IdentityManager.GetIdentity(IdentityGroup, MakeupId);
						_makeupEntity = makeupIdentifier.GetComponent<SceneEntity>();

						state.PushState(States.Idle);
					})

					.State(States.Idle)
						.Message<CharacterOrdersShownMessage>((state, msg) =>
						{
							var orders = msg.Orders;
							// Any character showing exactly this one order starts the steps; other
							// order lists are logged and ignored.
							if (orders.Count == 1 && orders[0] == OrderId_1) state.ChangeState(States.ShowOrder);
							else UnityEngine.Debug.Log("Unexpected order!");
						})
					.End()

					.State(States.ShowOrder)
						.Enter(state =>
						{
							// This pause is carried through ShowMakeup and released in
							// WaitMakeup's Enter, so the two states share one increment.
							_gameInstance.SmartPause++;
							TutorialBehaviour.Open("Game_ProductionMakeup_01");
						})
						.Event(GameMessages.TUTORIAL_CLOSED, (state) =>
						{
							state.ChangeState(States.ShowMakeup);
						})
					.End()

					.State(States.ShowMakeup)
						.Enter(state =>
						{
							TutorialBehaviour.Open("Game_ProductionMakeup_02");
						})
						.Exit(state =>
						{
							TutorialBehaviour.Close();
						})
						.Message<EntityBeginInteractMessage>((state, msg) =>
						{
							if (msg.Entity == _makeupEntity) state.ChangeState(States.WaitMakeup);
						})
					.End()

					.State(States.WaitMakeup)
						.Enter(state =>
						{
							_gameInstance.SmartPause--;
						})
						.Message<EntityDangerProgressChangedMessage>((state, msg) =>
						{
							// Progress above 0.05 on the makeup entity moves on: for example, 0.03
							// keeps waiting and 0.06 opens the last popup.
							if (msg.Entity == _makeupEntity && msg.Progress > 0.05f) state.ChangeState(States.GiveMakeup);
						})
					.End()

					.State(States.GiveMakeup)
						.Enter(state =>
						{
							_gameInstance.SmartPause++;
							TutorialBehaviour.Open("Game_ProductionMakeup_03");
						})
						.Exit(state =>
						{
							_gameInstance.SmartPause--;
							TutorialBehaviour.Close();
						})
						.Message<EntityEndInteractMessage>((state, msg) =>
						{
							if (msg.Entity == _makeupEntity) state.ChangeState(States.Finished);
						})
					.End()

					.State(States.Finished)
					.Enter(state =>
					{
						_tutorialService.CompleteTutorial("Game_ProductionMakeup");
					})
					.End()

				.End()
				.Build();
		}
	}
}
