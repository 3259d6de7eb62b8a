/*
 * Plays the podium celebration after a win. Start initialises the podium characters and hides the
 * podium container. OnEnter starts the characters, shows the container, plays a sound and triggers
 * the camera's Podium animation, and a countdown in Update then publishes GameCompleteMessage.
 */
using DarkTonic.MasterAudio;
using Kernel.ErrorHandling;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Components;
using Contexts.Game.Systems;
using UnityEngine;

namespace Contexts.Game.States
{
    public class GamePodiumState : MonoBehaviour
    {
        [StaticInject]
        private static GameSystem _gameSystem;
        [StaticInject]
        private static PodiumCharactersSystem _podiumCharactersSystem;

        private Identity _podiumContainer;
        private float _timer;

        protected void Awake() { }

        protected void Start()
        {
            _podiumCharactersSystem.Init();

            _podiumContainer = Managers.IdentityManager.GetIdentity("Podium", "PodiumContainer");
            if (_podiumContainer != null)
                _podiumContainer.SetActive(false);
        }

        protected void OnEnter()
        {
            // The show runs only for a win; any other state logs an error and publishes
            // GameCompleteMessage at once, skipping the characters, sound and animation.
            if (_gameSystem.GameState != Types.GameState.Win)
            {
                Debug.LogError("Wrong GameState: " + _gameSystem.GameState);
                MessageRouter.Publish(new GameCompleteMessage());
                return;
            }

            _podiumCharactersSystem.StartCharacters();
            MasterAudio.PlaySound("congrats", 1f);
            if (_podiumContainer != null)
                _podiumContainer.SetActive(true);
            // The countdown starts from the configured podium time and Update lowers it by each
            // frame's duration.
            _timer = Consts.Game.Common.PodiumShowTime;
            PlayAnimation();
        }

        protected void OnExit() { }

        protected void Update()
        {
            _timer -= Time.deltaTime;
            // Completion fires once the countdown reaches zero or below; for example, a 5-second
            // podium time at 60 frames per second ends after about 300 frames.
            if (_timer <= 0)
            {
                Complete();

            }
        }

        private void Complete()
        {
            MessageRouter.Publish(new GameCompleteMessage());
        }

        private void PlayAnimation()
        {
            // The animator is looked up on the main orthographic camera on each call, and the
            // trigger is skipped when the camera has none.
            var animator = global::Components.OrthoCamera.Main.GetComponent<Animator>();
            if (animator != null)
                animator.SetTrigger("Podium");
        }
    }
}
