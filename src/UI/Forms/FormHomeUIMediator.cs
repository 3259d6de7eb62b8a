/*
 * After the home form opens, the mediator fills it with the game instance's city, segment and
 * level. It turns level button clicks into OpenLevelStartMessage.
 */
using Kernel.UI;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.GameCore;
using Contexts.Home;

namespace UI.Forms
{
    internal class FormHomeUIMediator : FormMediator<FormHomeUI>
    {
        [StaticInject]
        private static IGameInstance _gameInstance;

        protected override void OnFormOpened()
        {
            View.Init(_gameInstance.CurrentCity, _gameInstance.CurrentSegment, _gameInstance.CurrentLevel);
            // Subscribes in OnFormOpened and unsubscribes in OnFormClosed, so each open adds
            // exactly one handler.
            View.LevelButtonClicked += View_LevelButtonClicked;
        }

        protected override void OnFormClosed()
        {
            View.LevelButtonClicked -= View_LevelButtonClicked;
        }

        private void View_LevelButtonClicked()
        {
            MessageRouter.Publish(new OpenLevelStartMessage());
        }
    }
}
