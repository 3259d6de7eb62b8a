/*
 * Lobby HUD view whose map button raises MapButtonClicked. The event has no default delegate, so
 * the null-conditional call skips it when nothing listens.
 */
using System;
using Contexts.Lobby;
using Kernel.UI;
using Kernel.HSM;
using UnityEngine;

namespace UI.Forms
{
    [RequireComponent(typeof(FormLobbyHUDMediator))]
    public class FormLobbyHUD : Form
    {
        public event Action MapButtonClicked;

        public void MapButtonClickedExecute()
        {
            MapButtonClicked?.Invoke();
        }
    }
}
