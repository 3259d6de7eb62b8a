/*
 * Prepares the home screen's root state. Awake picks the level to offer from saved progress and
 * the segment's level list, then creates the home UI and top-most HUD forms. These forms open on
 * enter, close on exit and are destroyed with the state. While the state is updated it ticks the
 * common data provider each frame.
 */
using System;
using System.Linq;
using Common.Saves;
using Components.Constants;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using UI.Forms;
using UnityEngine;

namespace Contexts.Home.States
{
    public class HomeRootState
    {
        [StaticInject]
        private static ICommonDataProvider _commonDataProvider;
        [StaticInject]
        private static IGameInstance _gameInstance;
        [StaticInject]
        private static IPlayerSaves _playerSaves;
        [StaticInject]
        private static IDataService _dataService;

        private Form _formHomeUI;
        private Form _formTopMostHUD;

        #region State members

        protected void Awake()
        {
            // The next level after the last completed one, or 0 when the segment has no saved
            // progress.
            var levelIndex = _playerSaves.Data.City.Segments.ContainsKey(_gameInstance.CurrentSegment)
                ? _playerSaves.Data.City.Segments[_gameInstance.CurrentSegment].CompletedLevelIndex + 1
                : 0;

            var segmentData = _dataService.Segments[_gameInstance.CurrentSegment];
            var levels = segmentData.Levels;
            // Clamps past the end: with CompletedLevelIndex 4 and five levels, 5 becomes 4. An
            // empty or null list leaves the index as computed.
            if (levels != null && levels.Count > 0 && levelIndex >= levels.Count)
            {
                levelIndex = levels.Count - 1;
            }

            _gameInstance.CurrentLevel = levelIndex;

            _formHomeUI = UIManager.CreateForm("HomeUI");
            // The second argument places this HUD in the "TopMost" layer, above the home UI.
            _formTopMostHUD = UIManager.CreateForm("TopMostHUD", "TopMost");
        }

        protected void OnDestroy()
        {
            if (_formHomeUI != null)
            {
                _formHomeUI.Destroy();
            }

            if (_formTopMostHUD != null)
            {
                _formTopMostHUD.Destroy();
            }
        }

        protected void OnEnter()
        {
            MessageRouter.Publish(new StartPlaylistMessage() { Playlist = "Map" });
            _formHomeUI.Open();
            _formTopMostHUD.Open();
        }

        protected void OnExit()
        {
            if (_formHomeUI != null)
            {
                _formHomeUI.Close();
            }

            if (_formTopMostHUD != null)
            {
                _formTopMostHUD.Close();
            }
        }

        protected void Update()
        {
            _commonDataProvider.Update();
        }

        #endregion
    }
}
