/*
 * Runs the shoes production tutorial as a state machine. The screen stays blocked until a
 * character shows exactly the single shoes order. Then a popup opens and the screen is unblocked,
 * and the tutorial completes when work starts on the shoes box. SmartPause is not changed at any
 * step.
 */
using Contexts.Game.Components;
using Contexts.States;
using Kernel.HSM;
using Managers;
using UI.Behaviours;

namespace Contexts.Game.States
{
    public class GameTutorialStateProductionShoes : TutorialBaseState
    {
	    public class States : BaseStates
	    {
		    public const string ShowOrder_1 = "ShowOrder_1";
		    public const string ConsumeDress_1 = "ConsumeDress_1";
		    public const string WaitDress_1 = "WaitDress_1";
		    public const string GiveDressToCharacter_1 = "GiveDressToCharacter_1";
		    public const string GiveDressExtraToMannequin = "GiveDressExtraToMannequin";
	    }

	    private const string OrderId_1 = "Shoes_01";
	    private const string ProductId_1 = "Shoes_1";
	    private const string IdentityGroup = "Entity";
	    private const string StorageId_1 = "ShoesBox_1";
	    private const string DummyId = "ShoesDummy";

	    private SceneEntity _storageEntity_1;
	    private SceneEntity _dressDummyEntity;

	    private float _timer;

		protected override RootState CreateStateMachine(string stateMachineName)
		{
			return new StateMachineBuilder(stateMachineName)
				.State("Root")
					.Enter((state =>
					{
						// Both entities are resolved once on entering the root; the box entity is
						// later compared by reference against work-start messages.
						var storageIdentifier_1 = IdentityManager.GetIdentity(IdentityGroup, StorageId_1);
						var dummyIdentifier = IdentityManager.GetIdentity(IdentityGroup, DummyId, 1);

						_storageEntity_1 = storageIdentifier_1.GetComponent<SceneEntity>();
						_dressDummyEntity = dummyIdentifier.GetComponent<SceneEntity>();

						ScreenBlocker.Enable();
						state.PushState(States.Idle);
					}))

					.State(States.Idle)
						.Message<CharacterOrdersShownMessage>((state, msg) =>
						{
							var orders = msg.Orders;
							if (orders.Count == 1 && orders[0] == OrderId_1) state.ChangeState(States.ShowOrder_1);
							else UnityEngine.Debug.Log("Unexpected order!");
						})
					.End()

					.State(States.ShowOrder_1)
						.Enter((state =>
						{
							ScreenBlocker.Disable();
							TutorialBehaviour.Open("Game_ProductionShoes_01");
						}))
						.Message<EntityWorkStartMessage>((state, msg) =>
						{
							if (msg.Entity == _storageEntity_1)
							{
								// This state has no Exit handler, so the popup is closed here
								// before switching to Finished.
								TutorialBehaviour.Close();
								state.ChangeState(States.Finished);
							}
						})
					.End()

					.State(States.Finished)
					.Enter((state) =>
					{
						// Records completion under the tutorial id; the screen blocker stays
						// disabled from ShowOrder_1.
						_tutorialService.CompleteTutorial("Game_ProductionShoes");
					})
					.End()

				.End()
				.Build();
		}
    }
}
