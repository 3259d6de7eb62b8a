/*
 * Gives UI elements a shared show/hide transition driven by DOTween on an optional CanvasGroup
 * container. Show and Hide first switch input blocking on the element's own CanvasGroup, then kill
 * any running transition, then either snap the container or tween its alpha and scale over 0.33
 * seconds. The caller's callback runs once the fade ends, or at once when forced or when no
 * container is assigned. Every tween is tagged with one per-instance object, so a new call cancels
 * only this element's earlier transition.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.Components
{
    public abstract class UIBehaviourElement : MonoBehaviour
    {
        private const float _tweenDuration = 0.33f;

        [SerializeField]
        protected CanvasGroup _tweenContainer;

        private CanvasGroup _canvasGroup;

        /// <summary>
        /// Used only as the DOTween target id, so Kill(_tweenTarget) stops this element's tweens
        /// and leaves other elements sharing the container type alone.
        /// </summary>
        protected object _tweenTarget = new object();

        public virtual void Show(System.Action callback = null, bool force = false)
        {
            SetEnabled(true);

            // Killing with complete=false drops a half-finished Hide, including its OnComplete
            // callback, so an earlier caller's callback never fires after this Show starts.
            DOTween.Kill(_tweenTarget, false);

            if (_tweenContainer == null)
            {
                if (callback != null)
                {
                    callback();
                }

                return;
            }

            float alpha = 1.0f;
            Vector3 scale = Vector3.one;

            if (force)
            {
                _tweenContainer.alpha = alpha;
                _tweenContainer.transform.localScale = scale;

                if (callback != null)
                {
                    callback();
                }
            }
            else
            {
                // The fade always restarts from 0, even if a killed Hide left the container partly
                // visible.
                _tweenContainer.alpha = 0.0f;
                _tweenContainer.DOFade(alpha, _tweenDuration).SetTarget(_tweenTarget).OnComplete(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });

                // Scale restarts at 0.5 and OutBack overshoots slightly past 1 before settling,
                // giving a pop-in; scale has no callback because the fade tween, of equal length,
                // reports completion.
                _tweenContainer.transform.localScale = Vector3.one * 0.5f;
                _tweenContainer.transform.DOScale(scale, _tweenDuration).SetEase(Ease.OutBack).SetTarget(_tweenTarget);
            }
        }

        public virtual void Hide(System.Action callback = null, bool force = false)
        {
            // Raycasts are blocked before the fade-out begins, so the element stops taking clicks
            // while it is still visible.
            SetEnabled(false);
            
            DOTween.Kill(_tweenTarget, false);

            if (_tweenContainer == null)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            float alpha = 0.0f;
            Vector3 scale = Vector3.one * 0.5f;

            if (force)
            {
                _tweenContainer.alpha = alpha;
                _tweenContainer.transform.localScale = scale;

                if (callback != null)
                {
                    callback();
                }
            }
            else
            {
                // Unlike Show, Hide fades from whatever alpha the container currently has, so
                // hiding mid-show continues smoothly down to 0.
                _tweenContainer.DOFade(alpha, _tweenDuration).SetTarget(_tweenTarget).OnComplete(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });

                _tweenContainer.transform.DOScale(scale, _tweenDuration).SetEase(Ease.InBack).SetTarget(_tweenTarget);
            }
        }

        /// <summary>
        /// Lazily finds this GameObject's CanvasGroup, adding one if absent, and caches it; only
        /// blocksRaycasts is touched, never alpha.
        /// </summary>
        protected void SetEnabled(bool isEnabled)
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
                if (_canvasGroup == null)
                {
                    _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                }
            }

            _canvasGroup.blocksRaycasts = isEnabled;
        }
    }
}
