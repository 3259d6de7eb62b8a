/*
 * Mediates the game-update dialog: it hides the title and close button, and while the form is open
 * it turns update clicks into a GameUpdateMessage.
 */
using Kernel.HSM;
using Kernel.UI;

namespace UI.Forms.Contents
{
    public class FormContentGameUpdateMediator : FormContentMediator<FormDialogSimple, FormContentGameUpdate>
    {
        protected override void OnFormOpen()
        {
            Form.ShowTitle = false;
            Form.ShowClose = false;
            View.UpdateClickedEvent += View_UpdateClickedEvent;
        }

        protected override void OnFormClose()
        {
            View.UpdateClickedEvent -= View_UpdateClickedEvent;
        }

        private void View_UpdateClickedEvent()
        {
            MessageRouter.Publish(new GameUpdateMessage());
        }
    }
}
