/*
 * Empty view for the game-complete dialog content; it requires its mediator component.
 */
using Kernel.UI;
using UnityEngine;

namespace UI.Forms.Contents
{
    [RequireComponent(typeof(FormContentGameCompleteMediator))]
    public class FormContentGameComplete : FormContent
    {
        private void Awake()
        {
        }
    }
}
