/*
 * Shows the MapShop dialog for the shop index that ChooseShopMessage stored, and plays the next
 * level in that shop's segment.
 */
using Kernel.ServiceLocator;
using Kernel.FSM;
using Kernel.HSM;
using Kernel.UI;
using Contexts.States;
using Services.Data;
using Services.GameCore;
using UnityEngine;
using Kernel.Core;
using UI.Forms;

namespace Contexts.Map.States
{
	public class MapShopState
	{
		[StaticInject] private static IGameInstance _gameInstance;
		[StaticInject] private static IDataService _dataService;
		[StaticInject] private static IPlayerSaves _playerSaves;

		public int ShopIndex { get; set; }

		private Form _formMapShop;

		void Awake()
		{
			_formMapShop = FormDialogSimple.Create("MapShop");
		}

		void OnEnter()
		{
			// ShopIndex must already be set, and the MapContext handler assigns it before pushing
			// this state.
			_formMapShop.Open(ShopIndex);
		}

		void OnExit()
		{
			if(_formMapShop != null) _formMapShop.Close();
		}

		void OnDestroy()
		{
			if(_formMapShop != null) _formMapShop.Destroy();
		}

		public void PlayChosenLevel()
		{
			_gameInstance.CurrentSegment = ShopIndex;
			// The level is the one after the last completed level, clamped to the segment's final
			// level. With 10 levels the last index is 9, so a completed index of 4 gives level 5
			// and a completed index of 9 gives min(10, 9) = 9.
			var lastLevelIndex = _dataService.Segments[ShopIndex].Levels.Count - 1;
			var completedLevelIndex = _playerSaves.GetOrAddSegmentData(ShopIndex).CompletedLevelIndex;
			_gameInstance.CurrentLevel = Mathf.Min(completedLevelIndex + 1, lastLevelIndex);

			// The scene loads after the fade-in completes, as in the other scene changes.
			ScreenFader.FadeIn(() => KernelApplication.LoadScene("Game"));
		}
	}
}
