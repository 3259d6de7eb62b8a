/*
 * A form that captures pointer clicks on itself and re-raises each one as ClickEvent with the
 * event data. The empty default delegate lets it fire with no subscribers.
 */
using System;
using Kernel.UI;
using Kernel.HSM;
using UnityEngine;
using UnityEngine.EventSystems;
using UI.Forms;
using UnityEngine.UI;

namespace UI.Forms
{
    [RequireComponent(typeof(FormScreenBlockerMediator))]
    public class FormScreenBlocker : Form, IPointerClickHandler
    {
        public event Action<PointerEventData> ClickEvent = delegate { };

        public void OnPointerClick(PointerEventData eventData)
        {
            ClickEvent(eventData);
        }
    }
}
