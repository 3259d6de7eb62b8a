/*
 * Keeps a registry of named UI spawners. On Awake each instance stores itself in a static
 * dictionary under its serialized name, OnDestroy removes that entry, and GetInstance looks an
 * entry up. Instance methods pass spawn, position and despawn requests to this object's scene-UI
 * mediator only while its name is registered. If the name is not registered, spawn methods log an
 * error and return null, and despawn methods return quietly.
 */
using System.Collections.Generic;
using UI.Components;
using UI.Forms;
using UnityEngine;

namespace UI.Behaviours {
	public class UIElementsBehaviour : MonoBehaviour {
		/// <summary>
		/// Shared by every instance; a later object with the same name overwrites the earlier
		/// entry.
		/// </summary>
		private static Dictionary<string, UIElementsBehaviour> _instances = new Dictionary<string, UIElementsBehaviour>();

		[SerializeField] private string _name;
		[SerializeField] private FormSceneUIMediator _mediator;

		/// <summary>
		/// True while any object is registered under this name, which need not be this object.
		/// </summary>
		public bool IsInstantiated => _instances.ContainsKey(_name);

		/// <summary>
		/// Returns null for an unknown name instead of throwing.
		/// </summary>
		public static UIElementsBehaviour GetInstance(string name) {
			if (!_instances.ContainsKey(name)) {
				return null;
			}
			return _instances[name];
		}

		protected void Awake() {
			_instances[_name] = this;
		}

		/// <summary>
		/// Removes by name, so this clears the entry even if another object with the same name
		/// registered later.
		/// </summary>
		protected void OnDestroy() {
			_instances.Remove(_name);
		}

		public T Spawn<T>() where T : UIBehaviourElement {
			if (!IsInstantiated) {
				Debug.LogError("GameUIBehaviour is not instantiated");
				return null;
			}

			return _mediator.SpawnElement<T>();
		}

		public T Spawn<T>(Vector3 worldPosition) where T : UIBehaviourElement {
			if (!IsInstantiated) {
				Debug.LogError("GameUIBehaviour is not instantiated");
				return null;
			}

			return _mediator.SpawnElement<T>(worldPosition);
		}

		public T Spawn<T>(Vector3 worldPosition, System.Action callback) where T : UIBehaviourElement {
			if (!IsInstantiated) {
				Debug.LogError("GameUIBehaviour is not instantiated");
				return null;
			}

			return _mediator.SpawnElement<T>(worldPosition, callback);
		}

		public T SpawnShared<T>(string id) where T : UIBehaviourElement {
			if (!IsInstantiated) {
				Debug.LogError("GameUIBehaviour is not instantiated");
				return null;
			}

			return _mediator.SpawnSharedElement<T>(id);
		}
		
		public T SpawnShared<T>(string id, Vector3 worldPosition) where T : UIBehaviourElement {
			if (!IsInstantiated) {
				Debug.LogError("GameUIBehaviour is not instantiated");
				return null;
			}

			return _mediator.SpawnSharedElement<T>(id, worldPosition);
		}

		public void SetElementPosition<T>(T element, Vector3 worldPosition) where T : UIBehaviourElement {
			if (!IsInstantiated) {
				Debug.LogError("GameUIBehaviour is not instantiated");
				return;
			}

			_mediator.SetElementPosition<T>(element, worldPosition);
		}

		public void Despawn(GameObject gameObject) {
			if (!IsInstantiated) {
				return;
			}

			_mediator.DespawnElement(gameObject);
		}
		
		public void Despawn(UIBehaviourElement component) {
			if (!IsInstantiated) {
				return;
			}
			_mediator.DespawnElement(component);
		}

		public void DespawnAll() {
			if (!IsInstantiated) {
				return;
			}
			_mediator.DespawnAll();
		}
	}
}
