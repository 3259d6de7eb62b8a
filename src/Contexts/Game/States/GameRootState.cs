/*
 * Owns the level's lifetime. Awake builds the game UI, top UI, tutorial and HUD forms. Start
 * generates the scene, marks the level as started on the map and applies each booster the player
 * selected, and OnDestroy destroys the forms and disposes the boosters. Entering starts the Game
 * playlist and opens three of the forms; the tutorial form is closed and destroyed here but not
 * opened.
 */
using System.Collections.Generic;
using Contexts.Game.Systems;
using Data;
using Extensions;
using I2.Loc;
using Kernel.ErrorHandling;
using Kernel.ServiceLocator;
using Kernel.UI;
using Managers;
using Services.Data;
using Services.GameCore;
using UnityEngine;
using UnityEngine.Assertions;
using Model.Main;
using static Contexts.Game.Systems.GameSystem;
using Kernel.HSM;

namespace Contexts.Game.States
{
    public class GameRootState : MonoBehaviour
    {
        [StaticInject]
        private static ICommonDataProvider _commonDataProvider;
        [StaticInject]
        private static IGameInstance _gameInstance;
        [StaticInject]
        private static IBoostersDataProvider _boostersDataProvider;
        [StaticInject]
        private static IMapDataProvider _mapDataProvider;
        [StaticInject]
        private static GameSystem _gameSystem;
        [StaticInject]
        private static GameSceneSystem _sceneSystem;

        private Form _formGameUI;
        private Form _formGameTopUI;
        private Form _formTutorial;
        private Form _formGameHUD;

        protected void Awake()
        {
            _formGameUI = UIManager.CreateForm("GameUI", "Elements");
            _formGameTopUI = UIManager.CreateForm("GameTopUI", "ElementsTop");
            _formTutorial = UIManager.CreateForm("Tutorial", "Tutorial");
            _formGameHUD = UIManager.CreateForm("GameHUD", "");
        }

        protected void Start()
        {
            _sceneSystem.Generate();
            _mapDataProvider.StartLevel(_gameInstance.CurrentSegment, _gameInstance.CurrentLevel);

            // The loop runs over a copy of UsedBoosters, so it stays valid even if ApplyBooster
            // alters that collection; false is passed for every booster.
            foreach (var boosterId in new List<string>(_boostersDataProvider.UsedBoosters))
            {
                _gameSystem.ApplyBooster(boosterId, false);
            }
        }

        protected void OnDestroy()
        {
            if (_formGameUI != null)
                _formGameUI.Destroy();
            if (_formGameTopUI != null)
                _formGameTopUI.Destroy();
            if (_formTutorial != null)
                _formTutorial.Destroy();
            if (_formGameHUD != null)
                _formGameHUD.Destroy();

            // Boosters applied in Start are disposed together with the root, in addition to the
            // disposals made when the game-over states are entered.
            _gameSystem.DisposeBoosters();
        }

        protected void OnEnter()
        {
            MessageRouter.Publish(new StartPlaylistMessage { Playlist = "Game" });

            _formGameUI.Open();
            _formGameTopUI.Open();
            _formGameHUD.Open();
        }

        protected void OnExit()
        {
            CloseForms();
        }

        /// <summary>
        /// Shared by OnExit and ProcessGoPodium, so the game forms close both when this state exits
        /// and when the podium begins.
        /// </summary>
        private void CloseForms()
        {
            if(_formGameUI != null)
                _formGameUI.Close();
            if (_formGameTopUI != null)
                _formGameTopUI.Close();
            if (_formTutorial != null)
                _formTutorial.Close();
            if (_formGameHUD != null)
                _formGameHUD.Close();
        }

        protected void Update()
        {
            // Advances the common data provider once per frame for as long as the root state
            // object is alive.
            _commonDataProvider.Update();
        }

        public void ProcessGoPodium()
        {
            CloseForms();
        }
    }
}
