/*
 * Shows the level start dialog for its state. The form is created once in Awake, opened on enter,
 * closed on exit and destroyed with the state.
 */
using Components.Constants;
using Contexts.Home;
using Data;
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using UI.Cameras;
using UI.Forms;
using UI.Screens;
using UnityEngine;

namespace Contexts.Home.States
{
    public class HomeLevelStartState
    {
        private Form _levelStart;

        #region State members

        private void Awake()
        {
            _levelStart = FormDialogSimple.Create("LevelStart");
        }

        private void OnEnter()
        {
            _levelStart.Open();
        }

        private void OnExit()
        {
            // The form reference stays null if Awake never ran, and this check skips the call in
            // that case.
            if (_levelStart != null)
            {
                _levelStart.Close();
            }
        }

        private void OnDestroy()
        {
            if (_levelStart != null)
            {
                _levelStart.Destroy();
            }
        }

        #endregion
    }
}
