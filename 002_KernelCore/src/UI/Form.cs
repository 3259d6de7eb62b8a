using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Kernel.UI
{
    /// <summary>
    /// A UI form made from a prefab by UIManager. It stays hidden (inactive) until Open and is
    /// hidden again by Close. Its mediators, components on the same GameObject, are told about
    /// each step.
    /// </summary>
    public class Form : MonoBehaviour
    {
        private readonly List<Mediator> _mediators = new List<Mediator>();
        private bool _destroyed;

        public bool IsOpen { get; private set; }

        /// <summary>
        /// Name of the FormContent prefab a FormDialog shows; empty for none.
        /// </summary>
        public string ContentName { get; set; }

        protected virtual void Awake()
        {
            FindMediators();
        }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// Shows the form: OnOpen(args), then the mediators' OnFormOpen and, as there is no open
        /// transition here, OnFormOpened at once. On an open form only OnOpen(args) runs again.
        /// </summary>
        public void Open(params object[] args)
        {
            FindMediators();
            if (IsOpen)
            {
                OnOpen(args);
                return;
            }

            IsOpen = true;
            PrepareOpen();
            gameObject.SetActive(true);

            OnOpen(args);
            foreach (var mediator in _mediators.ToList())
            {
                if (IsOpen)
                    mediator.FormOpen();
            }

            foreach (var mediator in _mediators.ToList())
            {
                if (IsOpen)
                    mediator.FormOpened();
            }
        }

        /// <summary>
        /// Called by Open before the mediators, with the arguments given to Open.
        /// </summary>
        public virtual void OnOpen(params object[] args)
        {
        }

        /// <summary>
        /// The user asked to close the form (e.g. its close button); by default it closes.
        /// </summary>
        public virtual void OnClose()
        {
            Close();
        }

        /// <summary>
        /// Hides an open form: the mediators' OnFormClose, then OnFormClosed and OnClosed.
        /// </summary>
        public virtual void Close()
        {
            if (!IsOpen)
                return;

            IsOpen = false;
            foreach (var mediator in _mediators.ToList())
                mediator.FormClose();

            if (!_destroyed)
                gameObject.SetActive(false);

            foreach (var mediator in _mediators.ToList())
                mediator.FormClosed();

            OnClosed();
        }

        /// <summary>
        /// Closes without a transition; there is no transition here, so this is Close().
        /// </summary>
        public void Close(bool immediate)
        {
            Close();
        }

        public virtual void OnClosed()
        {
        }

        /// <summary>
        /// Destroys the form's GameObject after the mediators' OnDeinitialized.
        /// </summary>
        public void Destroy()
        {
            if (_destroyed)
                return;

            _destroyed = true;
            IsOpen = false;
            foreach (var mediator in _mediators.ToList())
                mediator.Deinitialize();

            Object.Destroy(gameObject);
        }

        /// <summary>
        /// Runs first in Open, before the form is shown.
        /// </summary>
        internal virtual void PrepareOpen()
        {
        }

        /// <summary>
        /// Binds the mediators on the form's GameObject not bound yet and calls their
        /// OnInitialized.
        /// </summary>
        internal void FindMediators()
        {
            foreach (var mediator in GetComponents<Mediator>())
                AddMediator(mediator);
        }

        internal void AddMediator(Mediator mediator)
        {
            if (_mediators.Contains(mediator))
                return;

            _mediators.Add(mediator);
            mediator.Bind(this);
            mediator.Initialize();
        }

        internal void RemoveMediator(Mediator mediator)
        {
            if (_mediators.Remove(mediator))
                mediator.Deinitialize();
        }

        /// <summary>
        /// UIManager has created the form: the mediators' OnRegistered.
        /// </summary>
        internal void Registered()
        {
            foreach (var mediator in _mediators.ToList())
                mediator.Register();
        }
    }
}
