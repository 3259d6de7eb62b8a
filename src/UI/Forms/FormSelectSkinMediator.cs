/*
 * When the select-skin form opens, the mediator fetches the skins for the form's ItemId from the
 * skins service and passes them to Init. It forwards skin clicks as SkinChangedMessage and removes
 * the handler on close.
 */
using Kernel.UI;
using UI.Forms;
using Kernel.HSM;
using Contexts.Lobby;
using Services.Data;
using Kernel.ServiceLocator;

namespace UI.Forms
{
    internal class FormSelectSkinMediator : FormMediator<FormSelectSkin>
    {
        [StaticInject]
        private static ISkinsService _skinService;

        protected override void OnFormOpen()
        {
            // Uses the ItemId set by the form's OnOpen; if it was never set, the service is asked
            // for a null id.
            var skins = _skinService.GetSkins(View.ItemId);
            View.Init(skins);
            View.SkinButtonClicked += View_SkinButtonClicked;
        }

        protected override void OnFormClose()
        {
            View.SkinButtonClicked -= View_SkinButtonClicked;
        }

        private void View_SkinButtonClicked(string itemId, string skinId)
        {
            MessageRouter.Publish(new SkinChangedMessage { ItemId = itemId, SkinId = skinId });
        }
    }
}
