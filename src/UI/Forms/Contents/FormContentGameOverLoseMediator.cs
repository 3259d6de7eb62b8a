/*
 * Mediates the lose dialog. On open it sets the title, picks the game-system counter that matches
 * the level target type, passes it to the view, then initialises the boosters panel and subscribes
 * to restart clicks and booster use. Once the form has opened, it shows the boosters and publishes
 * a game-over message carrying the current game state. On close it unsubscribes and publishes an
 * exit message unless a booster was used while the dialog was open. A restart click publishes a
 * restart message.
 */
using System;
using I2.Loc;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Contexts.Game;
using Contexts.Game.Systems;
using Data;
using Types;
using UI.Behaviours;
using UI.Messages;
using Utilities;

namespace UI.Forms.Contents
{
    public class FormContentGameOverLoseMediator : FormContentMediator<FormDialogSimple, FormContentGameOverLose>
    {
        [StaticInject] private static ILevelDataProvider _levelDataProvider = null;
        [StaticInject] private static GameSystem _gameSystem = null;

        private IDisposable _usedBoosterDisp;
        /// <summary>
        /// Set by any UsedBoosterMessage while the form is open; on close it decides whether the
        /// exit message is sent.
        /// </summary>
        private bool _boosterWasUsed;

        protected override void OnInitialized()
        {
        }

        protected override void OnFormOpen()
        {
            Form.SetTitle(ScriptLocalization.GAME_LOSE);
            LevelParametersData parameters = _levelDataProvider.GetLevelParameters();
            // Stays 0 for target types without a case below. For OrderUsed with no entry for the
            // Id, TryGetValue also leaves it 0.
            int amount = 0;
            switch(parameters.Target.Type)
            {
                case LevelTargetType.Likes:
                    amount = _gameSystem.Likes;
                    break;
                case LevelTargetType.Characters:
                    amount = _gameSystem.CharactersOrderSuccess;
                    break;
                case LevelTargetType.Stars:
                    amount = _gameSystem.Stars;
                    break;
                case LevelTargetType.OrderUsed:
                    _gameSystem.OrdersUsed.TryGetValue(parameters.Target.Id, out amount);
                    break;
            }
            View.Init(parameters.Target, amount, parameters.Target.Count);
            // Reset on every open so a booster used during an earlier showing has no effect here.
            _boosterWasUsed = false;

            View.BoostersPanel.Init(BoosterOfferTypes.OnFail, screenId: BoosterScreenId.GameOver);
            // The section shows only when the panel has at least one offer and no lose booster has
            // been applied yet this game.
            View.BoostersSectionVisible = View.BoostersPanel.Boosters.Count > 0 && !_gameSystem.LoseBoosterApplied;

            View.RestartClicked += View_RestartClicked;

            _usedBoosterDisp = MessageRouter.Subscribe<UsedBoosterMessage>(msg => { _boosterWasUsed = true; });
        }

        protected override void OnFormOpened()
        {
            View.BoostersPanel.ShowBoosters();
            MessageRouter.Publish(new GameOverOpenedMessage { GameState = _gameSystem.GameState });
        }

        protected override void OnFormClose()
        {
            View.RestartClicked -= View_RestartClicked;

            // Ends the booster subscription before the flag is read, so later messages cannot
            // change the outcome.
            _usedBoosterDisp.Dispose();
            if(!_boosterWasUsed) MessageRouter.Publish(new ExitGameMessage());
        }

        private void View_RestartClicked()
        {
            MessageRouter.Publish(new RestartGameMessage());
        }
    }
}
