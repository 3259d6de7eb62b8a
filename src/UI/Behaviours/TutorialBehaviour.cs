/*
 * Static access to the tutorial form: Awake registers the shared instance, and Open and Close
 * forward to its mediator and raise OpenedEvent or ClosedEvent for listeners.
 */
using System;
using Components;
using UI.Forms;
using UnityEngine;

namespace UI.Behaviours {
	public class TutorialBehaviour : MonoBehaviour {
		private static TutorialBehaviour _instance;
		private static TutorialBehaviour Instance => _instance;
		public static bool IsInstantiated => _instance != null;

		[SerializeField] private FormTutorialMediator _mediator;

		public static event Action OpenedEvent;
		public static event Action ClosedEvent;

		/// <summary>
		/// The event a running tutorial state machine is given when the tutorial closes.
		/// </summary>
		public const string TUTORIAL_CLOSED = "TUTORIAL_CLOSED";

		public static bool IsOpen => Instance._mediator.View.IsOpen;
		
		protected void Awake() {
			_instance = this;
		}
        
		/// <summary>
		/// With no instance this logs an error and returns before OpenedEvent is raised.
		/// </summary>
		public static void Open(string id, Identity autoIdentity = null) {
			if (!IsInstantiated) {
				Debug.LogError("TutorialBehaviour not instantiated");
				return;
			}

			Instance._mediator.OpenTutorial(id, autoIdentity);
			OpenedEvent?.Invoke();
		}

		/// <summary>
		/// ClosedEvent fires even when no instance exists, so listeners hear the close either way.
		/// </summary>
		public static void Close() {
			if (IsInstantiated) {
				Instance._mediator.CloseTutorial();
			}
			ClosedEvent?.Invoke();
		}

		/// <summary>
		/// Raises ClosedEvent alone and leaves the tutorial form as it is.
		/// </summary>
		public static void InvokeClosedEvent() {
			ClosedEvent?.Invoke();
		}
	}
}
