/*
 * Turns the screen blocker on and off. Enable activates the form, stores whether clicks pass
 * through along with a callback, and subscribes to clicks; Disable resets both, hides the form and
 * unsubscribes. The blocker starts disabled once initialized. On a click, the event is first
 * passed on when requested, and then the callback runs.
 */
using System;
using Kernel.UI;
using Kernel.HSM;
using UI.Forms;
using UnityEngine.EventSystems;
using UnityEngine;

namespace UI.Forms
{
    internal class FormScreenBlockerMediator : FormMediator<FormScreenBlocker>
    {
        private bool _passClick;
        private Action _clickCallback;

        protected override void OnInitialized()
        {
            // Removing a handler that was never added is a no-op in C#, so calling Disable here
            // needs no earlier Enable.
            Disable();
        }

        public void Enable(bool passClick, Action clickCallback)
        {
            _passClick = passClick;
            _clickCallback = clickCallback;
            View.gameObject.SetActive(true);
            // Enable should be paired with Disable: two Enable calls add the handler twice, and
            // one click would then run the callback twice.
            View.ClickEvent += View_ClickEvent;
        }

        public void Disable()
        {
            _passClick = false;
            _clickCallback = null;
            View.gameObject.SetActive(false);
            View.ClickEvent -= View_ClickEvent;
        }

        private void View_ClickEvent(PointerEventData eventData)
        {
            if (_passClick)
            {
                // Passing happens before the callback, so the target beneath receives the click
                // before the callback's effects.
                EventSystem.current.Pass<IPointerClickHandler>(View.gameObject, eventData, ExecuteEvents.pointerClickHandler);
            }
            _clickCallback?.Invoke();
        }
    }
}
