/*
 * Shows the win dialog, plays the win sound and disposes boosters on entering. While the state is
 * active, it listens for UseSkinMessage and applies the chosen skin to the given item.
 */
using Contexts.Game.Systems;
using DarkTonic.MasterAudio;
using Data;
using Extensions;
using I2.Loc;
using Kernel.ErrorHandling;
using Kernel.ServiceLocator;
using Kernel.UI;
using Managers;
using Services.Data;
using UI.Components;
using UI.Forms;
using UI.Popups;
using UnityEngine;
using Facebook.Unity;
using Kernel.HSM;
using UI.Behaviours;
using UniRx;

namespace Contexts.Game.States
{
    public class GameOverWinState : MonoBehaviour
    {
        [StaticInject]
        private static GameSystem _gameSystem;
        [StaticInject]
        private static ISkinsService _skinsService;

        /// <summary>
        /// OnExit calls Clear, which drops the skin subscription but keeps the container reusable
        /// for the fresh one OnEnter adds each time; OnDestroy calls Dispose, which ends it for
        /// good.
        /// </summary>
        private CompositeDisposable _disp = new CompositeDisposable();
        private Form _gameOverWinForm;

        protected void Awake()
        {
            _gameOverWinForm = FormDialogSimple.Create("GameOverWin");
        }

        private void OnEnter()
        {
            _gameOverWinForm.Open();
            MasterAudio.PlaySound("game_win", 1f);
            _gameSystem.DisposeBoosters();

            MessageRouter.Subscribe((UseSkinMessage msg) =>
            {
                _skinsService.UseSkin(msg.ItemId, msg.SkinId);
            }).AddTo(_disp);
        }

        private void OnExit()
        {
            if (_gameOverWinForm != null)
                _gameOverWinForm.Close();
            _disp.Clear();
        }

        private void OnDestroy()
        {
            if (_gameOverWinForm != null)
                _gameOverWinForm.Destroy();
            _disp.Dispose();
        }
    }
}
