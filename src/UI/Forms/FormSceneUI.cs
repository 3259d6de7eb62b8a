/*
 * Places pooled UI elements over world positions. Prefabs are loaded by type name from Resources
 * and cached per type, then spawned with LeanPool under the elements container at the point
 * projected from the world position. Every spawn is tracked so DespawnAll can hide and return it.
 * Shared elements are keyed by a string id, so repeated requests get one instance until it is
 * despawned. Despawning hides an element first and returns it to the pool from the hide callback.
 */
using System;
using System.Collections.Generic;
using Kernel.UI;
using Kernel.HSM;
using UI.Forms;
using UnityEngine;
using UI.Components;
using Lean.Pool;

namespace UI.Forms
{
    [RequireComponent(typeof(FormSceneUIMediator))]
    public class FormSceneUI : Form
    {
        [SerializeField]
        private RectTransform _elementsContainer;

        /// <summary>
        /// Prefab cache per element type; only successful loads are stored, so a missing prefab is
        /// looked up again on each spawn.
        /// </summary>
        private Dictionary<Type, UIBehaviourElement> _elements = new Dictionary<Type, UIBehaviourElement>();
        /// <summary>
        /// Elements spawned through SpawnElement, removed once their hide finishes or all at once
        /// in DespawnAll.
        /// </summary>
        private HashSet<UIBehaviourElement> _spawnedElements = new HashSet<UIBehaviourElement>();
        /// <summary>
        /// Maps a caller's id to the one live element for it.
        /// </summary>
        private Dictionary<string, UIBehaviourElement> _spawnedSharedElements = new Dictionary<string, UIBehaviourElement>();

        public void Initialize()
        {
        }

        public T SpawnElement<T>() where T : UIBehaviourElement
        {
            // Uses the world origin, which CalcScreenPosition projects like any other point.
            return SpawnElement<T>(Vector3.zero);
        }

        public T SpawnElement<T>(Vector3 worldPosition) where T : UIBehaviourElement
        {
            return SpawnElement<T>(worldPosition, null);
        }

        public T SpawnElement<T>(Vector3 worldPosition, Action callback) where T : UIBehaviourElement
        {
            UIBehaviourElement prefab = GetElement<T>();
            if (prefab == null)
            {
                // A missing prefab logs an error and yields null, so callers must handle a null
                // element.
                Debug.LogError("UIBehaviourElement not exists: " + typeof(T).Name);
                return null;
            }

            Vector2 localPoint = CalcScreenPosition(worldPosition);
            T element = LeanPool.Spawn(prefab, localPoint, Quaternion.identity, _elementsContainer) as T;
            _spawnedElements.Add(element);
            // The callback is handed to Show, not run here.
            element.Show(callback);

            return element;
        }

        public T SpawnSharedElement<T>(string id) where T : UIBehaviourElement
        {
            return SpawnSharedElement<T>(id, Vector3.zero);
        }

        public T SpawnSharedElement<T>(string id, Vector3 worldPosition) where T : UIBehaviourElement
        {
            UIBehaviourElement element = null;
            // A new element is spawned only for an unknown id. Example: two calls with id "coins"
            // return the same element, and the second call's worldPosition is ignored.
            if (!_spawnedSharedElements.TryGetValue(id, out element))
            {
                element = SpawnElement<T>(worldPosition);
                _spawnedSharedElements.Add(id, element);
            }

            // The element is stored as the base type; asking for a different T under the same id
            // makes the cast return null.
            return element as T;
        }

        public void SetElementPosition<T>(T element, Vector3 worldPosition) where T : UIBehaviourElement
        {
            // Uses the same projection as spawning, so a moved element lines up as if it had been
            // spawned at the new position.
            element.transform.localPosition = CalcScreenPosition(worldPosition);
        }

        public void DespawnElement(GameObject gameObject)
        {
            // Acts only on objects that have a live LeanPool link; any other object is left alone.
            if (LeanPool.Links != null && LeanPool.Links.ContainsKey(gameObject) && LeanPool.Links[gameObject] != null)
            {
                var element = gameObject.GetComponent<UIBehaviourElement>();
                if (element != null)
                {
                    // This overload returns the object to the pool after Hide and leaves
                    // _spawnedElements and the shared-id map as they are.
                    element.Hide(() => LeanPool.Despawn(gameObject));
                }
                else
                {
                    LeanPool.Despawn(gameObject);
                }
            }
        }

        public void DespawnElement(UIBehaviourElement component)
        {
            // Requires a live LeanPool link for the element's game object; otherwise the call does
            // nothing.
            if (component != null && component.gameObject != null && LeanPool.Links != null && LeanPool.Links.ContainsKey(component.gameObject) && LeanPool.Links[component.gameObject] != null)
            {
                if (component != null)
                {
                    // A shared element is forgotten at once, so its id spawns a fresh one.
                    foreach (var shared in _spawnedSharedElements)
                    {
                        if (shared.Value == component)
                        {
                            _spawnedSharedElements.Remove(shared.Key);
                            break;
                        }
                    }

                    // Removal from _spawnedElements waits until Hide completes, together with the
                    // return to the pool.
                    component.Hide(() => { LeanPool.Despawn(component.gameObject); _spawnedElements.Remove(component); });
                }
                else
                {
                    LeanPool.Despawn(component.gameObject);
                }
            }
        }

        public void DespawnAll()
        {
            // Works on a snapshot, because each hide callback removes its element from
            // _spawnedElements; iterating the set directly could change it mid-loop if a callback
            // runs at once.
            Queue<UIBehaviourElement> elements = new Queue<UIBehaviourElement>(_spawnedElements);

            while (elements.Count > 0)
            {
                DespawnElement(elements.Dequeue());
            }

            // Clears tracking at once, so elements whose hide is still running are no longer
            // listed.
            _spawnedElements.Clear();
            _spawnedSharedElements.Clear();
        }

        private Vector2 CalcScreenPosition(Vector3 worldPosition)
        {
            Vector2 localPoint;
            // With a null camera, WorldToScreenPoint keeps the point's x and y, and the null
            // camera in the next call suits a screen-space overlay canvas.
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(null, worldPosition);
            // On failure it only logs a warning; the element is still placed at whatever point the
            // call returned.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_elementsContainer, screenPoint, null, out localPoint))
            {
                Debug.LogWarning("Bad position: " + worldPosition);
            }

            return localPoint;
        }

        private T GetElement<T>() where T : UIBehaviourElement
        {
            if (_elements.TryGetValue(typeof(T), out var element))
            {
                return element as T;
            }

            // Example: a type named CoinPopup loads the prefab at UI/UIElements/CoinPopup.
            var prefab = Resources.Load<T>("UI/UIElements/" + typeof(T).Name);
            if (prefab != null)
            {
                _elements.Add(typeof(T), prefab);
            }
            return prefab;
        }
    }
}
