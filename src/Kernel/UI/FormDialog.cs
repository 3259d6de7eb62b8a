/*
 * Loads the dialog's content prefab when it opens and drops the content that was there before. The
 * previous content and its mediators are unloaded only when ContentName has changed. A null or
 * empty name leaves the dialog with no content. Each mediator found in new content is handed to
 * the form and registered.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Kernel.UI
{
    /// <summary>
    /// A form that hosts one FormContent, made under it on open from the prefab
    /// Resources/UI/Forms/Contents/{ContentName}; the content's mediators follow the dialog's open
    /// and close.
    /// </summary>
    public class FormDialog : Form
    {
        private const string ContentsPath = "UI/Forms/Contents/";

        private readonly List<Mediator> _contentMediators = new List<Mediator>();
        private GameObject _content;
        private string _loadedContentName;

        internal override void PrepareOpen()
        {
            // Null becomes "" here, so a null name and an empty name count as the same content.
            var contentName = ContentName ?? string.Empty;
            if (contentName == _loadedContentName)
                return;

            UnloadContent();
            // The name is stored before the prefab lookup. If the prefab is missing, the next open
            // with the same name returns early instead of logging the error again.
            _loadedContentName = contentName;
            if (contentName.Length == 0)
                return;

            var prefab = Resources.Load<GameObject>(ContentsPath + contentName);
            if (prefab == null)
            {
                Debug.LogError("FormDialog: no content prefab at Resources/" + ContentsPath + contentName);
                return;
            }

            _content = Instantiate(prefab, transform, false);
            _content.name = contentName;

            // Passing true also collects mediators on children that are inactive in the prefab.
            foreach (var mediator in _content.GetComponentsInChildren<Mediator>(true))
            {
                _contentMediators.Add(mediator);
                AddMediator(mediator);
                mediator.Register();
            }
        }

        private void UnloadContent()
        {
            foreach (var mediator in _contentMediators)
                RemoveMediator(mediator);
            _contentMediators.Clear();

            if (_content != null)
                Object.Destroy(_content);
            _content = null;
        }
    }
}
