/*
 * Takes in a product handed over by another entity, works on it, then holds it under a danger
 * countdown until a click passes it on. Consume is the entry point: it is accepted only while
 * Idle, records the product and starts Work, which shows a clock and the product view. After
 * WorkTime, Danger starts a second clock. A click there passes the product, with its gathered
 * extra likes, to the first target in the configured group that accepts it. If the danger clock
 * fills, the entity turns Broken and must be double-pressed to discard the product before it is
 * idle again.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using DarkTonic.MasterAudio;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Managers;
using Services.Data;
using UI.Behaviours;
using UI.Components;
using UnityEngine;
using Utilities;

namespace Contexts.Game.Components
{
    public class ReworkEntity : SceneEntity, IConsumeEntity
    {
        [StaticInject]
        private static ILevelDataProvider _levelDataProvider;

        [SerializeField]
        private string _targetGroup = "Entity";

        [SerializeField]
        private string _targetId;

        [SerializeField]
        private bool _pingTargetsOnFailed;

        [Space]
        [SerializeField]
        private string _viewPostfix;

        [SerializeField]
        private string _viewBrokenPostfix;

        private LevelParametersData _levelParameters;

        /// <summary>
        /// True only while the machine is in Idle; that state's Enter and Exit set and clear it.
        /// </summary>
        private bool _canConsume;
        /// <summary>
        /// Extra likes gathered through Consume for the current product; cleared whenever Danger is
        /// left.
        /// </summary>
        private int _extraLikes;
        private UIElementsBehaviour _uiElementsBehaviour;

        public string ProductId { get; private set; }
        public List<Transform> Views { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            Views = new List<Transform>();
            _uiElementsBehaviour = UIElementsBehaviour.GetInstance("GameUI");
        }

        protected override void Start()
        {
            base.Start();
            _levelParameters = _levelDataProvider.GetLevelParameters();
            FSM.Run("Idle");
        }

        protected override RootState CreateFsm()
        {
            // Locals shared by the state lambdas; uiProgress holds whichever clock the current
            // state spawned.
            float timer = 0;
            UIProgress uiProgress = null;
            float dangerTime = 0;

            return new StateMachineBuilder(GetType().Name)
                .State("Idle")
                    .Enter(state =>
                    {
                        _canConsume = true;
                    })
                    .Exit(state =>
                    {
                        _canConsume = false;
                    })
                .End()
                .State("Work")
                    .Enter(state =>
                    {
                        timer = 0;
                        // The Work clock is anchored at Pivot and despawned in Exit, before Danger
                        // spawns its own.
                        uiProgress = _uiElementsBehaviour.Spawn<UIClockProgress>(Pivot.position);

                        // The view name is the product id plus _viewPostfix; when no view is
                        // created, Views stays unchanged.
                        var productView = GameUtility.CreateProductView(ProductId + _viewPostfix, Pivot);
                        if (productView != null)
                        {
                            Views.Add(productView);
                        }
                    })
                    .Exit(state =>
                    {
                        _uiElementsBehaviour.Despawn(uiProgress);
                        // Published on every exit from Work, which here is always the move to
                        // Danger.
                        MessageRouter.Publish(new EntityWorkCompleteMessage {Entity = this});
                    })
                    .Update(state =>
                    {
                        timer = Mathf.Clamp01(timer + Time.deltaTime / UpgradeData.WorkTime);
                        uiProgress.Progress = timer;
                        if (timer >= 1)
                        {
                            state.ChangeState("Danger");
                        }
                    })
                .End()
                .State("Danger")
                    .Enter(state =>
                    {
                        // A DangerTime of zero or less falls back to WorkTime; for example,
                        // WorkTime 4 with DangerTime 0 gives a 4 s danger clock.
                        dangerTime = UpgradeData.DangerTime > 0 ? UpgradeData.DangerTime : UpgradeData.WorkTime;

                        timer = 0;
                        uiProgress = _uiElementsBehaviour.Spawn<UIClockProgress>(Pivot.position);
                        // The danger display is set up from dangerTime, which the break timer uses.
                        uiProgress.SetAsDanger(dangerTime);
                    })
                    .Exit(state =>
                    {
                        _uiElementsBehaviour.Despawn(uiProgress);
                        // Whether Danger ends by a successful click or by breaking, the likes
                        // gathered for this product are dropped.
                        _extraLikes = 0;
                    })
                    .Update(state =>
                    {
                        // With DisableDangerProgress set, the timer is pinned at 0, so the entity
                        // never breaks and waits for a click.
                        timer = !_levelParameters.DisableDangerProgress ? Mathf.Clamp01(timer + Time.deltaTime / dangerTime) : 0f;
                        uiProgress.Progress = timer;
                        if (timer >= 1)
                        {
                            state.ChangeState("Broken");
                        }
                    })
                    .Event("POINTER_CLICK", state =>
                    {
                        var success = false;
                        var targetEntity = FindTargetEntity(ProductId);
                        if (targetEntity != null)
                        {
                            // The target receives this entity's gathered likes plus the upgrade's
                            // ExtraLikes.
                            success = targetEntity.Consume(ProductId, _extraLikes + UpgradeData.ExtraLikes);
                            if (success)
                            {
                                // Views are destroyed only on success. On failure the product
                                // stays here and the danger clock keeps running.
                                GameUtility.DestroyProductViews(Views);
                                Views.Clear();
                                state.ChangeState("Idle");
                            }
                        }

                        MasterAudio.PlaySound(success ? "check" : "return");

                        // A failed click pings the target objects when _pingTargetsOnFailed is
                        // set. A click fails when no target accepted the product or the consume
                        // was refused.
                        if (!success && _pingTargetsOnFailed)
                        {
                            GameAnimations.PingObjects(_targetGroup, _targetId);
                        }

                        // Published on every click in Danger, successful or not.
                        MessageRouter.Publish(new EntityConsumeMessage
                        {
                            Entity = this,
                            ProductId = ProductId,
                            Success = success
                        });
                    })
                .End()
                .State("Broken")
                    .Enter(state =>
                    {
                        MessageRouter.Publish(new EntityBrokenMessage {Entity = this});

                        // Switch to "Broken" view
                        if (!string.IsNullOrEmpty(_viewBrokenPostfix))
                        {
                            GameUtility.DestroyProductViews(Views);
                            Views.Clear();

                            var productView = GameUtility.CreateProductView(ProductId + _viewBrokenPostfix, Pivot);
                            if (productView != null)
                            {
                                Views.Add(productView);
                            }
                        }
                    })
                    .Event("POINTER_DOUBLE_DOWN", state =>
                    {
                        MasterAudio.PlaySound("garbage");
                        // Views are passed to the trash before being destroyed and cleared; then
                        // the entity becomes idle.
                        GameUtility.PassToTrash(Views);
                        GameUtility.DestroyProductViews(Views);
                        Views.Clear();
                        state.ChangeState("Idle");
                    })
                .End()
            .Build();
        }

        public bool CanConsume(string productId)
        {
            // An unregistered entity refuses every product, whatever its state.
            if (!IsRegistered)
            {
                return false;
            }

            return _canConsume;
        }

        public bool Consume(string productId, int extraLikes)
        {
            // Unlike CanConsume, this tests only _canConsume and not IsRegistered.
            if (_canConsume)
            {
                ProductId = productId;
                // Changing to Work runs Idle's Exit, which clears _canConsume, so a second Consume
                // before returning to Idle is refused. The likes are added after the switch, and
                // Work's Enter leaves them untouched.
                FSM.ActiveChild.ChangeState("Work");
                _extraLikes += extraLikes;
                return true;
            }

            return false;
        }

        private IConsumeEntity FindTargetEntity(string productId)
        {
            // Candidates are tried in ascending Index order and the first that accepts the product
            // is returned; null means none accepted.
            var identities = IdentityManager.GetIdentities(_targetGroup, _targetId).OrderBy(x => x.Index);
            foreach (var identity in identities)
            {
                var entity = identity.GetComponent<IConsumeEntity>();
                if (entity == null)
                {
                    Debug.LogWarning("Does not implement interface IConsumeEntity: " + identity);
                    continue;
                }

                if (entity.CanConsume(productId))
                {
                    return entity;
                }
            }

            return null;
        }
    }
}
