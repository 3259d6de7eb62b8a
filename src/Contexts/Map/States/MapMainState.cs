/*
 * Controls the map itself. It builds the view on enter, mirrors the scroll permission from
 * MapContext onto the ScrollMap component each frame, and sets scroll bounds and centering once
 * the map is created. It also routes a chosen level to LevelStart or LivesStatus and fades into
 * the Lobby or Shop scene.
 */
using System;
using Contexts.Map.Components;
using Kernel.ServiceLocator;
using Kernel.HSM;
using Kernel.UI;
using Kernel.Core;
using Services.Data;
using Services.GameCore;
using Types;
using UnityEngine;
using UnityEngine.SceneManagement;
using Services.Common;
using Services.Effects;
using Kernel.Utils;
using Kernel.Features;
using Kernel.UI.Utils;

namespace Contexts.Map.States
{
	public class MapMainState
    {
        [StaticInject] private static IGameInstance _gameInstance;
		[StaticInject] private static ITutorialService _tutorialService;
		[StaticInject] private static ICommonDataProvider _commonDataProvider;

		private MapView _mapView;
		private ScrollMap _scrollMap;

		public MapMainState(MapView mapView, ScrollMap scrollMap)
		{
			_mapView = mapView;
			_scrollMap = scrollMap;
		}

		public bool CanScrollMap { get; set; }

		void Awake()
		{
			
		}

		void OnEnter()
		{
			_mapView.Create();
		}

		void Update()
		{
			// CanScrollMap is written by Main's Update handler in MapContext, and this line
			// applies it to the component.
			_scrollMap.enabled = CanScrollMap;
		}

		public void OnMapCreated(MapCreatedMessage msg)
		{
            if (msg.Levels.Count == 0) return;

			// The bounds use only the view's X extents, with Y fixed at 0, so the map scrolls
			// horizontally.
			_scrollMap.SetMinPosition(new Vector3(_mapView.MinXPosition, 0));
			_scrollMap.SetMaxPosition(new Vector3(_mapView.MaxXPosition, 0));
			if (_mapView.LastPlayableLevel != null)
			{
				_scrollMap.Center(_mapView.LastPlayableLevel.transform.position);
				MessageRouter.Publish(new MapCenteredMessage());
			}
			else
			{
				Debug.LogError("Unexpected level missing for the map centering!");
			}
		}

		public void ChooseLevel(State state, MapLevel mapLevel, MapLevelStartState levelStartState)
		{
			// Segment and level are stored before the push, so the Game scene loaded later plays
			// this level.
			_gameInstance.CurrentSegment = mapLevel.SegmentIndex;
			_gameInstance.CurrentLevel = mapLevel.Index;

			// With 0 lives, LivesStatus opens, and with 3 lives LevelStart opens. Both are child
			// states of the state passed in.
			if (_commonDataProvider.Lives == 0) state.PushState("LivesStatus");
			else state.PushState("LevelStart");
		}

		public void LoadLobby()
		{
			ScreenFader.FadeIn(() => KernelApplication.LoadScene("Lobby"));
		}

		public void LoadShop()
		{
			ScreenFader.FadeIn(() => KernelApplication.LoadScene("Shop"));
		}
	}
}
