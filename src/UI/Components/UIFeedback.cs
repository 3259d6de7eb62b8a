/*
 * Plays reward animations that fly pooled like and star icons from a screen point to a target HUD
 * icon found through IdentityManager. Both methods convert the screen point into _container's
 * local space, spawn count copies from LeanPool, stagger them by 0.15 s each and despawn each copy
 * when its sequence ends. Nothing plays if the target identity is missing. Show and Hide only
 * invoke the callback.
 */
using DG.Tweening;
using Lean.Pool;
using UnityEngine;

namespace UI.Components
{
    using Lean.Pool;
    using Managers;
    using UI.Behaviours;

    public class UIFeedback : UIBehaviourElement
    {
        [SerializeField]
        private RectTransform _likePrefab;
        
        [SerializeField]
        private RectTransform _starPrefab;
        
        [SerializeField]
        private RectTransform _container;

        protected void Awake()
        {
            // The prefabs are inactive templates; each spawned copy is activated explicitly.
            _likePrefab.SetActive(false);
            _starPrefab.SetActive(false);
        }

        public override void Show(System.Action callback = null, bool force = false)
        {
            callback?.Invoke();
        }

        public override void Hide(System.Action callback = null, bool force = false)
        {
            callback?.Invoke();
        }

        public void ShowLikes(Vector3 position, int count)
        {
            var identity = IdentityManager.GetIdentity("UI", "LikesIcon");

            if (identity != null)
            {
                var pos = Vector2.zero;
                var screenPosition = (Vector2) position;
                // A null camera treats the point as Screen Space Overlay coordinates.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_container,screenPosition,null, out pos);
                
                for (int i = 0; i < count; i++)
                {
                    var like = LeanPool.Spawn(_likePrefab, pos, Quaternion.identity, _container);
                    
                    like.SetActive(true);
                    
                    var fade = like.GetComponent<CanvasGroup>();
                    
                    // Reset on every spawn: each like starts invisible and at a third of full
                    // size.
                    fade.alpha = 0f;

                    like.localScale = Vector3.one * 0.33f;
                    
                    fade.DOFade(1f, 0.15f).SetDelay(0.15f * i);

                    // Per like: wait 0.15 s times its index, pop to 1.25 in 0.15 s, settle to 1 in
                    // 0.05 s, pause 0.05 s, then fly 0.33 s to the likes icon. The third like (i =
                    // 2) starts at 0.3 s and arrives at about 0.88 s.
                    var seq = DOTween.Sequence();
                    
                    seq.SetDelay(0.15f * i);
                    
                    seq.Append(like.DOScale(1.25f, 0.15f));

                    seq.Append(like.DOScale(1f, 0.05f));
                    
                    seq.AppendInterval(0.05f);
                    
                    seq.Append(like.DOMove(identity.Position, 0.33f));
                    
                    seq.OnComplete(() =>
                    {
                        LeanPool.Despawn(like);
                    });
                }
            }
        }

        public void ShowStars(Vector3 startPosition, Vector2 startSize, int count)
        {
            var identity = IdentityManager.GetIdentity("UI_GameHUD", "TargetIcon");

            if (identity == null)
            {
                return;
            }
            
            var startPos = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_container, startPosition, null, out startPos);
            
            for (int i = 0; i < count; i++)
            {
                var star = LeanPool.Spawn(_starPrefab, startPos, Quaternion.identity, _container);
                
                star.SetActive(true);
                
                star.sizeDelta = startSize;

                var seqScale = DOTween.Sequence();
                seqScale.Append(star.DOScale(4f, 0.2f));
                seqScale.Append(star.DOScale(3f, 0.05f));
                // Nested pulse: scales to 4, then back to 3, played twice, for 0.5 s in total.
                seqScale.SetLoops(2);

                var seq = DOTween.Sequence();
                
                seq.SetDelay(0.15f * i);
                
                // The star grows to 3x while drifting 20 units up and right, pulses, shrinks to 1x
                // while drifting back, pauses, then flies to the target icon's world position.
                seq.Append(star.DOScale(3f, 0.2f));
                seq.Join(star.DOAnchorPos(new Vector2(20f, 20f), 0.2f).SetRelative(true));
                
                seq.Append(seqScale);

                seq.Append(star.DOScale(1f, 0.2f));
                seq.Join(star.DOAnchorPos(new Vector2(-20f, -20f), 0.2f).SetRelative(true));

                seq.AppendInterval(0.05f);
                
                seq.Append(star.DOMove(identity.transform.position, 0.33f));
                    
                seq.OnComplete(() =>
                {
                    LeanPool.Despawn(star);
                });
            }
        }
    }
}
