/*
 * Sets up the game scene and drives it through a hierarchical state machine: on initialization it
 * registers the game, scene, status and character systems, counts the current attempt and
 * announces the context change. The machine then runs the new-items intro, the tutorial wrapper
 * and main play, and branches to the win, lose or pause screens, with shop, settings and lives
 * screens nested below them. The lose and pause branches share one settings and one shop state
 * object. The exit and restart paths both end by fading the screen and loading the map or the game
 * scene. The rest of the file declares the plain message classes that the states and scene objects
 * publish or handle through MessageRouter.
 */
using Components;
using Contexts.Cache.States;
using Contexts.Game.Components;
using Contexts.Game.Configs;
using Contexts.Game.States;
using Contexts.Game.Systems;
using Contexts.Map;
using Contexts.Map.States;
using Contexts.States;
using Contexts.Systems;
using DG.Tweening;
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Kernel.UI.Components;
using Kernel.UI.Managers;
using Services.Audio;
using Services.Data;
using Services.GameCore;
using System;
using System.Collections;
using System.Collections.Generic;
using Types;
using UI.Components.Panels;
using UI.Components.Windows;
using UI.Factories;
using UI.Templates;
using UI.Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

#pragma warning disable CS0618

namespace Contexts.Game
{
    #region Context

    /// <summary>
    /// Unity runs components with a lower execution order first, so at -1000 this context's
    /// callbacks run ahead of scripts left at the default order of 0.
    /// </summary>
    [DefaultExecutionOrder(-1000)]
    public class GameContext : LocalSceneContext
    {
        /// <summary>
        /// Static fields filled through the StaticInject attribute rather than per instance; the
        /// state machine lambdas read _gameSystem and _commonDataProvider only when their messages
        /// arrive.
        /// </summary>
        [StaticInject] private static IGameInstance         _gameInstance;
        [StaticInject] private static GameSystem            _gameSystem;
        [StaticInject] private static ITutorialService      _tutorialService;
        [StaticInject] private static ICommonDataProvider   _commonDataProvider;

        /// <summary>
        /// Created at the end of OnInitialized and disposed in StopContext through a
        /// null-conditional call, so stopping a context that never created it does nothing.
        /// </summary>
        private GameAnalyticsHandler _analyticsHandler;

        protected override void OnInitialized()
        {
            // Each system is registered as a singleton with the locator before PrepareContext is
            // called.
            Locator.RegisterSingleton<GameSystem>();
            Locator.RegisterSingleton<GameSceneSystem>();
            Locator.RegisterSingleton<GameStatusSystem>();

            Locator.RegisterSingleton<CharactersSystem>();
            Locator.RegisterSingleton<PodiumCharactersSystem>();
            Locator.RegisterSingleton<CharactersNavigationSystem>();
            Locator.RegisterSingleton<CharacterOrdersSystem>();

            PrepareContext();
            
            // CurrentContext still holds the previous context here. Entering from another context
            // resets the count, while reloading the game scene through RestartGame keeps it at
            // Game and adds one. For example, map to game gives attempt 1, and two restarts after
            // that give attempt 3.
            if (_gameInstance.CurrentContext != ContextId.Game)
            {
                _gameInstance.CurrentGameAttempt = 1;
            }
            else
            {
                _gameInstance.CurrentGameAttempt++;
            }
            
            // Published before CurrentContext is overwritten on the next line, so From reports the
            // context being left rather than Game.
            MessageRouter.Publish(new ContextChangedMessage{ Current = ContextId.Game.ToString(), From = _gameInstance.CurrentContext.ToString()});
            _gameInstance.CurrentContext = ContextId.Game;
            
            _analyticsHandler = new GameAnalyticsHandler();
        }

        protected override void StartContext()
        {
            var gameInstance = Locator.Resolve<IGameInstance>();
            // Reports the city, segment, level and attempt number that OnInitialized has already
            // updated.
            Debug.LogFormat("Start GameContext, City: {0}, Segment: {1}, Level: {2}, Attempt: {3}",
                            gameInstance.CurrentCity, gameInstance.CurrentSegment, gameInstance.CurrentLevel, gameInstance.CurrentGameAttempt);
            // Starts the machine at Root, whose Enter action pushes NewItems, so the new-items
            // screen is always the first active state.
            FSM.Run("Root");
            
            // The fade-out comes after the machine has started, so the scene is revealed with the
            // first state already entered.
            ScreenFader.FadeOut();
            
            MessageRouter.Publish(new GameStartMessage());
        }

        protected override void StopContext()
        {
            // The null-conditional call skips disposal when the handler was never created.
            _analyticsHandler?.Dispose();
        }

        /// <summary>
        /// Builds the state tree. Each State call opens a state, and its matching End closes it, so
        /// the next State becomes a sibling rather than a child. PushState keeps the current state
        /// and enters a child, PopState returns to it, and ChangeState replaces the current state
        /// with a sibling.
        /// </summary>
        protected override RootState BuildStateMachine()
        {
            var rootState = new GameRootState();
            var newItemsState = new GameNewItemsState();
            var mainState = new GameMainState();
            var gameOverWinState = new GameOverWinState();
            var gameOverLoseState = new GameOverLoseState();
            var gamePauseState = new GamePauseState();
            // Both tutorial states come from the tutorial service and are called through ?. in the
            // Tutorial Update, so a null result is skipped each tick.
            var gameTutorState = _tutorialService.CreateTutorial(TutorialScopes.Game);
            var sharedTutorState = _tutorialService.CreateTutorial(TutorialScopes.GameShared);
            var shopState = new ShopState();
            var settingsState = new SettingsState();
            var livesStatusState = new MapLivesStatusState();
            var livesWarningState = new GameLivesWarningState();

            // The machine is named GameContext. Root contains NewItems and Tutorial, and the
            // states for main play, game over, pause, exit and restart are all nested under
            // Tutorial.
            return new StateMachineBuilder("GameContext")
                  .State("Root", rootState).Enter(s => s.PushState("NewItems"))
                      .State("NewItems", newItemsState).Message<GameNewItemsCompleteMessage>((s, arg) => s.ChangeState("Tutorial")).End()
                      .State("Tutorial", gameTutorState, sharedTutorState)
                          .Update(state =>
                          {
                              // Runs every tick while Tutorial or any of its children is active,
                              // so tutorial logic keeps updating during main play and on the pause
                              // and game-over screens.
                              gameTutorState?.Update();
                              sharedTutorState?.Update();
                          }) 
                          .Enter(s => s.PushState("Main"))
                          .State("Main", mainState).Message<GameOverMessage>((s, args) => s.ChangeState(mainState.ProcessGameOver(args)))
                                                   .Message<GamePauseMessage>((s, args) => s.ChangeState("GamePause")).End()
                          .State("GameOverWin", gameOverWinState)
                              .Enter(s =>
                              {
                                  // Mutes the playlist while the win screen is shown and unmutes
                                  // it in Exit. The lose screen below does the same.
                                  MessageRouter.Publish(new SetupPlaylistMessage{ Mute = true });
                              })
                              .Exit(s =>
                              {
                                  MessageRouter.Publish(new SetupPlaylistMessage{ Mute = false });
                              })
                              .Message<ExitGameMessage>((s, args) => s.ChangeState("ExitGame")).End()                      
                          .State("GameOverLose", gameOverLoseState)                      
                              .Enter(s =>
                              {
                                  MessageRouter.Publish(new SetupPlaylistMessage{ Mute = true });
                              })
                              .Exit(s =>
                              {
                                  MessageRouter.Publish(new SetupPlaylistMessage{ Mute = false });
                              })                      
                              .Message<ExitGameMessage>((s, args) => s.ChangeState("ExitGame"))
                              .Message<UsedBoosterMessage>((s, args) =>
                              {
                                  // A booster bought on the lose screen is applied with the
                                  // default arguments, and mainState.RunPlaying is called before
                                  // the change back to Main.
                                  _gameSystem.ApplyBooster(args.Id);
                                  mainState.RunPlaying();
                                  s.ChangeState("Main");
                              })
                              .Message<RestartGameMessage>((s, args) =>
                              {
                                  // Restarting from the lose screen needs at least one life. With
                                  // Lives at 0, LivesStatus is pushed instead, and it pops back
                                  // here on NoLivesResolvedMessage or BackMessage. No life is
                                  // taken on this path.
                                  if (_commonDataProvider.Lives > 0)
                                  {
                                      s.ChangeState("RestartGame");
                                  }
                                  else
                                  {
                                      s.PushState("LivesStatus");                                
                                  }
                              }).Message<OpenShopGoldMessage>((s, args) =>
                              {
                                  // Shop and Settings are children of the lose state. They swap
                                  // with each other through ChangeState, so BackMessage in either
                                  // of them pops straight back to GameOverLose.
                                  s.PushState("Shop");                            
                              })
                              .Message<OpenSettingsMessage>((s, msg) =>
                              {
                                  s.PushState("Settings");                                
                              })
                              .State("Settings", settingsState).Message<BackMessage>((s, args) => s.PopState())
                                                               .Message<OpenShopGoldMessage>((s, args) => s.ChangeState("Shop")).End()
                              .State("Shop", shopState)
                                  .Message<BuyIAPMessage>((s, args) => shopState.BuyIAP(args))
                                  .Message<BuyLivesMessage>((s, args) => shopState.BuyLives(args))
                                  .Message<BackMessage>((s, args) => s.PopState())
                                  .Message<OpenSettingsMessage>((s, args) => s.ChangeState("Settings")).End()           
                              .State("LivesStatus", livesStatusState)
                                  .Message<BuyLivesMessage>((s, msg) => livesStatusState.BuyLives(msg))
                                  .Message<OpenShopGoldMessage>((s, msg) => s.ChangeState("Shop"))
                                  .Message<OpenSettingsMessage>((s, msg) => s.ChangeState("Settings"))
                                  .Message<NoLivesResolvedMessage>((s, msg) => s.PopState())
                                  .Message<BackMessage>((s, msg) => s.PopState())
                                  .End()
                          .End()  
                          .State("GamePause", gamePauseState)
                              .Message<ConfirmExitGameMessage>((s, msg) => 
                              { 
                                  // The flag is set before LivesWarning is pushed because the
                                  // ConfirmOkMessage handler reads it to choose between quitting
                                  // and restarting. The restart confirmation below clears it.
                                  livesWarningState.IsExitGame = true; 
                                  s.PushState("LivesWarning");
                              })                  
                              .Message<ConfirmRestartGameMessage>((s, msg) => 
                              { 
                                  livesWarningState.IsExitGame = false; 
                                  s.PushState("LivesWarning");
                              }) 
                              .Message<ExitGameMessage>((s, args) => s.ChangeState("ExitGame"))
                              .Message<RestartGameMessage>((s, args) => s.ChangeState("RestartGame"))
                              .Message<ContinueGameMessage>((s, msg) => s.ChangeState("Main"))
                              .Message<UsedBoosterMessage>((s, args) =>
                              {
                                  // From pause the booster is applied with false as its second
                                  // argument, and RunPlaying is not called before returning to
                                  // Main, unlike the lose-screen path.
                                  _gameSystem.ApplyBooster(args.Id, false);
                                  s.ChangeState("Main");
                              })
                              .Message<OpenShopGoldMessage>((s, args) => s.PushState("Shop"))
                              .Message<OpenSettingsMessage>((s, args) => s.PushState("Settings"))
                              .State("Settings", settingsState).Message<BackMessage>((s, args) => s.PopState())
                                                               .Message<OpenShopGoldMessage>((s, args) => s.ChangeState("Shop")).End()
                              .State("Shop", shopState)
                                  .Message<BuyIAPMessage>((s, args) => shopState.BuyIAP(args))
                                  .Message<BuyLivesMessage>((s, args) => shopState.BuyLives(args))    
                                  .Message<BackMessage>((s, args) => s.PopState())
                                  .Message<OpenSettingsMessage>((s, args) => s.ChangeState("Settings")).End()    
                              .State("LivesWarning", livesWarningState)
                                  .Message<ConfirmOkMessage>((s, msg) =>
                                  {
                                      // Confirming costs one life, with no lower bound checked
                                      // here. The pop comes before the publishes, so GamePause is
                                      // current again when it receives ExitGameMessage or
                                      // RestartGameMessage and maps them to ExitGame or
                                      // RestartGame.
                                      _commonDataProvider.Lives--;
                                      s.PopState();
                                      if (livesWarningState.IsExitGame)
                                      {                                
                                          //Resolve and send analytics event
                                          MessageRouter.Publish(new LevelQuitMessage());
                                          // LevelQuitMessage is published before the exit message,
                                          // so its handlers run before the scene change starts.
                                          MessageRouter.Publish(new ExitGameMessage());
                                      }
                                      else
                                      {
                                          //Resolve and send analytics event
                                          MessageRouter.Publish(new LevelRestartMessage());
                                          // The restart path mirrors the exit path, with
                                          // LevelRestartMessage published ahead of
                                          // RestartGameMessage.
                                          MessageRouter.Publish(new RestartGameMessage());
                                      }
                                  })
                                  .Message<ConfirmCancelMessage>((s, msg) => s.PopState()).End()                                   
                          .End()
                          .State("ExitGame")
                              .Enter(s => EndGame(Scenes.Map)).End()
                          .State("RestartGame")
                              .Enter(s => EndGame(Scenes.Game)).End()
                      .End()
                  .End()
                  .Build();
        }
        
        protected void OnApplicationPause(Boolean pauseStatus)
        {
        }

        /// <summary>
        /// Entered from the ExitGame state with the map scene and from the RestartGame state with
        /// the game scene. Loading the game scene again makes the next OnInitialized see
        /// CurrentContext equal to Game and increase the attempt count.
        /// </summary>
        private void EndGame(string sceneToLoad)
        {
            // The scene load runs in the fade-in completion callback, so the switch happens only
            // once the screen is covered.
            ScreenFader.FadeIn(() =>
            {
                KernelApplication.LoadScene(sceneToLoad);
            });
        }
    }

    #endregion

    #region Interface messages

    /// <summary>
    /// Published at the end of StartContext, after the state machine is running.
    /// </summary>
    public class GameStartMessage
    {
    }

    /// <summary>
    /// Handled only in Main, where mainState.ProcessGameOver turns the message into the name of the
    /// next state to change to.
    /// </summary>
    public class GameOverMessage
    {
        public GameState GameState { set; get; }        
    }

    public class GameConditionFailedMessage
    {
        public String FailedId { set; get; }
        public Identity FailedIdentity { set; get; }        
    }
    
    public class GameCompleteMessage
    {
    }

    public class ProceedGameOverMessage
    {
    }

    /// <summary>
    /// Handled by GameOverLose, which checks lives first, and by GamePause, which changes state
    /// directly. LivesWarning publishes it after a life has been spent.
    /// </summary>
    public class RestartGameMessage
    {
    }

    /// <summary>
    /// Makes GamePause clear IsExitGame and push LivesWarning, so the restart is held until
    /// ConfirmOkMessage or ConfirmCancelMessage arrives.
    /// </summary>
    public class ConfirmRestartGameMessage
    {
    }

    public class GamePauseMessage
    {
    }

    /// <summary>
    /// Moves GameOverWin, GameOverLose or GamePause to ExitGame, which loads the map scene.
    /// </summary>
    public class ExitGameMessage
    {
    }

    /// <summary>
    /// Published together with ExitGameMessage only after the player confirms spending a life to
    /// quit.
    /// </summary>
    public class LevelQuitMessage
    {
    }

    public class LevelRestartMessage
    {
    }

    /// <summary>
    /// Makes GamePause set IsExitGame and push LivesWarning before any exit takes place.
    /// </summary>
    public class ConfirmExitGameMessage
    {
    }

    /// <summary>
    /// Returns from GamePause to Main with no booster applied.
    /// </summary>
    public class ContinueGameMessage
    {
    }

    public class CharacterStateChangedMessage
    {
        public Character    Character { set; get; }
        public CharacterState  State { set; get; }        
    }

    public class UseOrderMessage
    {
        public String OrderId { set; get; }
    }

    public class CharacterUsedOrderMessage
    {
        public Character        Character { set; get; }
        public String              OrderId { set; get; }        
    }

    public class CharacterOrdersShownMessage
    {
        public Character        Character { set; get; }
        public List<String>        Orders { set; get; }        
    }
    
    #endregion

    #region Scene messages

    public class BonusLikesMessage
    {
        public Int32        DeltaCount { set; get; }
        public Int32        TotalCount { set; get; }
    }
    
    public class ShownNewEntityMessage
    {
        public SceneEntity  Entity { set; get; }
    }

    public class EntityConsumeMessage
    {
        public SceneEntity  Entity { set; get; }
        public String    ProductId { set; get; }  
        public Boolean      Success { set; get; }         
    }

    public class EntityWorkStartMessage
    {
        public SceneEntity  Entity { set; get; }
    }
    
    public class EntityWorkCompleteMessage
    {
        public SceneEntity  Entity { set; get; }
    }

    public class EntityDangerStartMessage
    {
        public SceneEntity  Entity { set; get; }
    }

    public class EntityDangerProgressChangedMessage
    {
        public SceneEntity  Entity { set; get; }
        public Single      Progress { set; get; }        
    }

    public class EntityBrokenMessage
    {
        public SceneEntity  Entity { set; get; }
    }

    public class EntityUseMessage
    {
        public SceneEntity  Entity { set; get; }
        public String        OrderId { set; get; }  
        public Boolean      Success { set; get; }          
    }

    public class EntityBeginInteractMessage
    {
        public SceneEntity  Entity { set; get; }
        public String        OrderId { set; get; }  
        public CharacterInteractState InteractState { set; get; }        
    }

    public class EntityEndInteractMessage
    {
        public SceneEntity  Entity { set; get; }
    }    
   
    public class FactoryEntityPointerDownMessage
    {
        public FactoryEntity  FactoryEntity { set; get; }
    }

    public class FactoryEntityWorkMessage
    {
        public FactoryEntity  FactoryEntity { set; get; }
    }

    public class FactoryEntityCompleteMessage
    {
        public FactoryEntity  FactoryEntity { set; get; }
    }
    
    public class FactorySelectorShownMessage
    {
        public IEnumerable<String>   Items { set; get; }
    }    
  
    public class FactoryDraftShownMessage
    {
        public FactoryEntity  FactoryEntity { set; get; }
    }

    public class FactoryResetSelectorStateMessage
    {
        public Boolean  Force { set; get; }
    }
    
    public class RefillEntityPointerDownMessage
    {
        public RefillEntity RefillEntity { set; get; }
    }
    
    public class HolderEntityPointerDownMessage
    {
        public HolderEntity  HolderEntity { set; get; }
    }
    
    public class HolderEntityCleanupCompleteMessage
    {
        public HolderEntity  HolderEntity { set; get; }
    }

    public class HolderEntityAddedProductMessage
    {
        public HolderEntity  HolderEntity { set; get; }
        public String          ProductId { set; get; }           
    }

    public class HolderEntityDropCompleteMessage
    {
        public HolderEntity  HolderEntity { set; get; }
        public String          ProductId { set; get; }           
    }    
    
    public class BoosterStateChangedMessage
    {
        public LevelBoosterBase   Booster { set; get; }
        public LevelBoosterStates   State { set; get; }        
    }  
    
    /// <summary>
    /// Sent with a callback instead of a return value, so whichever object handles it reports
    /// success or failure by invoking ResultCallback.
    /// </summary>
    public class UseComponentMessage
    {
        public String          ComponentId { set; get; }        
        public Action<Boolean> ResultCallback { set; get; }
    }  
    #endregion

    #region State messages

    public class GameOverOpenedMessage
    {
        public GameState GameState { set; get; }        
    }  

    /// <summary>
    /// The only message NewItems handles. It changes NewItems to Tutorial, and Tutorial's Enter
    /// then pushes Main.
    /// </summary>
    public class GameNewItemsCompleteMessage
    {
    }    
    #endregion

    #region Event messages

    public class UnlockLevelEntityMessage
    {
        public String           Id { set; get; }
        public Int32         Level { set; get; }        
    }  
    #endregion

    public class GameEventNames
    {
    }

    /// <summary>
    /// Unity delivers a pointer-down to the nearest object in the hierarchy that implements the
    /// handler, so this empty method takes presses on the object and its parents never receive
    /// them.
    /// </summary>
    public class GameSceneBehaviour : MonoBehaviour, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
        }
    }
}
