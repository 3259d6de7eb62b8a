/*
 * Pauses the game while this state is active by raising the instance's SmartPause count on enter
 * and lowering it on exit, and shows the pause form together with a top-most HUD.
 */
using Kernel.ErrorHandling;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.GameCore;
using UI.Forms;
using UnityEngine;

namespace Contexts.Game.States
{
    public class GamePauseState : MonoBehaviour
    {
        [StaticInject]
        private static IGameInstance _gameInstance;

        private Form _gamePauseForm;
        private Form _topMostHUD;

        protected void Awake()
        {
            _gamePauseForm = UIManager.CreateForm("GamePause", "");
            _topMostHUD = UIManager.CreateForm("TopMostHUD", "TopMost");
        }

        private void OnEnter()
        {
            // SmartPause is adjusted by one in each direction, so every OnEnter must be matched by
            // an OnExit; pause requests from elsewhere keep the count above zero after this state
            // leaves.
            _gameInstance.SmartPause++;
            _gamePauseForm.Open();
            _topMostHUD.Open();
        }

        private void OnExit()
        {
            _gameInstance.SmartPause--;
            if (_gamePauseForm != null)
                _gamePauseForm.Close(true);
            if (_topMostHUD != null)
                _topMostHUD.Close();
        }

        private void OnDestroy()
        {
            if (_gamePauseForm != null)
                _gamePauseForm.Destroy();
            if (_topMostHUD != null)
                _topMostHUD.Destroy();
        }
    }
}
