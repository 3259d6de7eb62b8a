/*
 * Mediates the level-start dialog for the game instance's current segment and level. On open it
 * puts the map provider's level number into the title, passes the level parameters to the view,
 * and sets up before-level booster offers. After opening it shows the boosters and publishes an
 * opened message. A play click publishes the chosen-level message and then the play-level message,
 * in that order. Close removes the handler and hides the boosters panel.
 */
using I2.Loc;
using UI.Messages;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using Contexts.Map;
using Contexts.Home;
using Types;

namespace UI.Forms.Contents
{
    public class FormContentLevelStartMediator : FormContentMediator<FormDialogSimple, FormContentLevelStart>
    {
        [StaticInject] private static ILevelDataProvider _levelDataProvider = null;
        [StaticInject] private static IMapDataProvider _mapDataProvider = null;
        [StaticInject] private static IGameInstance _gameInstance = null;

        protected override void OnInitialized()
        {

        }

        protected override void OnFormOpen()
        {
            var levelNumber = _mapDataProvider.GetLevelNumber(_gameInstance.CurrentSegment, _gameInstance.CurrentLevel);
            Form.SetTitle(string.Format(ScriptLocalization.LEVEL_PATTERN, levelNumber));
            var levelData = _levelDataProvider.GetLevelData(_gameInstance.CurrentSegment, _gameInstance.CurrentLevel);
            View.SetLevelTarget(levelData.Parameters);

            View.BoostersPanel.Init(BoosterOfferTypes.BeforeLevel, true, screenId: BoosterScreenId.StartLevel);
            // The boosters section is shown only when at least one booster is offered.
            View.BoostersSectionVisible = View.BoostersPanel.Boosters.Count > 0;
            View.PlayLevelEvent += View_PlayLevelEvent;
        }

        protected override void OnFormOpened()
        {
            View.BoostersPanel.ShowBoosters();
            MessageRouter.Publish(new LevelStartOpenedMessage());
        }

        protected override void OnFormClose()
        {
            View.PlayLevelEvent -= View_PlayLevelEvent;

            View.BoostersPanel.Hide();
        }

        private void View_PlayLevelEvent()
        {
            // The chosen-level message is published before the play-level message.
            MessageRouter.Publish(new PlayChosenLevelMessage());
            MessageRouter.Publish(new PlayLevelMessage());
        }
    }
}
