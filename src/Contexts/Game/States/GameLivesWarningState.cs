/*
 * Shows a confirmation dialog while this state is active, with exit or restart warning text chosen
 * by IsExitGame. The dialog is created once in Awake, opened on each OnEnter, closed on OnExit and
 * destroyed with the object.
 */
using I2.Loc;
using Kernel.ErrorHandling;
using Kernel.UI;
using Services.Gui;
using UnityEngine;
using UI.Forms;
using UI.Popups;

namespace Contexts.Game.States
{
    public class GameLivesWarningState : MonoBehaviour
    {
        private Form _confirmationForm;

        /// <summary>
        /// Set this before OnEnter, because the text is chosen only when the dialog opens.
        /// </summary>
        public bool IsExitGame { get; set; }

        protected void Awake()
        {
            _confirmationForm = FormDialogConfirmation.Create();
        }

        private void OnEnter()
        {
            _confirmationForm.Open(IsExitGame ? ScriptLocalization.ENERGY_WARNING_EXIT : ScriptLocalization.ENERGY_WARNING_RESTART);
        }

        private void OnExit()
        {
            if (_confirmationForm != null)
                _confirmationForm.Close();
        }

        private void OnDestroy()
        {
            if (_confirmationForm != null)
                _confirmationForm.Destroy();
        }
    }
}
