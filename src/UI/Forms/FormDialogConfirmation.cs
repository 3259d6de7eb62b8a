/*
 * Shows a confirmation dialog whose text comes from the arguments passed on open, and reports the
 * user's choice as messages. Ok publishes ConfirmOkMessage without closing the form here, while
 * Close publishes ConfirmCancelMessage after the base close has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UI.Components;
using Kernel.UI;
using Kernel.HSM;

namespace UI.Forms
{
	public class FormDialogConfirmation : FormDialog
	{
		public string              ConfirmationText { get { return _confirmationText.text; } set { _confirmationText.text = value; } }
		public bool                ShowClose        { get { return _closeButton.gameObject.activeSelf; } set { _closeButton.gameObject.SetActive(value); } }
		/// <summary>
		/// Holds exactly what OnOpen received, including null.
		/// </summary>
		public object[]            Args             { get; private set; }

		[SerializeField] private TMP_Text _confirmationText;
		[SerializeField] private Button   _closeButton;

		public static Form Create(Transform parent = null)
		{
			return Create(string.Empty, parent);
		}

		public static Form Create(string contentName, Transform parent = null)
		{
			var form = UIManager.CreateForm<FormDialogConfirmation>("DialogConfirmation", parent);
			form.ShowClose = true;
			form.ContentName = contentName;
			form.ConfirmationText = string.Empty;
			return form;
		}

		public void Ok()
		{
			MessageRouter.Publish(new ConfirmOkMessage());
		}

		public override void OnOpen(params object[] args)
		{
			Args = args;
			if (Args != null)
			{
				// Each argument overwrites the text in turn, so only the last argument's string
				// remains; a null args array leaves the empty text that Create set.
				foreach (var arg in Args)
				{
					ConfirmationText = arg.ToString();
				}
			}
		}

		public override void Close()
		{
			base.Close();
			MessageRouter.Publish(new ConfirmCancelMessage());
		}
	}
}
