/*
 * Walks the player through passes in two steps. Once a level becomes Available, the first hint
 * opens. Closing it centers the map scroll on the shop's pass-count text and opens the second
 * hint. Closing that hint records "Map_ShopPasses".
 */
using System;
using Components;
using Contexts.States;
using Kernel.Extensions;
using Kernel.HSM;
using Kernel.Message;
using Managers;
using Types;
using UI.Behaviours;

namespace Contexts.Map.States
{
	public class MapTutorialStateShopPasses : TutorialBaseState
	{
		class States : BaseStates
		{
			public const string PassesPanel = "PassesPanel";
			public const string MapShop = "MapShop";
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
									state.ChangeState(States.PassesPanel);
								}
							})
						.End()
						.State(States.PassesPanel)
							.Enter(state =>
							{
								TutorialBehaviour.Open("Map_ShopPasses_01");
							})
							.Event("TUTORIAL_CLOSED", state =>
							{
								state.ChangeState(States.MapShop);
							})
						.End()
						.State(States.MapShop)
							.Enter(state =>
							{
								// Both lookups must find something, since the next lines use their
								// results directly.
								var mapScroll = UnityEngine.Object.FindObjectOfType<Contexts.Map.Components.ScrollMap>();
								global::Components.Identity passText = IdentityManager.GetIdentity("UI_MapShopInfo_2", "PassCountText");
								// Centering first brings the pass-count text into view before the
								// second hint opens over it.
								mapScroll.Center(passText.transform.position);
								TutorialBehaviour.Open("Map_ShopPasses_02");
							})
							.Event("TUTORIAL_CLOSED", state =>
							{
								state.ChangeState(States.Finished);
							})
						.End()
						.State(States.Finished)
							.Enter(state =>
							{
								_tutorialService.CompleteTutorial("Map_ShopPasses");
							})
						.End()
					.End()
					.Build();
		}
	}
}
