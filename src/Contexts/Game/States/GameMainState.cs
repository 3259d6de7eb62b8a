/*
 * Runs the playing phase of a level. Start initialises the game, navigation, character and order
 * systems in that order, subscribes to bonus messages, runs the level status system and hooks its
 * win and lose conditions. When either condition finishes, the characters are stopped and sent to
 * their goals, the game state is set and a GameOverMessage is published. ProcessGameOver then
 * records the result and returns the name of the next state, and OnDestroy drops the subscriptions
 * and terminates the conditions.
 */
using Contexts.Game.Systems;
using DarkTonic.MasterAudio;
using I2.Loc;
using Kernel.ErrorHandling;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using UI.Components;
using UI.Popups;
using UnityEngine;
using UnityEngine.Assertions;
using Data;
using System;
using UI.Behaviours;
using UniRx;

namespace Contexts.Game.States
{
    public class GameMainState : MonoBehaviour
    {
        [StaticInject]
        private static GameSystem _gameSystem;
        [StaticInject]
        private static GameStatusSystem _gameStatusSystem;
        [StaticInject]
        private static CharactersSystem _charactersSystem;
        [StaticInject]
        private static CharacterOrdersSystem _characterOrdersSystem;
        [StaticInject]
        private static IGameInstance _gameInstance;
        [StaticInject]
        private static ILevelDataProvider _levelDataProvider;
        [StaticInject]
        private static CharactersNavigationSystem _charactersNavigationSystem;
        [StaticInject]
        private static IMapDataProvider _mapDataProvider;
        [StaticInject]
        private static IPlayerSaves _playerSaves;
        [StaticInject]
        private static IEntitiesDataProvider _entitiesDataProvider;

        /// <summary>
        /// Holds the bonus subscription made in Start; OnDestroy disposes it so the handler stops
        /// after this object is gone.
        /// </summary>
        private CompositeDisposable _disposable;
        private LevelParametersData _levelParametersData;
        private UIBonus _uiBonus;
        private const float NewEntitiesAnimDelay = 1f;

        private UIElementsBehaviour _uiElementsBehaviour;

        protected void Awake()
        {
            _uiElementsBehaviour = UIElementsBehaviour.GetInstance("GameUI");
            // The bonus widget is spawned into the GameUI elements and despawned from the same
            // behaviour in OnDestroy.
            _uiBonus = _uiElementsBehaviour.Spawn<UIBonus>();
        }

        protected void Start()
        {
            _levelParametersData = _levelDataProvider.GetLevelParameters();

            _gameSystem.Init();
            _charactersNavigationSystem.Init();
            _charactersSystem.Init();
            _characterOrdersSystem.Init();

            _disposable = new CompositeDisposable();
            MessageRouter.Subscribe<BonusLikesMessage>(BonusLikesHandler)
                .AddTo(_disposable);

            // Run comes before the hooks below, which read LevelCondition and LevelLoseCondition
            // right after it; the lose condition is optional and is hooked only when present.
            _gameStatusSystem.Run(_levelParametersData);
            _gameStatusSystem.LevelCondition.FinishedEvent += LevelCondition_FinishedEvent;
            if (_gameStatusSystem.LevelLoseCondition != null)
                _gameStatusSystem.LevelLoseCondition.FinishedEvent += LevelLoseCondition_FinishedEvent;

            // Play starts only after every hook is in place, so a condition that finishes
            // immediately is still handled.
            RunPlaying();
        }

        protected void OnDestroy()
        {
            // _disposable is created in Start, so it is still null if the object is destroyed
            // before Start runs; the ?. covers that case.
            _disposable?.Dispose();

            if (_uiElementsBehaviour != null)
                _uiElementsBehaviour.Despawn(_uiBonus);

            if (_gameStatusSystem != null)
            {
                if (_gameStatusSystem.LevelTarget != null)
                {
                    _gameStatusSystem.LevelCondition.FinishedEvent -= LevelCondition_FinishedEvent;
                    _gameStatusSystem.LevelTarget.Terminate();
                }

            if (_gameStatusSystem.LevelCondition != null)
                _gameStatusSystem.LevelCondition.Terminate();

            if (_gameStatusSystem.LevelLoseCondition != null)
            {
                _gameStatusSystem.LevelLoseCondition.FinishedEvent -= LevelLoseCondition_FinishedEvent;
                _gameStatusSystem.LevelLoseCondition.Terminate();
            }
        }
    }

    protected void Update()
    {
            _gameSystem.Update();
            _charactersSystem.Update();
        }

        private void LevelCondition_FinishedEvent()
        {
            _charactersSystem.StopCharacters();
            _charactersSystem.ForceMoveToGoalCharacters();
            
            bool isLost = _gameStatusSystem.LevelLoseCondition != null && _gameStatusSystem.LevelLoseCondition.IsFinished;
            // The result is Win only when the target succeeded and the optional lose condition has
            // not finished; for example, IsSuccess true with a finished lose condition gives Lose.
            _gameSystem.GameState = _gameStatusSystem.LevelTarget.IsSuccess && !isLost ? Types.GameState.Win : Types.GameState.Lose;
            // send failed ids
            if (_gameSystem.GameState == Types.GameState.Lose)
            {
                // On a loss, the failing condition's id and identity are published before
                // GameOverMessage, so listeners receive the cause first.
                MessageRouter.Publish(new GameConditionFailedMessage
                {
                    FailedId = _gameStatusSystem.LevelCondition.FailedId,
                    FailedIdentity = _gameStatusSystem.LevelCondition.FailedIdentity
                });
            }

            MessageRouter.Publish(new GameOverMessage { GameState = _gameSystem.GameState });
        }

        /// <summary>
        /// Unlike the main condition, this handler also sets StopTimer and always ends in Lose
        /// without checking the level target.
        /// </summary>
        private void LevelLoseCondition_FinishedEvent()
        {
            _charactersSystem.StopCharacters();
            _charactersSystem.ForceMoveToGoalCharacters();

            _gameSystem.StopTimer = true;
            _gameSystem.GameState = Types.GameState.Lose;
            MessageRouter.Publish(new GameOverMessage { GameState = _gameSystem.GameState });
        }

        private void BonusLikesHandler(BonusLikesMessage args)
        {
            if (_uiBonus != null)
                _uiBonus.ShowBonus(args.TotalCount);
        }

        /// <summary>
        /// A win completes the level on the map, grants rewards (passing the replay flag) and saves
        /// to the cloud; a loss only saves. The returned string names the next state, and any other
        /// GameState throws ArgumentOutOfRangeException.
        /// </summary>
        public string ProcessGameOver(GameOverMessage msg)
        {
            switch (msg.GameState)
            {
                case Types.GameState.Win:
                    var currentSegment = _gameInstance.CurrentSegment;
                    var currentLevel = _gameInstance.CurrentLevel;

                    _mapDataProvider.CompleteLevel(currentSegment, currentLevel);

                    _levelDataProvider.GiveRewards(_gameSystem.IsReplayLevel, currentSegment, currentLevel);

                    _playerSaves.SaveToCloud();
                    
                    return "GameOverWin";

                case Types.GameState.Lose:
                    _playerSaves.SaveToCloud();
                    return "GameOverLose";

                default:
                    throw new ArgumentOutOfRangeException(nameof(msg), msg.GameState, null);
            }
        }

        /// <summary>
        /// Resets the game state to Play, clears StopTimer, starts the characters and restarts the
        /// status system. It is public, so play can be resumed this way as well as from Start.
        /// </summary>
        public void RunPlaying()
        {
            _gameSystem.GameState = Types.GameState.Play;
            _gameSystem.StopTimer = false;
            _charactersSystem.StartCharacters();
            _gameStatusSystem.Restart();
        } 
    }
}
