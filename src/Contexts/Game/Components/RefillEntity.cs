/*
 * Drives a refilling station through an Idle → Work → Complete cycle. A press while idle queues
 * every Entity id listed in the upgrade's Refill set. Tapping an empty consuming factory while
 * idle queues only that factory, with extra work time. Work fills a clock and launches a flying
 * icon timed to land as the clock completes. Complete then tops each queued factory up to capacity
 * and returns to Idle, and a WorkTime of zero or less skips straight to Complete.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Managers;
using Services.GameCore;
using UI.Behaviours;
using UI.Components;
using UnityEngine;
using Utilities;

namespace Contexts.Game.Components
{
    public class RefillEntity : SceneEntity
    {
        [StaticInject]
        private static IGameInstance _gameInstance;


        [SerializeField]
        private Transform _refillAnimTarget;

        private const float RefillAnimDuration = 0.7f;

        private List<string> _entityIdsToRefill = new List<string>();

        private UIElementsBehaviour _uiElementsBehaviour;

        public bool IsWorking { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            _uiElementsBehaviour = UIElementsBehaviour.GetInstance("GameUI");
        }

        protected override void Start()
        {
            base.Start();
            FSM.Run("Idle");
        }

        protected override RootState CreateFsm()
        {
            // These locals are captured by the state lambdas below, so they keep their values
            // across state changes for the life of this machine.
            float timer = 0;
            float refillAnimTimerValue = 0;
            bool refillAnimRun = false;
            UIClockProgress uiClockProgress = null;
            float workTime = 0;
            return new StateMachineBuilder(gameObject.name)
                .State("Idle")
                    .Enter(state =>
                    {
                        // Cleared on each return to Idle so the next Work cycle can launch its
                        // icon again.
                        refillAnimRun = false;
                    })
                    .Event("POINTER_DOWN", state =>
                    {
                        MessageRouter.Publish(new RefillEntityPointerDownMessage {RefillEntity = this});

                        // A fresh list on each press, so ids queued in an earlier cycle are not
                        // carried over.
                        _entityIdsToRefill = new List<string>();
                        var identityKeys = IdentityManager.GetIdsKeys("Entity");
                        foreach (var key in identityKeys)
                        {
                            if (CanRefill(key))
                            {
                                _entityIdsToRefill.Add(key);
                            }
                        }

                        // The full refill uses the plain upgrade time, while the single-factory
                        // path below adds ForceRefillAddTime on top.
                        workTime = UpgradeData.WorkTime;
                        ChangeStateByUpgradeData(state);
                    })
                    .Message<FactoryEntityPointerDownMessage>((state, msg) =>
                    {
                        // Only an empty ConsumeFactoryEntity (Count 0) whose id this station can
                        // refill forces a refill; presses on any other factory are ignored.
                        if (msg.FactoryEntity is ConsumeFactoryEntity factoryEntity &&
                            factoryEntity.Count == 0 &&
                            CanRefill(factoryEntity.Identity.Id))
                        {
                            _entityIdsToRefill = new List<string> {factoryEntity.Identity.Id};
                            workTime = UpgradeData.WorkTime + Consts.Game.Entities.ForceRefillAddTime;
                            ChangeStateByUpgradeData(state);
                        }
                    })
                .End()
                .State("Work")
                    .Enter(state =>
                    {
                        // IsWorking is true exactly between entering and leaving Work.
                        IsWorking = true;
                        MasterAudio.PlaySound("check");
                        timer = 0;
                        uiClockProgress = _uiElementsBehaviour.Spawn<UIClockProgress>(transform.position);
                        // This is the progress fraction at which the icon must start so that its
                        // RefillAnimDuration flight ends at completion. For example, workTime 2
                        // gives (2 - 0.7) / 2 = 0.65. A workTime under 0.7 gives a negative value,
                        // so the icon starts on the first frame.
                        refillAnimTimerValue = (workTime - RefillAnimDuration) / workTime;
                    })
                    .Exit(state =>
                    {
                        _uiElementsBehaviour.Despawn(uiClockProgress);
                        IsWorking = false;
                    })
                    .Update(state =>
                    {
                        // Progress advances by the share of workTime that elapsed this frame and
                        // is clamped to 0..1, so the completion check below reaches exactly 1.
                        timer = Mathf.Clamp01(timer + Time.deltaTime / workTime);
                        uiClockProgress.Progress = timer;
                        // refillAnimRun limits the icon to one launch per cycle.
                        if (timer >= refillAnimTimerValue && !refillAnimRun)
                        {
                            refillAnimRun = true;
                            RunRefillAnimation();
                        }

                        if (timer >= 1)
                        {
                            state.ChangeState("Complete");
                        }
                    })
                .End()
                .State("Complete")
                    .Enter(state =>
                    {
                        // The refill happens on entry and control returns to Idle in the same
                        // step, so Complete never stays active.
                        Refill();
                        state.ChangeState("Idle");
                    })
                .End()
            .Build();
        }

        private void ChangeStateByUpgradeData(State state)
        {
            state.ChangeState(UpgradeData.WorkTime > 0 ? "Work" : "Complete");
        }

        private void Refill()
        {
            foreach (var entityId in _entityIdsToRefill)
            {
                // Index 0 is used, so only the first identity under each id is refilled. Missing,
                // non-consuming or unregistered entities are skipped.
                var identity = IdentityManager.GetIdentity("Entity", entityId, 0);
                if (identity == null)
                {
                    continue;
                }

                var factoryEntity = identity.GetComponent<ConsumeFactoryEntity>();
                if (!factoryEntity)
                {
                    continue;
                }

                if (!factoryEntity.IsRegistered)
                {
                    continue;
                }

                // Adds exactly the missing amount; for example, Capacity 5 and Count 2 refills 3.
                factoryEntity.Refill(factoryEntity.Capacity - factoryEntity.Count);
            }
        }

        private void RunRefillAnimation()
        {
            // The icon is loaded from the current city's Game folder and parented to this entity.
            // Its scale starts at zero so the yoyo scale below grows it to full size and back.
            var animIcon = ResourcesUtility.Instantiate<Transform>(string.Format("Game/{0}/", _gameInstance.CurrentCity, _gameInstance.CurrentSegment) + "RefillItems_AnimIcon", transform);
            animIcon.transform.localScale = Vector3.zero;
            // The jump and the two 0.35 s scale loops run together over 0.7 s, and the icon is
            // destroyed when the sequence completes.
            DOTween.Sequence()
                .Append(animIcon.DOJump(_refillAnimTarget.position, 1, 1, RefillAnimDuration))
                .Join(animIcon.DOScale(Vector3.one, 0.35f).SetLoops(2, LoopType.Yoyo))
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    Destroy(animIcon.gameObject);
                });
        }

        public bool CanRefill(string entityId)
        {
            // Membership in UpgradeData.Refill is the only test, with no check of the entity's
            // current count.
            return UpgradeData.Refill.Contains(entityId);
        }
    }
}
