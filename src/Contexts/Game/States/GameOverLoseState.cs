/*
 * Handles the lose screen. On entering, it opens the GameOverLose dialog and a top-most HUD, then
 * plays the lose sound, takes one life and disposes boosters. Both forms are built once in Awake,
 * closed on exit and destroyed with the object.
 */
using DarkTonic.MasterAudio;
using Data;
using Extensions;
using I2.Loc;
using Kernel.ErrorHandling;
using Kernel.UI;
using Services.Data;
using UI.Forms;
using UI.Popups;
using UnityEngine;
using static Contexts.Game.Systems.GameSystem;
using Kernel.ServiceLocator;
using Contexts.Game.Systems;

namespace Contexts.Game.States
{
    public class GameOverLoseState : MonoBehaviour
    {
        [StaticInject]
        private static ICommonDataProvider _commonDataProvider;
        [StaticInject]
        private static GameSystem _gameSystem;

        private Form _gameOverLoseForm;
        private Form _topMostHUD;

        protected void Awake()
        {
            _gameOverLoseForm = FormDialogSimple.Create("GameOverLose");
            _topMostHUD = UIManager.CreateForm("TopMostHUD", "TopMost");
        }

        private void OnEnter()
        {
            _gameOverLoseForm.Open();
            _topMostHUD.Open();
            Lose();
        }

        private void OnExit()
        {
            if (_gameOverLoseForm != null)
                _gameOverLoseForm.Close();
            if (_topMostHUD != null)
                _topMostHUD.Close();
        }

        private void OnDestroy()
        {
            if (_gameOverLoseForm != null)
                _gameOverLoseForm.Destroy();
            if (_topMostHUD != null)
                _topMostHUD.Destroy();
        }

        /// <summary>
        /// Called from every OnEnter, so each entry into this state costs exactly one life and
        /// disposes the boosters applied for the level.
        /// </summary>
        private void Lose()
        {
            MasterAudio.PlaySound("game_lose", 1f);
            _commonDataProvider.Lives--;
            _gameSystem.DisposeBoosters();
        }
    }
}
