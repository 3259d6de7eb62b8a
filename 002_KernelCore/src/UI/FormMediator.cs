using UnityEngine;

namespace Kernel.UI
{
    /// <summary>
    /// Component beside a form that connects it to the game; the form calls the hooks below.
    /// </summary>
    public class FormMediator<TForm> : MonoBehaviour, IFormMediator where TForm : Form
    {
        private bool _initialized;
        private bool _registered;

        /// <summary>
        /// The form, set before OnInitialized.
        /// </summary>
        public TForm View { get; private set; }

        /// <summary>
        /// Once, when the form finds its mediators (its Awake or its creation).
        /// </summary>
        protected virtual void OnInitialized()
        {
        }

        /// <summary>
        /// Once, when the form is destroyed.
        /// </summary>
        protected virtual void OnDeinitialized()
        {
        }

        /// <summary>
        /// Once, after UIManager has created the form.
        /// </summary>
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

        void IFormMediator.Bind(Form form)
        {
            View = form as TForm ?? GetComponent<TForm>();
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
