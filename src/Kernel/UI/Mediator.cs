using UnityEngine;

namespace Kernel.UI
{
    /// <summary>
    /// Base of FormMediator and FormContentMediator: the hooks a form calls on the mediators
    /// beside it as it is created, opened, closed and destroyed.
    /// </summary>
    public abstract class Mediator : MonoBehaviour
    {
        private bool _initialized;
        private bool _registered;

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

        internal abstract void Bind(Form form);

        internal void Initialize()
        {
            if (_initialized)
                return;

            _initialized = true;
            OnInitialized();
        }

        internal void Deinitialize()
        {
            if (!_initialized)
                return;

            _initialized = false;
            OnDeinitialized();
        }

        internal void Register()
        {
            if (_registered)
                return;

            _registered = true;
            OnRegistered();
        }

        internal void FormOpen() => OnFormOpen();

        internal void FormOpened() => OnFormOpened();

        internal void FormClose() => OnFormClose();

        internal void FormClosed() => OnFormClosed();
    }
}
