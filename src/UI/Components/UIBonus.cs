/*
 * Pops a pooled "BONUS: +N" label near the likes icon, then flies it into the icon and fades it
 * out. Show and Hide skip the base tweening and input blocking; they only reset the label counter
 * and run the callback at once. Each ShowBonus call spawns an independent item, so several bonuses
 * can be in flight together.
 */
using DG.Tweening;
using Lean.Pool;
using UnityEngine;

namespace UI.Components
{
    public class UIBonus : UIBehaviourElement
    {
        [SerializeField]
        private UIBonusItem _bonusPrefab;
        [SerializeField]
        private Transform _container;

        /// <summary>
        /// Index handed to each spawned item; it increments per bonus and resets to 0 on every
        /// Show.
        /// </summary>
        private int _counter;

        /// <summary>
        /// Keeps the serialized template inactive; each spawned copy is activated explicitly in
        /// ShowBonus.
        /// </summary>
        protected void Awake()
        {
            _bonusPrefab.SetActive(false);
        }

        public override void Show(System.Action callback = null, bool force = false)
        {
            _counter = 0;

            if (callback != null)
            {
                callback();
            }
        }

        public override void Hide(System.Action callback = null, bool force = false)
        {
            if (callback != null)
            {
                callback();
            }
        }

        public void ShowBonus(int count)
        {
            var identity = Managers.IdentityManager.GetIdentity("UI", "LikesIcon");

            // With no identity registered under that key, the call does nothing and the counter is
            // not advanced.
            if (identity != null)
            {
                var bonus = LeanPool.Spawn(_bonusPrefab, Vector3.zero, Quaternion.identity, _container);

                bonus.Init(_counter++);
                bonus.transform.position = identity.Position + Vector3.down * 0.5f;
                bonus.SetActive(true);
                bonus.Label.text = "BONUS: +" + count;

                var canvas = bonus.Canvas;

                // Alpha is reset because a pooled instance comes back still faded out from its
                // previous use.
                canvas.alpha = 1.0f;

                // Fade timeline: wait 0.65s, then fade out over 0.2s, ending at 0.85s.
                var s1 = DOTween.Sequence();

                s1.AppendInterval(0.65f);
                s1.Append(canvas.DOFade(0.0f, 0.2f));

                // Motion timeline: grow to 1.25 in 0.15s, settle to 1.0 in 0.05s, hold 0.25s, then
                // move onto the icon in 0.2s, ending at 0.65s.
                var s2 = DOTween.Sequence();

                s2.Append(bonus.transform.DOScale(1.25f, 0.15f));
                s2.Append(bonus.transform.DOScale(1.0f, 0.05f));
                s2.AppendInterval(0.25f);
                s2.Append(bonus.transform.DOMove(identity.Position, 0.2f));

                s1.OnComplete(() =>
                {
                    // Despawns only when the fade sequence completes, after the move.
                    if (bonus != null)
                    {
                        LeanPool.Despawn(bonus);
                    }
                });
            }
        }
    }
}
