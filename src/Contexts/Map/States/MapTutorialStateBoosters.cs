/*
 * Teaches boosters before a level. The Root state checks that the booster is offered for the
 * configured level, and only then starts Idle. Idle auto-chooses the first level to become
 * Available and waits for the boosters panel. Two tutorial steps follow: using a booster, then
 * playing the level. Finished records "Map_Boosters".
 */
using Contexts.States;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.Data;
using Types;
using UI.Behaviours;
using UnityEngine;

namespace Contexts.Map.States
{
	public class MapTutorialStateBoosters : TutorialBaseState
	{
		class States : BaseStates
		{
			public const string UseBooster = "UseBooster";
			public const string PlayLevel = "PlayLevel";
		}

		#region Inject
		[StaticInject]
		static IBoostersDataProvider _boostersDataProvider;
		#endregion

		const int SegmentIndex = 0;
		/// <summary>
		/// Evaluates to 7; it is passed with SegmentIndex to the booster query.
		/// </summary>
		const int LevelIndex = 4 + 3;
		const string BoosterId = "ExtraLikes";
		protected override RootState CreateStateMachine(string stateMachineName)
		{
			return new StateMachineBuilder(stateMachineName)
					.State(States.Root)
						.Enter(state =>
						{
							var offeredBoosters = _boostersDataProvider.GetOfferedBoosters(BoosterOfferTypes.BeforeLevel, SegmentIndex, LevelIndex);
							if(offeredBoosters.ContainsKey(BoosterId))
							{
								state.PushState(States.Idle);
							}
							else
							{
								// Without the booster, no child state is pushed and the tutorial
								// goes no further.
								Debug.LogError("No booster: " + BoosterId);
							}
						})
						.State(States.Idle)
							.Message<LevelStateChangedMessage>((state, msg) =>
							{
								if(msg.Level.State == LevelStates.Available)
								{
									// Publishes the same message a level click would, selecting
									// the level without player input.
									MessageRouter.Publish(new ChooseLevelMessage{Level = msg.Level});
								}
							})
							.Message<ShownBoostersPanelMessage>((state, msg) =>
							{
								state.ChangeState(States.UseBooster);
							})
						.End()
						.State(States.UseBooster)
							.Enter(state =>
							{
								TutorialBehaviour.Open("Map_Boosters_01");
							})
							.Message<UsedBoosterMessage>((state, msg) =>
							{
								TutorialBehaviour.Close();

								state.ChangeState(States.PlayLevel);
							})
						.End()
						.State(States.PlayLevel)
							.Enter(state =>
							{
								TutorialBehaviour.Open("Map_Boosters_02");
							})
							.Message<PlayChosenLevelMessage>((state, msg) =>
							{
								// Step 02 stays open; the state only moves on once the chosen
								// level is played.
								state.ChangeState(States.Finished);
							})
						.End()
						.State(States.Finished)
							.Enter(state =>
							{
								_tutorialService.CompleteTutorial("Map_Boosters");
							})
						.End()
					.End()
					.Build();
		}
	}
}
