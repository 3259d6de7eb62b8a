/*
 * View for the game-update dialog; UpdateClickedExecute raises UpdateClickedEvent, whose empty
 * default delegate needs no null check.
 */
using System;
using Kernel.UI;
using UnityEngine;

namespace UI.Forms.Contents
{
    [RequireComponent(typeof(FormContentGameUpdateMediator))]
    public class FormContentGameUpdate : FormContent
    {
        public event Action UpdateClickedEvent = () => { };

        public void UpdateClickedExecute()
        {
            UpdateClickedEvent();
        }
    }
}
