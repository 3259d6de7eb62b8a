/*
 * Base for tutorial states, each owning a nested state machine built by the subclass and named
 * after the concrete type. The machine is built in Awake, run from Root on enter, ticked each
 * Update and terminated on destroy. While the state is entered, closing a tutorial popup triggers
 * TUTORIAL_CLOSED on the machine. Exiting unhooks that event, sets MonoBehaviourFSM.DisableInput
 * back to false and disables the screen blocker, so a tutorial step that blocked input does not
 * leave it blocked.
 */
using System;
using Components;
using DG.Tweening;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.Data;
using Services.GameCore;
using UI.Behaviours;

namespace Contexts.States
{
    public abstract class TutorialBaseState
    {
        [StaticInject]
        protected static ITutorialService _tutorialService;

        [StaticInject]
        protected static IGameInstance _gameInstance;

        [StaticInject]
        protected static Contexts.Game.Systems.CharactersSystem _charactersSystem;

        [StaticInject]
        protected static Contexts.Game.Systems.GameSystem _gameSystem;

        protected RootState _stateMachine;

        protected abstract RootState CreateStateMachine(string stateMachineName);

        public bool IsAnyTutorActive => TutorialBehaviour.IsOpen;

        protected void Awake()
        {
            // Built before OnInitialized runs, so subclasses can already use _stateMachine there.
            _stateMachine = CreateStateMachine(this.GetType().Name);

            OnInitialized();
        }

        protected virtual void OnEnter()
        {
            if(_stateMachine != null)
                _stateMachine.Run(BaseStates.Root);

            TutorialBehaviour.ClosedEvent += TutorialBehaviour_ClosedEvent;
        }

        protected virtual void OnExit()
        {
            TutorialBehaviour.ClosedEvent -= TutorialBehaviour_ClosedEvent;

            MonoBehaviourFSM.DisableInput = false;

            ScreenBlocker.Disable();
        }

        protected void OnDestroy()
        {
            DestroyStateMachine();
        }

        protected void DestroyStateMachine()
        {
            if(_stateMachine != null)
            {
                _stateMachine.Terminate();
                _stateMachine = null;
            }
        }

        /// <summary>
        /// Runs the action after the delay in seconds through a DOTween delayed call.
        /// </summary>
        protected void DoDelayed(float delay, Action action)
        {
            DOVirtual.DelayedCall(delay, () => action());
        }

        private void TutorialBehaviour_ClosedEvent()
        {
            if(_stateMachine != null)
                _stateMachine.TriggerEvent(BaseEvents.TutorialClosed);
        }

        protected virtual void OnInitialized()
        {

        }

        /// <summary>
        /// Shows the name of the machine's current state on screen in each GUI pass.
        /// </summary>
        public void OnGUI()
        {
            if(_stateMachine != null)
                UnityEngine.GUILayout.Box(_stateMachine.CurrentState.Name);
        }

        public void Update()
        {
            if (_stateMachine != null)
                _stateMachine.Update();
        }

        /// <summary>
        /// Shared state names; Root is the state OnEnter runs.
        /// </summary>
        public class BaseStates
        {
            public const string Root = "Root";
            public const string Idle = "Idle";
            public const string Finished = "Finished";
        }

        protected class BaseEvents
        {
            /// <summary>
            /// Event name fired on the machine whenever a tutorial popup closes while the state is
            /// entered.
            /// </summary>
            public const string TutorialClosed = "TUTORIAL_CLOSED";
        }
    }
}
