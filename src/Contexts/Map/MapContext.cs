/*
 * Runs the map scene by building a hierarchical state machine in which Root pushes Tutorial and
 * Tutorial pushes Main, while the shops, level start, lives, settings, social and cloud-save
 * dialogs are child states of Main. OnInitialized announces the context switch and records Map as
 * current, and StartContext then runs the machine from "Root" and fades the screen. Main's message
 * handlers open overlay states, and the shared state objects carry data between them. A local
 * cloud-save flag is set by one message, checked in Main's Update and cleared when the suggestion
 * dialog enters. The message classes at the end are the events these states exchange.
 */
using System;
using System.Collections.Generic;
using Contexts.Map.Components;
using Contexts.Map.States;
using Contexts.States;
using Kernel.Core;
using Kernel.Features;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Kernel.UI.Utils;
using Kernel.Utils;
using Services.Common;
using Services.Data;
using Services.Effects;
using Services.GameCore;
using Types;
using UnityEngine;
using UnityEngine.SceneManagement;
using UI.Forms;

namespace Contexts.Map
{
	/// <summary>
	/// Unity runs scripts with a lower execution order first, so at -1000 this context runs before
	/// scripts on the default order of 0.
	/// </summary>
	[DefaultExecutionOrder(-1000)]
	public class MapContext : LocalSceneContext
	{
		[StaticInject] private static IGameInstance _gameInstance;
		[StaticInject] private static ITutorialService _tutorialService;

		[SerializeField] private MapView _mapView;
		[SerializeField] private ScrollMap _scrollMap;

		private MapAnalyticsHandler _analyticsHandler;

		private TutorialBaseState _tutorialState;
		private TutorialBaseState _sharedTutorialState;
		/// <summary>
		/// The map-scope tutorial counts as active simply by being non-null, while the shared
		/// tutorial is asked for its own flag. Message handlers read this to hold back automatic
		/// level selection while a tutorial runs.
		/// </summary>
		public bool IsAnyTutorActive
		{
			get { return _tutorialState != null || _sharedTutorialState.IsAnyTutorActive; }
		}

		protected override void OnInitialized()
		{
			PrepareContext();
			// The message is published before CurrentContext is overwritten, so From still holds
			// the previous context, for example Lobby, and Current holds Map.
			MessageRouter.Publish(new ContextChangedMessage
			{
				Current = ContextId.Map.ToString(),
				From = _gameInstance.CurrentContext.ToString()
			});
			_gameInstance.CurrentContext = ContextId.Map;
			
			_analyticsHandler = new MapAnalyticsHandler();
		}

		protected override void StartContext()
		{
			// "Root" must match the name of the top state declared in BuildStateMachine.
			FSM.Run("Root");
			ScreenFader.FadeOut(null);
		}

		protected override void StopContext()
		{
            // The null check keeps StopContext from throwing if the handler was never created.
            if(_analyticsHandler != null) _analyticsHandler.Dispose();
		}

		/// <summary>
		/// Each state object is created once and reused, and socialState serves both SocialLogout
		/// and SocialLogin. The Tutorial state combines the shared tutorial object and the map
		/// tutorial object.
		/// </summary>
		protected override RootState BuildStateMachine()
		{
			var root = new MapRootState();
			var mainState = new MapMainState(_mapView, _scrollMap);
			var shopState = new ShopState();
			var mapShopState = new MapShopState();
			var settingsState = new SettingsState();
			var levelStartState = new MapLevelStartState();
			var livesStatusState = new MapLivesStatusState();

			var socialState = new SocialState();
			var suggestSocialLoginState = new MapSuggestSocialLoginState();
			var suggestLoadCloudSavesState = new MapSuggestLoadCloudSavesState();

			// These fields must be assigned here, before the builder runs, because
			// IsAnyTutorActive reads them from handlers.
			_sharedTutorialState = _tutorialService.CreateTutorial(TutorialScopes.MapShared);
			_tutorialState = _tutorialService.CreateTutorial(TutorialScopes.Map);

			// This captured local links the handlers. LoadCloudSavesCompleteMessage sets it,
			// Main's Update reads it, and the Enter handler of SuggestLoadCloudSaves clears it so
			// that the dialog is pushed only once per load.
			var cloudSavesLoaded = false;

			// The End calls close the states, so every state after "Main" down to
			// "SuggestLoadCloudSaves" is a child of Main, and "SocialLogout" is nested under
			// "Settings". Main's Start handler skips loading cloud saves once the player has
			// rejected them.
			return new StateMachineBuilder(name)
				.State("Root").Concrete(root)
					.Enter((state) => { state.PushState("Tutorial"); })
					.State("Tutorial").Concrete(_sharedTutorialState).Concrete(_tutorialState)
					.Enter((state) => { state.PushState("Main"); })
					.State("Main").Concrete(mainState)
					.Start(state => { if (!_gameInstance.CloudSavesRejected) socialState.LoadCloudSaves(); })
					.Enter((state) => { })
					.Update((state) => { 
						// A null ActiveChild means no overlay is open above Main. With LevelStart
						// open, for example, the map stops scrolling and the cloud-save suggestion
						// waits until the overlay is popped.
						var isActive = state.ActiveChild == null; 
						mainState.CanScrollMap = isActive;
						if (cloudSavesLoaded && isActive) {
							state.PushState("SuggestLoadCloudSaves");
						}
					})
					.Message<ChooseLevelMessage>((state, msg) => mainState.ChooseLevel(state, msg.Level, levelStartState))
					.Message<NewLevelPresentedMessage>((state, msg) => { if (!IsAnyTutorActive) mainState.ChooseLevel(state, msg.Level, levelStartState); })
					.Message<MapCreatedMessage>((state, msg) =>
					{
						// Scroll bounds and centering are set up first. A level whose state is New
						// is left to the NewLevelPresentedMessage handler, so only a level already
						// presented opens LevelStart automatically, and only when no tutorial is
						// active.
						mainState.OnMapCreated(msg); 

						if (!IsAnyTutorActive && _mapView.LastPlayableLevel.State != LevelStates.New) 
							mainState.ChooseLevel(state, _mapView.LastPlayableLevel, levelStartState);
					})
					.Message<OpenShopGoldMessage>((state, msg) => state.PushState("Shop"))
					.Message<OpenSettingsMessage>((state, msg) => state.PushState("Settings"))
					.Message<SocialLoginMessage>((state, msg) => state.PushState("SocialLogin"))
					.Message<LoadCloudSavesCompleteMessage>((state, msg) => { cloudSavesLoaded = msg.CloudSavesLoaded; })
					.Message<LoadLobbyMessage>((state, msg) => mainState.LoadLobby())
					.Message<LoadShopMessage>((state, args) => mainState.LoadShop())
					.Message<ChooseShopMessage>((state, msg) => {
						// The index must be set before the push because MapShopState.OnEnter opens
						// its form with ShopIndex.
						mapShopState.ShopIndex = msg.Shop.Index;
						state.PushState("MapShop");})
					
					.State("MapShop").Concrete(mapShopState)
						.Message<BackMessage>((state, msg) => state.PopState())
						.Message<PlayChosenLevelMessage>((state, args) => mapShopState.PlayChosenLevel())
						.End()

					.State ("Shop").Concrete(shopState)
						.Message<BuyIAPMessage>((state, args) => shopState.BuyIAP(args))
						.Message<BuyLivesMessage>((state, args) => shopState.BuyLives(args))
						.Message<BackMessage>((state, msg) => state.PopState())
						.Message<OpenSettingsMessage>((state, msg) => state.ChangeState("Settings"))
						.Message<LoadLobbyMessage>((state, msg) => mainState.LoadLobby())
						.Message<LoadShopMessage>((state, args) => mainState.LoadShop())
						.End()

					.State("LivesStatus").Concrete(livesStatusState)
						.Message<BuyLivesMessage>((state, msg) => livesStatusState.BuyLives(msg))
						.Message<OpenShopGoldMessage>((state, msg) => state.ChangeState("Shop"))
						.Message<OpenSettingsMessage>((state, msg) => state.ChangeState("Settings"))
						.Message<LoadLobbyMessage>((state, msg) => mainState.LoadLobby())
						.Message<LoadShopMessage>((state, args) => mainState.LoadShop())
						.Message<NoLivesResolvedMessage>((state, msg) => state.ChangeState("LevelStart"))
						.Message<BackMessage>((state, msg) => state.PopState())
						.End()

					.State("LevelStart").Concrete(levelStartState)
						.Message<PlayChosenLevelMessage>((state, args) => levelStartState.PlayChosenLevel())
						.Message<BackMessage>((state, msg) => state.PopState())
						.Message<OpenShopGoldMessage>((state, msg) => state.ChangeState("Shop"))
						.Message<OpenSettingsMessage>((state, msg) => state.ChangeState("Settings"))
						.Message<LoadLobbyMessage>((state, msg) => mainState.LoadLobby())
						.Message<LoadShopMessage>((state, args) => mainState.LoadShop())
						.End()

					.State ("Settings").Concrete(settingsState)
						.Message<BackMessage>((state, msg) => state.PopState())
						.Message<OpenShopGoldMessage>((state, msg) => state.ChangeState("Shop"))
						.Message<SocialLogoutMessage>((state, msg) => state.PushState("SocialLogout"))
						.Message<LoadLobbyMessage>((state, msg) => mainState.LoadLobby())
						.Message<LoadShopMessage>((state, args) => mainState.LoadShop())

						.State ("SocialLogout").Concrete(socialState)
						.Enter((state) => socialState.Logout())
						.Message<SocialLogoutCompleteMessage>((state, msg) => state.PopState())
						.End()
					.End()

					.State("SocialLogin").Concrete(socialState)
							.Enter((state) => socialState.Login())
							.Message<SocialLoginCompleteMessage>((state, msg) => { 
								// Cloud saves load only after a successful login, but the state
								// pops either way. Once loading completes, Main's Update pushes
								// the suggestion dialog.
								if (msg.IsLoggedIn)
									socialState.LoadCloudSaves(); 
								state.PopState();})
							.End()

					.State("SuggestSocialLogin").Concrete(suggestSocialLoginState)
							.Message<ConfirmOkMessage>((state, msg) => state.ChangeState ("SocialLogin"))
							.Message<ConfirmCancelMessage>((state, msg) => state.PopState ())
							.End()

					.State("SuggestLoadCloudSaves").Concrete(suggestLoadCloudSavesState)
							.Enter((state) => { cloudSavesLoaded = false; })
							.Message<ConfirmOkMessage>((state, msg) => socialState.ApplyCloudSaves())
							.Message<ConfirmCancelMessage>((state, msg) => { 
								// The rejection is kept on the game instance, so Main's Start
								// handler no longer loads cloud saves.
								_gameInstance.CloudSavesRejected = true;
								state.PopState(); })
							.End()

				.End()
				.End()
				.End()
				.Build();
		}
	}

	/// <summary>
	/// LevelStart and MapShop both handle this message, and each sets up its own level before
	/// loading the Game scene.
	/// </summary>
	public class PlayChosenLevelMessage {}
	/// <summary>
	/// An empty Levels list makes MapMainState.OnMapCreated return without setting bounds or
	/// centering.
	/// </summary>
	public class MapCreatedMessage
	{
		public List<MapLevel> Levels { get; set; }
	}
	/// <summary>
	/// Published by MapMainState.OnMapCreated after the map is centered on the last playable level.
	/// </summary>
	public class MapCenteredMessage { }
	public class ChooseLevelMessage
	{
		public MapLevel Level { get; set; }
	}
	public class ChooseShopMessage
	{
		public MapShop Shop { get; set; }
	}
	/// <summary>
	/// MapLivesStatusState publishes this when lives rise above zero, and LivesStatus then changes
	/// to LevelStart.
	/// </summary>
	public class NoLivesResolvedMessage { }
    public class LevelStateChangedMessage
    {
		public MapLevel Level { get; set; }
	}
	public class LevelStartOpenedMessage { }
	/// <summary>
	/// Main acts on this message only while no tutorial is active.
	/// </summary>
	public class NewLevelPresentedMessage
	{
		public MapLevel Level { get; set; }
	}
}
