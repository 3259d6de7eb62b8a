/*
 * Pause screen view. In Awake it builds its boosters panel from a prefab and hides the cheats
 * panel. Each button's *ClickedExecute method re-raises the click as an event for the mediator.
 * The events start with empty delegates, so raising one with no subscribers does not throw.
 */
using System;
using Contexts.Game;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Types;
using UI.Components;
using UnityEngine;

namespace UI.Forms
{
	[RequireComponent(typeof(FormGamePauseMediator))]
	public class FormGamePause : Form
	{
		[SerializeField] private Transform _restartButton;
		[SerializeField] private RectTransform _boostersSection;
		[SerializeField] private RectTransform _boostersPanelParent;
		[SerializeField] private UIBoostersPanel _boostersPanelPrefab;
		[SerializeField] private Transform _cheatsPanel;

		public UIBoostersPanel BoostersPanel { get; private set; }

		/// <summary>
		/// Reads activeSelf, which reports the section's own flag even while a parent is inactive.
		/// </summary>
		public bool BoostersSectionVisible
		{
			get { return _boostersSection.gameObject.activeSelf; }
			set { _boostersSection.gameObject.SetActive(value); }
		}

		public bool ShowRestartButton
		{
			// Write-only; the mediator sets it from the lives count.
			set { _restartButton.SetActive(value); }
		}
		
		public event Action ExitClicked = delegate { };
		public event Action RestartClicked = delegate { };
		public event Action ContinueClicked = delegate { };
		public event Action WinLevelCheatClicked = delegate { };

		protected override void Awake()
		{
			base.Awake();
			// The panel exists from Awake onward, and the mediator uses it in OnFormOpen.
			BoostersPanel = Instantiate(_boostersPanelPrefab, _boostersPanelParent);
			_cheatsPanel.SetActive(false);
		}

		public void ExitClickedExecute()
		{
			ExitClicked();
		}

		public void RestartClickedExecute()
		{
			RestartClicked();
		}

		public void ContinueClickedExecute()
		{
			ContinueClicked();
		}

		public void WinLevelCheatClickedExecute()
		{
			WinLevelCheatClicked();
		}
	}
}
