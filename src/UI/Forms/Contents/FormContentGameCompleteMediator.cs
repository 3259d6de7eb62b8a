/*
 * Mediator for the game-complete content that hides the dialog title each time the form opens.
 */
using Kernel.UI;

namespace UI.Forms.Contents
{
    public class FormContentGameCompleteMediator : FormContentMediator<FormDialogSimple, FormContentGameComplete>
    {
        protected override void OnFormOpen()
        {
            Form.ShowTitle = false;
        }
    }
}
