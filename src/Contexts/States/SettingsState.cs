/*
 * Lifecycle hooks for a settings dialog. The form is created in Awake, opened on enter, closed on
 * exit and destroyed on teardown; the exit and destroy steps skip a missing form.
 */
using Kernel.HSM;
using Kernel.UI;
using UI.Forms;
using Types;

namespace Contexts.States
{
    public class SettingsState
    {
        private Form _settingsForm;

        private void Awake()
        {
            _settingsForm = FormDialogSimple.Create("Settings");
        }

        private void OnEnter()
        {
            _settingsForm.Open();
        }

        private void OnExit()
        {
            if (_settingsForm != null)
            {
                _settingsForm.Close();
            }
        }

        private void OnDestroy()
        {
            if (_settingsForm != null)
                _settingsForm.Destroy();
        }
    }
}
