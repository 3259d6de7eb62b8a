using UnityEngine;

namespace Kernel.UI
{
    /// <summary>
    /// Component beside a FormContent that connects it to the game; the hosting dialog calls the
    /// hooks below as it opens and closes.
    /// </summary>
    public class FormContentMediator<TForm, TContent> : MonoBehaviour, IFormMediator
        where TForm : FormDialog
        where TContent : FormContent
    {
        private bool _initialized;
        private bool _registered;

        /// <summary>
        /// The content, set before OnInitialized.
        /// </summary>
        public TContent View { get; private set; }

        /// <summary>
        /// The dialog hosting the content, set before OnInitialized.
        /// </summary>
        public TForm Form { get; private set; }

        protected virtual void OnInitialized()
        {
        }

        protected virtual void OnDeinitialized()
        {
        }

        protected virtual void OnRegistered()
        {
        }

        protected virtual void OnFormOpen()
        {
        }

        protected virtual void OnFormOpened()
        {
        }

        protected virtual void OnFormClose()
        {
        }

        protected virtual void OnFormClosed()
        {
        }

        void IFormMediator.Bind(Kernel.UI.Form form)
        {
            Form = form as TForm ?? GetComponentInParent<TForm>();
            View = GetComponent<TContent>();
        }

        void IFormMediator.Initialize()
        {
            if (_initialized)
                return;

            _initialized = true;
            OnInitialized();
        }

        void IFormMediator.Deinitialize()
        {
            if (!_initialized)
                return;

            _initialized = false;
            OnDeinitialized();
        }

        void IFormMediator.Register()
        {
            if (_registered)
                return;

            _registered = true;
            OnRegistered();
        }

        void IFormMediator.FormOpen() => OnFormOpen();

        void IFormMediator.FormOpened() => OnFormOpened();

        void IFormMediator.FormClose() => OnFormClose();

        void IFormMediator.FormClosed() => OnFormClosed();
    }
}
