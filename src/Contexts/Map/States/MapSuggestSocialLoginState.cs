/*
 * Shows a confirmation dialog that suggests social sign-in. The form is created once in Awake,
 * opened on each OnEnter, closed on OnExit and destroyed in OnDestroy.
 */
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Managers;
using Services.Social;
using UI.Forms;
using UnityEngine;

namespace Contexts.Map.States
{
	public class MapSuggestSocialLoginState
	{
		#region Inject
		[StaticInject]
		static ISocialService _socialService;
		#endregion
		
		Form _confirmForm;
		void Awake()
		{
			_confirmForm = FormDialogConfirmation.Create();
		}

		void OnEnter()
		{
			_confirmForm.Open(I2.Loc.ScriptLocalization.SOCIAL.SIGN_IN_SUGGEST);
			// Flags the social service so it knows the suggestion has been shown.
			_socialService.LoginSuggested = true;
		}

		void OnExit()
		{
			if(_confirmForm != null)
			{
				_confirmForm.Close();
			}
		}

		void OnDestroy()
		{
			if(_confirmForm != null)
			{
				_confirmForm.Destroy();
			}
		}
	}
}
