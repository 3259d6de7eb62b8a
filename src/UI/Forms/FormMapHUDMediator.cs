/*
 * Mediator for the map HUD whose open and close hooks have empty bodies.
 */
using Kernel.UI;
using Kernel.HSM;
using UI.Forms;

namespace UI.Forms
{
    internal class FormMapHUDMediator : FormMediator<FormMapHUD>
    {
        protected override void OnFormOpen()
        {
        }

        protected override void OnFormClose()
        {
        }
    }
}
