/*
 * Map HUD form with no members of its own; it only pairs the form with its required mediator.
 */
using Kernel.UI;
using Kernel.HSM;
using UI.Forms;
using Contexts.Map;
using UnityEngine.UI;
using UnityEngine;

namespace UI.Forms
{
    [RequireComponent(typeof(FormMapHUDMediator))]
    public class FormMapHUD : Form
    {
    }
}
