/*
 * Shows a confirmation dialog with localized text that suggests loading cloud saves. The OK and
 * Cancel messages of the SuggestLoadCloudSaves state in MapContext handle the player's answer.
 */
using Kernel.ServiceLocator;
using Services.GameCore;
using UI.Forms;
using Kernel.FSM;
using Kernel.HSM;
using Kernel.UI;


namespace Contexts.Map.States
{
    public class MapSuggestLoadCloudSavesState
    {
        private Form _confirmForm;

        void Awake()
        {
            _confirmForm = FormDialogConfirmation.Create();
        }

        void OnEnter()
        {
            // This relies on Awake having created the form.
            _confirmForm.Open(I2.Loc.ScriptLocalization.SOCIAL.LOAD_CLOUD_SAVES_SUGGEST);
        }

        void OnExit()
        {
            if (_confirmForm != null) _confirmForm.Close();
        }

        void OnDestroy()
        {
            if (_confirmForm != null) _confirmForm.Destroy();
        }
    }
}
