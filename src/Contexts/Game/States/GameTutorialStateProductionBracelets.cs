/*
 * Runs the bracelet production tutorial as a message-driven hierarchical state machine. It waits
 * for the character with index 0 to show the single bracelet order, then guides the player to take
 * the accessory, use it on the bracelet dummy and start the bracelet box. The screen blocker is
 * lifted while the player must act and put back while the character finishes. SmartPause is raised
 * for the popup steps and lowered while the character completes. Scene entities are resolved once
 * in the root Enter and compared by reference in the later handlers.
 */
using Contexts.Game.Components;
using Contexts.States;
using Kernel.HSM;
using Managers;
using Types;
using UI.Behaviours;

namespace Contexts.Game.States
{
	public class GameTutorialStateProductionBracelets : TutorialBaseState
	{
		public class States : BaseStates
		{
			public const string ShowCharacter_1 = "ShowCharacter_1";
			public const string ShowCharacter_2 = "ShowCharacter_2";
			public const string ShowOrder_1 = "ShowOrder_1";
			public const string ShowOrder_2 = "ShowOrder_2";
			public const string ConsumeDress_1 = "ConsumeDress_1";
			public const string ConsumeDress_2 = "ConsumeDress_2";
			public const string WaitDress_1 = "WaitDress_1";
			public const string WaitDress_2 = "WaitDress_2";
			public const string GiveBraceletAccessory_1 = "GiveBraceletAccessory_1";
			public const string GiveDressToMannequin_2 = "GiveDressToMannequin_2";
			public const string GiveAcessoryToBracelet_1 = "GiveAcessoryToBracelet_1";
			public const string GiveDressToCharacter_2 = "GiveDressToCharacter_2";
			public const string GiveDressExtraToMannequin = "GiveDressExtraToMannequin";
			public const string RefillBracelet_1 = "RefillBracelet_1";
			public const string WaitCompleteCharacter_1 = "WaitCompleteCharacter_1";
			public const string WaitCompleteCharacter_2 = "WaitCompleteCharacter_2";
			public const string ShowTarget = "ShowTarget";
			public const string ShowCondition = "ShowCondition";
			public const string Сongratulation = "Сongratulation";
			public const string WaitCharacter_2 = "WaitCharacter_2";
			public const string WaitCharacter_3 = "WaitCharacter_3";
			public const string MakeTwoItems = "MakeTwoItems";
		}

		private const string OrderId_1 = "Bracelet_001";
		private const string IdentityGroup = "Entity";
		private const string BraceletAccessoryId = "BraceletAccessory_1";
		private const string BraceletDummyId = "BraceletDummy";
		private const string BraceletBoxId = "BraceletBox_1";

		/// <summary>
		/// Set in the root Enter; the step handlers compare incoming message entities against these
		/// references, so they must be resolved before any step runs.
		/// </summary>
		private SceneEntity _braceletAccessoryEntity;
		private SceneEntity _braceletDummyEntity;
		private SceneEntity _braceletBoxEntity;

		protected override RootState CreateStateMachine(string stateMachineName)
		{
			return new StateMachineBuilder(stateMachineName)
				.State("Root")
					.Enter(state =>
					{
						var braceletAccessoryIdentifier = IdentityManager.GetIdentity(IdentityGroup, BraceletAccessoryId);
						_braceletAccessoryEntity = braceletAccessoryIdentifier.GetComponent<SceneEntity>();

						var braceletDummyIdentifier = IdentityManager.GetIdentity(IdentityGroup, BraceletDummyId, 1);
						_braceletDummyEntity = braceletDummyIdentifier.GetComponent<SceneEntity>();

						var braceletBoxIdentifier = IdentityManager.GetIdentity(IdentityGroup, BraceletBoxId);
						_braceletBoxEntity = braceletBoxIdentifier.GetComponent<SceneEntity>();

						// The screen stays blocked until the bracelet order appears, so no input
						// reaches the scene before the first popup.
						ScreenBlocker.Enable();
						state.PushState(States.Idle);
					})

					.State(States.Idle)
						.Message<CharacterOrdersShownMessage>((state, msg) =>
						{
							var orders = msg.Orders;
							// Only a one-item order list holding exactly the bracelet order, shown
							// by the character with index 0, starts the steps; anything else is
							// logged and the machine stays in Idle.
							if (orders.Count == 1 && orders[0] == OrderId_1 && msg.Character.Identity.Index == 0) state.ChangeState(States.GiveBraceletAccessory_1);
							else UnityEngine.Debug.Log("Unexpected order!");
						})
					.End()

					.State(States.GiveBraceletAccessory_1)
						.Enter(state =>
						{
							// Not undone on exit: this pause is held through the next step and
							// released only when WaitCompleteCharacter_1 is entered.
							_gameInstance.SmartPause++;
							ScreenBlocker.Disable();
							TutorialBehaviour.Open("Game_ProductionBracelets_01");
						})
						.Exit(state =>
						{
							TutorialBehaviour.Close();
						})
						.Message<EntityConsumeMessage>((state, msg) =>
						{
							// Only a successful consume of the accessory entity advances; a failed
							// attempt keeps this popup open.
							if (msg.Entity == _braceletAccessoryEntity && msg.Success) state.ChangeState(States.GiveAcessoryToBracelet_1);
						})
					.End()

					.State(States.GiveAcessoryToBracelet_1)
						.Enter(state =>
						{
							TutorialBehaviour.Open("Game_ProductionBracelets_02");
						})
						.Exit(state =>
						{
							TutorialBehaviour.Close();
						})
						.Message<EntityUseMessage>((state, msg) =>
						{
							// A successful use on the bracelet dummy advances to the waiting step.
							if (msg.Entity == _braceletDummyEntity && msg.Success) state.ChangeState(States.WaitCompleteCharacter_1);
						})
					.End()

					.State(States.WaitCompleteCharacter_1)
						.Enter(state =>
						{
							// Releases the pause taken in GiveBraceletAccessory_1 and blocks input
							// again while the game runs.
							_gameInstance.SmartPause--;
							ScreenBlocker.Enable();
						})
						.Message<CharacterStateChangedMessage>((state, msg) =>
						{
							// The first change to MoveToGoal from any character moves on to the
							// refill step.
							if (msg.State == CharacterState.MoveToGoal) state.ChangeState(States.RefillBracelet_1);
						})
					.End()

					.State(States.RefillBracelet_1)
						.Enter(state =>
						{
							// This increment is paired with the decrement in Exit, so it is
							// released however the state is left.
							_gameInstance.SmartPause++;
							ScreenBlocker.Disable();
							TutorialBehaviour.Open("Game_ProductionBracelets_03");
						})
						.Exit(state =>
						{
							_gameInstance.SmartPause--;
							TutorialBehaviour.Close();
						})
						.Message<EntityWorkStartMessage>((state, msg) =>
						{
							// Any work start on the bracelet box ends the tutorial; the message
							// carries no success check here.
							if (msg.Entity == _braceletBoxEntity) state.ChangeState(States.Finished);
						})
					.End()

					.State(States.Finished)
					.Enter(state =>
					{
						_tutorialService.CompleteTutorial("Game_ProductionBracelets");
					})
					.End()

				.End()
				.Build();
		}
	}
}
