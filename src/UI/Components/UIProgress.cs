/*
 * Drives a fill-image progress bar that can switch to a danger look: setting Progress updates the
 * fill, SetAsDanger starts tweens tagged with _tweenTarget, and SetAsNormal kills them by that tag
 * and restores white colors and the normal sprite.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components
{
	public class UIProgress : UIBehaviourElement
	{
		[SerializeField]
		[Range(0, 1)]
		protected float _progress;
		[SerializeField]
		protected Image _frontImage;
		[SerializeField]
		protected Sprite _frontNormalSprite;
		[SerializeField]
		protected Sprite _frontDangerSprite;
		[SerializeField]
		protected Image _progressImage;
		[SerializeField]
		protected Color _progressStartDangerColor;
		[SerializeField]
		protected Color _progressEndDangerColor;

		public float Progress
		{
			get
			{
				return _progress;
			}
			set
			{
				_progress = value;
				UpdateProgress();
			}
		}

		/// <summary>
		/// Each show starts from the normal look, stopping any danger tweens left over.
		/// </summary>
		public override void Show(System.Action callback = null, bool force = false)
		{
			SetAsNormal();
			base.Show(callback, force);
		}

		protected void UpdateProgress()
		{
			if (_progressImage != null)
			{
				_progressImage.fillAmount = _progress;
			}
		}

		public void SetAsNormal()
		{
			_progressImage.color = _frontImage.color = Color.white;
			_frontImage.sprite = _frontNormalSprite;
			DOTween.Kill(_tweenTarget);
			// The danger pulse may be killed mid-loop, so its scale is put back.
			_tweenContainer.transform.localScale = Vector3.one;
		}

		public void SetAsDanger(float duration)
		{
			// Both tweens wait 20% of duration; for 5 seconds, they start after 1 second and the
			// color reaches the end color over the remaining 4.
			float delayTime = duration * 0.2f;
			float progressDuration = duration - delayTime;
			_progressImage.color = _progressStartDangerColor;
			_frontImage.sprite = _frontDangerSprite;
			// The pulse loops forever, so only SetAsNormal's kill stops it.
			_tweenContainer.transform.DOScale(1.1f, 0.25f).SetLoops(-1, LoopType.Yoyo).SetTarget(_tweenTarget).SetDelay(delayTime);
			_progressImage.DOColor(_progressEndDangerColor, progressDuration).SetTarget(_tweenTarget).SetDelay(delayTime);
		}
	}
}
