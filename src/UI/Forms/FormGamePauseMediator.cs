/*
 * When the form opens, the mediator shows the restart button only if lives remain. It sets up the
 * boosters panel for the pause screen and hides the boosters section when that panel has no
 * boosters. It then subscribes to lives changes and to the form's buttons; OnFormClose removes the
 * same handlers. Exit, restart and continue clicks become ConfirmExitGameMessage,
 * ConfirmRestartGameMessage and ContinueGameMessage.
 */
using Contexts.Game;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Types;
using UI.Forms;

namespace UI.Forms
{
	public class FormGamePauseMediator : FormMediator<FormGamePause>
	{
		[StaticInject]
		private static Contexts.Game.Systems.GameSystem _gameSystem;
		[StaticInject]
		private static ICommonDataProvider _commonDataProvider;

		protected override void OnInitialized()
		{
		}

		protected override void OnFormOpen()
		{
			// Restart needs at least one life: with 0 lives the button is hidden, and with 1 or
			// more it is shown.
			View.ShowRestartButton = _commonDataProvider.Lives > 0;
			View.BoostersPanel.Init(BoosterOfferTypes.OnLevel, false, BoosterScreenId.Pause);
			// Checked after Init, so the count reflects the boosters offered for this screen.
			View.BoostersSectionVisible = View.BoostersPanel.Boosters.Count > 0;
			
			_commonDataProvider.LivesChanged += CommonDataProvider_LivesChanged;

			View.ExitClicked += View_ExitClicked;
			View.RestartClicked += View_RestartClicked;
			View.ContinueClicked += View_ContinueClicked;
			View.WinLevelCheatClicked += View_WinLevelCheatClicked;
		}

		protected override void OnFormOpened()
		{
			// Boosters are shown in OnFormOpened, after OnFormOpen has set up the panel.
			View.BoostersPanel.ShowBoosters();
		}

		protected override void OnFormClose()
		{
			// These removals mirror the subscriptions in OnFormOpen, so reopening the form adds
			// each handler only once.
			_commonDataProvider.LivesChanged -= CommonDataProvider_LivesChanged;
			
			View.ExitClicked -= View_ExitClicked;
			View.RestartClicked -= View_RestartClicked;
			View.ContinueClicked -= View_ContinueClicked;
			View.WinLevelCheatClicked -= View_WinLevelCheatClicked;
		}

		private void CommonDataProvider_LivesChanged(int lives)
		{
			// Reads the provider's Lives rather than the argument, keeping the same rule as
			// OnFormOpen.
			View.ShowRestartButton = _commonDataProvider.Lives > 0;
		}

		private void View_ExitClicked()
		{
			MessageRouter.Publish(new ConfirmExitGameMessage());
		}

		private void View_RestartClicked()
		{
			MessageRouter.Publish(new ConfirmRestartGameMessage());
		}

		private void View_ContinueClicked()
		{
			MessageRouter.Publish(new ContinueGameMessage());
		}

		private void View_WinLevelCheatClicked()
		{
		}
	}
}
