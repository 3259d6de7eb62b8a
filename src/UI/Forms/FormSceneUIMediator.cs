/*
 * Exposes the scene UI form's spawn, position and despawn operations through the mediator,
 * forwarding each call to the view unchanged. It calls the view's Initialize once the mediator is
 * initialized.
 */
using System;
using Kernel.UI;
using Kernel.HSM;
using Kernel.ServiceLocator;
using UI.Components;
using UnityEngine;

namespace UI.Forms
{
    internal class FormSceneUIMediator : FormMediator<FormSceneUI>
    {
        protected override void OnInitialized()
        {
            View.Initialize();
        }

        /// <summary>
        /// Like the view, returns null when no prefab of type T can be loaded.
        /// </summary>
        public T SpawnElement<T>() where T : UIBehaviourElement
        {
            return View.SpawnElement<T>();
        }

        public T SpawnElement<T>(Vector3 worldPosition) where T : UIBehaviourElement
        {
            return View.SpawnElement<T>(worldPosition);
        }

        public T SpawnElement<T>(Vector3 worldPosition, Action callback) where T : UIBehaviourElement
        {
            return View.SpawnElement<T>(worldPosition, callback);
        }

        /// <summary>
        /// Returns the same instance for an id until that element is despawned through the
        /// component overload.
        /// </summary>
        public T SpawnSharedElement<T>(string id) where T : UIBehaviourElement
        {
            return View.SpawnSharedElement<T>(id);
        }

        public T SpawnSharedElement<T>(string id, Vector3 worldPosition) where T : UIBehaviourElement
        {
            return View.SpawnSharedElement<T>(id, worldPosition);
        }

        public void SetElementPosition<T>(T element, Vector3 worldPosition) where T : UIBehaviourElement
        {
            View.SetElementPosition(element, worldPosition);
        }

        /// <summary>
        /// Despawns only pooled objects and leaves the view's tracking untouched.
        /// </summary>
        public void DespawnElement(GameObject gameObject)
        {
            View.DespawnElement(gameObject);
        }

        /// <summary>
        /// Also forgets any shared id bound to the element, so that id spawns a new element next
        /// time.
        /// </summary>
        public void DespawnElement(UIBehaviourElement component)
        {
            View.DespawnElement(component);
        }

        /// <summary>
        /// Hides every tracked element and clears tracking at once, including shared ids.
        /// </summary>
        public void DespawnAll()
        {
            View.DespawnAll();
        }
    }
}
