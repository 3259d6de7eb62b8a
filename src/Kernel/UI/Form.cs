using System.Collections;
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
        private System.Action _afterTransition;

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
        /// Shows the form: OnOpen(args), then the mediators' OnFormOpen and, once the open
        /// transition ends (the next frame here: no animation plays), OnFormOpened. On an open form
        /// only OnOpen(args) runs again.
        /// </summary>
        public void Open(params object[] args)
        {
            FindMediators();
            if (IsOpen)
            {
                OnOpen(args);
                return;
            }

            FinishTransition();
            IsOpen = true;
            PrepareOpen();
            gameObject.SetActive(true);

            OnOpen(args);
            foreach (var mediator in _mediators.ToList())
            {
                if (IsOpen)
                    mediator.FormOpen();
            }

            Transit(() =>
            {
                foreach (var mediator in _mediators.ToList())
                {
                    if (IsOpen)
                        mediator.FormOpened();
                }
            });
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
        /// Hides an open form: the mediators' OnFormClose, then, once the close transition ends,
        /// the form is hidden and OnFormClosed and OnClosed run.
        /// </summary>
        public virtual void Close()
        {
            if (!IsOpen)
                return;

            FinishTransition();
            IsOpen = false;
            foreach (var mediator in _mediators.ToList())
                mediator.FormClose();

            Transit(() =>
            {
                if (!_destroyed)
                    gameObject.SetActive(false);

                foreach (var mediator in _mediators.ToList())
                    mediator.FormClosed();

                OnClosed();
            });
        }

        /// <summary>
        /// Closes; when immediate, without waiting for the close transition.
        /// </summary>
        public void Close(bool immediate)
        {
            Close();
            if (immediate)
                FinishTransition();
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
            FinishTransition();
            foreach (var mediator in _mediators.ToList())
                mediator.Deinitialize();

            Object.Destroy(gameObject);
        }

        /// <summary>
        /// What follows a transition runs when it ends, on the next frame, or sooner when the form
        /// is opened, closed or destroyed again; a form in a hidden hierarchy plays none.
        /// </summary>
        private void Transit(System.Action after)
        {
            _afterTransition = after;
            if (gameObject.activeInHierarchy)
                StartCoroutine(EndTransition(after));
            else
                FinishTransition();
        }

        private IEnumerator EndTransition(System.Action after)
        {
            yield return null;
            if (_afterTransition == after)
                FinishTransition();
        }

        private void FinishTransition()
        {
            var after = _afterTransition;
            _afterTransition = null;
            after?.Invoke();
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
