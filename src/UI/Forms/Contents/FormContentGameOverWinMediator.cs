/*
 * Mediates the win dialog. On open it sets the win title, hides the close button, fills the
 * rewards, turns exit clicks into an exit-game message, and re-enables the buttons whenever a skin
 * is used. On close it removes the exit handler and disposes the subscription container.
 */
using System;
using I2.Loc;
using UI.Messages;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using Contexts.Game;
using UniRx;
using UnityEngine;
using Types;

namespace UI.Forms.Contents
{
    public class FormContentGameOverWinMediator : FormContentMediator<FormDialogSimple, FormContentGameOverWin>
    {
        /// <summary>
        /// Holds the UseSkinMessage subscription made on open; it is disposed on close.
        /// </summary>
        private CompositeDisposable _disp = new CompositeDisposable();

        protected override void OnInitialized()
        {

        }

        protected override void OnFormOpen()
        {
            Form.SetTitle(ScriptLocalization.GAME_WIN);
            Form.ShowClose = false;
            View.ShowRewards();
            View.ExitClicked += View_ExitClicked;
            // Using a skin re-enables the buttons that the skins reveal left disabled.
            MessageRouter.Subscribe<UseSkinMessage>(msg => View.SetButtonsInteractable(true)).AddTo(_disp);
        }

        protected override void OnFormClose()
        {
            View.ExitClicked -= View_ExitClicked;
            _disp.Dispose();
        }

        private void View_ExitClicked()
        {
            MessageRouter.Publish(new ExitGameMessage());
        }
    }
}
