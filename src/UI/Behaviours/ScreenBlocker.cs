/*
 * Static access to a screen-blocking overlay: whichever instance ran Awake last becomes the shared
 * instance, and the static Enable and Disable calls forward to its mediator.
 */
using System;
using UI.Forms;
using UnityEngine;

namespace UI.Behaviours {
	public class ScreenBlocker : MonoBehaviour {
		private static ScreenBlocker _instance;
		private static ScreenBlocker Instance => _instance;
		public static bool IsInstantiated => _instance != null;
		
		[SerializeField] private FormScreenBlockerMediator _mediator;
		
		protected void Awake() {
			_instance = this;
		}

		public static void Enable() {
			Enable(false, null);
		}

		public static void Enable(bool passClick) {
			Enable(passClick, null);
		}

		/// <summary>
		/// Logs an error and does nothing if no instance has woken yet; passClick and clickCallback
		/// reach the mediator unchanged.
		/// </summary>
		public static void Enable(bool passClick, Action clickCallback) {
			if (!IsInstantiated) {
				Debug.LogError("ScreenBlocker not instantiated");
				return;
			}

			Instance._mediator.Enable(passClick, clickCallback);
		}

		/// <summary>
		/// Without an instance this returns quietly instead of logging.
		/// </summary>
		public static void Disable() {
			if (IsInstantiated) {
				Instance._mediator.Disable();
			}
		}
	}
}
