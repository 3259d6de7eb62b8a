/*
 * Builds a generic dialog around named content, with an optional title and close button. Create
 * resets the title and shows both panels, OnOpen stores the arguments after the base handling, and
 * OnClose publishes BackMessage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UI.Components;
using Kernel.HSM;
using Kernel.UI;

namespace UI.Forms
{
	public class FormDialogSimple : FormDialog
	{
		[SerializeField] private RectTransform _titlePanel;
		[SerializeField] private TMP_Text      _titleText;
		[SerializeField] private RectTransform _titleContainer;
		[SerializeField] private Button        _closeButton;

		public object[] Args       { get; private set; }
		public bool     ShowClose  { get { return _closeButton.gameObject.activeSelf; } set { _closeButton.gameObject.SetActive(value); } }
		public bool     ShowTitle  { get { return _titlePanel.gameObject.activeSelf; } set { _titlePanel.gameObject.SetActive(value); } }

		public static Form Create(string contentName, Transform parent = null)
		{
			var form = UIManager.CreateForm<FormDialogSimple>("DialogSimple", parent);
			form.ClearTitle();
			form.ShowClose = true;
			form.ShowTitle = true;
			form.ContentName = contentName;
			return form;
		}

		public override void OnOpen(params object[] args)
		{
			base.OnOpen(args);
			Args = args;
		}

		public override void OnClose()
		{
			MessageRouter.Publish(new BackMessage());
		}

		public void SetTitle(object title)
		{
			// Clearing first keeps the text and component title forms exclusive, so setting either
			// kind drops any earlier title of both kinds.
			ClearTitle();
			_titleText.text = title.ToString();
		}

		public void SetTitle(Component title)
		{
			ClearTitle();
			// Passing false keeps the component's local layout values instead of preserving its
			// world position under the new parent.
			title.transform.SetParent(_titleContainer, false);
		}

		private void ClearTitle()
		{
			_titleText.text = null;
			_titleContainer.DestroyChildren();
		}
	}
}
