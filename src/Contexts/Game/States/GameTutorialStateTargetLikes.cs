/*
 * Shows the likes level-target tutorial in two phases. After a delay it opens the target popup
 * with the game paused, then lets the game run until the character with index 0 shows its orders.
 * It pauses again for the order popup, and each popup advances when TUTORIAL_CLOSED arrives.
 */
using Contexts.States;
using Kernel.HSM;
using UI.Behaviours;

namespace Contexts.Game.States
{
    public class GameTutorialStateTargetLikes : TutorialBaseState
    {
	    public class States : BaseStates
	    {
		    public const string ShowLevelTarget = "ShowLevelTarget";
		    public const string WaitCharacter = "WaitCharacter";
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
						.Enter(state =>
						{
							// Starts on a 1f DoDelayed timer rather than a message, so the first
							// popup does not wait for any character to appear.
							DoDelayed(1f, () =>
							{
								state.ChangeState(States.ShowLevelTarget);
							});
						})
					.End()

					.State(States.ShowLevelTarget)
						.Enter(state =>
						{
							_gameInstance.SmartPause++;
							TutorialBehaviour.Open("Game_TargetLikes_01");
						})
						.Event(GameMessages.TUTORIAL_CLOSED, (state) =>
						{
							state.ChangeState(States.WaitCharacter);
						})
					.End()

					.State(States.WaitCharacter)
						.Enter(state =>
						{
							// Releases the first pause so characters can arrive; orders shown by
							// characters with other indexes are ignored.
							_gameInstance.SmartPause--;
						})
						.Message<CharacterOrdersShownMessage>((state, msg) =>
						{
							if (msg.Character.Identity.Index == 0)
							{
								state.ChangeState(States.ShowOrder);
							}
						})
					.End()

					.State(States.ShowOrder)
						.Enter(state =>
						{
							// A second, separate pause that is balanced in Finished.
							_gameInstance.SmartPause++;
							TutorialBehaviour.Open("Game_TargetLikes_02");
						})
						.Event(GameMessages.TUTORIAL_CLOSED, (state) =>
						{
							state.ChangeState(States.Finished);
						})
					.End()

					.State(States.Finished)
					.Enter(state =>
					{
						// Balances the increment from ShowOrder.
						_gameInstance.SmartPause--;
						_tutorialService.CompleteTutorial("Game_TargetLikes");
					})
					.End()

				.End()
				.Build();
		}
    }
}
