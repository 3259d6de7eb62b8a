/*
 * Listens to the lobby HUD's map button while the form is open and publishes LoadMapMessage on
 * each click. Removing the handler on close keeps repeated opens from stacking subscriptions.
 */
using Contexts.Lobby;
using Kernel.UI;
using Kernel.HSM;
using UI.Forms;

namespace UI.Forms
{
    internal class FormLobbyHUDMediator : FormMediator<FormLobbyHUD>
    {
        protected override void OnFormOpen()
        {
            View.MapButtonClicked += View_MapButtonClicked;
        }

        protected override void OnFormClose()
        {
            View.MapButtonClicked -= View_MapButtonClicked;
        }

        private void View_MapButtonClicked()
        {
            MessageRouter.Publish(new LoadMapMessage());
        }
    }
}
