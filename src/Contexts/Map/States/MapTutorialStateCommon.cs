/*
 * Runs the lost-life hint when no other map tutorial applies. Root asks the tutorial service for a
 * Map-scope tutorial. If one is returned, this machine stays in an empty Idle. Otherwise
 * CheckLives opens two hint steps in turn, but only when lives are not full and "Map_LostLife" is
 * not yet completed. Each step advances on TUTORIAL_CLOSED.
 */
using Contexts.States;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Models;
using Services.Data;
using Types;
using UI.Behaviours;
using UnityEngine;

namespace Contexts.Map.States
{
	public class MapTutorialStateCommon : TutorialBaseState
	{
		class States : BaseStates
		{
			public const string CheckLives = "CheckLives";
			public const string LostLife_1 = "LostLife_1";
			public const string LostLife_2 = "LostLife_2";
		}

		#region Inject
		[StaticInject]
		static ICommonDataProvider _commonDataProvider;
		#endregion

		protected override RootState CreateStateMachine(string stateMachineName)
		{
			return new StateMachineBuilder(stateMachineName)
					.State(States.Root)
						.Enter(state =>
						{
							// A non-null result means a map tutorial is running, so this machine
							// yields to it by idling.
							var mapTutorial = _tutorialService.CreateTutorial(TutorialScopes.Map);
							if(mapTutorial != null)
							{
								state.PushState(States.Idle);
							}
							else
							{
								state.PushState(States.CheckLives);
							}
						})
						.State(States.Idle)
						.End()
						.State(States.CheckLives)
							.Enter(state =>
							{
								if(!_commonDataProvider.IsFullLives && !_tutorialService.IsTutorialCompleted("Map_LostLife"))
								{
									state.ChangeState(States.LostLife_1);
								}
								else
								{
									state.ChangeState(States.Idle);
								}
							})
						.End()
						.State(States.LostLife_1)
							.Enter(state =>
							{
								TutorialBehaviour.Open("Map_LostLife_01");
							})
							.Event("TUTORIAL_CLOSED", state =>
							{
								state.ChangeState(States.LostLife_2);
							})
						.End()
						.State(States.LostLife_2)
							.Enter(state =>
							{
								TutorialBehaviour.Open("Map_LostLife_02");
							})
							.Event("TUTORIAL_CLOSED", state =>
							{
								// Completion is recorded only after the second step closes;
								// closing only the first leaves it unrecorded.
								_tutorialService.CompleteTutorial("Map_LostLife");
								state.ChangeState(States.Idle);
							})
						.End()
					.End()
					.Build();
		}
	}
}
