/*
 * Shows a reward item coming out of a box. Init kills any running sequence, clears the parent,
 * reparents the new item at zero scale and plays a DOTween sequence. The sequence starts the box
 * animation, scales the item up and then may enable a shine effect.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components {
	public class UIRewardItem : MonoBehaviour {
		[SerializeField] private RectTransform _itemParent;
		[SerializeField] private GameObject _boxAnimation;
		[SerializeField] private ParticleSystem _itemShinePrefab;
		
		[Header("Item animation")]
		[SerializeField] private float _itemScaleDelay;
		[SerializeField] private float _itemScaleDuration;
		[SerializeField] private Ease _itemScaleEase;

		/// <summary>
		/// Private key tagging this component's sequence so a later Init can kill it before
		/// starting anew.
		/// </summary>
		private object _tweenTarget = new object();

		private void Awake() {
			_boxAnimation.SetActive(false);
		}

		public void Init(GameObject item, bool showShining, System.Action onComplete = null) {
			DOTween.Kill(_tweenTarget);
			
			_itemParent.DestroyChildren();
			var itemTransform = item.transform;
			itemTransform.SetParent(_itemParent, false);
			// Starting at zero lets the sequence's DOScale grow the item to full size.
			itemTransform.localScale = Vector3.zero;
			
			var itemShine = Instantiate(_itemShinePrefab, itemTransform);
			itemShine.gameObject.SetActive(false);
			
			// Insert places the scale tween at _itemScaleDelay seconds from the start, so the
			// second callback and onComplete run only after the scale ends.
			DOTween.Sequence()
				.AppendCallback(() => _boxAnimation.SetActive(true))
				.Insert(_itemScaleDelay,  itemTransform.DOScale(1f, _itemScaleDuration).SetEase(_itemScaleEase))
				.AppendCallback(() => {
					if (showShining) {
						itemShine.gameObject.SetActive(true);
					}
				})
				.OnComplete(() => { onComplete?.Invoke(); })
				.SetTarget(_tweenTarget);
		}
	}
}
