/*
 * A selectable skin tile in a reward view. Init stores the item and skin ids and loads the skin
 * icon from Resources, using a path built from the current city. Clicks are reported through
 * ClickedEvent, and setting Selected tweens the tile's scale and highlight alpha.
 */
using System;
using DG.Tweening;
using Services.GameCore;
using UnityEngine;
using UnityEngine.UI;
using Kernel.ServiceLocator;
using Shared.Data.DataComponents;
using Utilities;

namespace UI.Components {
	public class UIRewardSkinItem : MonoBehaviour {
		[StaticInject] private static IGameInstance _gameInstance;
		/// <summary>
		/// Starts with an empty handler, so it always has at least one subscriber.
		/// </summary>
		public event Action<UIRewardSkinItem> ClickedEvent = (a) => {};
		
		[SerializeField] private RectTransform _container;
		[SerializeField] private RectTransform _arrowIcon;
		[SerializeField] private Image _selectedImage;
		[SerializeField] private float _smallScale = 0.8f;
		
		private object _tweenTarget = new object();
		private bool _selected;
		
		public string ItemId { get; private set; }
		public string SkinId { get; private set; }

		public bool ArrowVisible {
			get => _arrowIcon.gameObject.activeSelf;
			set => _arrowIcon.SetActive(value);
		}
		
		public bool Selected {
			get => _selected;
			set {
				_selected = value;
				// Killing the tagged tweens first keeps a quick select and deselect from tweening
				// scale and alpha against each other.
				DOTween.Kill(_tweenTarget);
				if (_selected) {
					// Selecting grows to full scale over 0.2 s with an overshoot; deselecting
					// shrinks over 0.1 s, to 0.8 of full size with the default _smallScale.
					transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).SetTarget(_tweenTarget);
					_selectedImage.DOFade(1f, 0.2f).SetTarget(_tweenTarget);
				}
				else {
					transform.DOScale(new Vector3(_smallScale, _smallScale, 1f), 0.1f).SetTarget(_tweenTarget);
					_selectedImage.DOFade(0f, 0.1f).SetTarget(_tweenTarget);
				}
			}
		}

		/// <summary>
		/// Tiles start with the arrow hidden and the highlight fully transparent.
		/// </summary>
		private void Awake() {
			ArrowVisible = false;
			_selectedImage.SetA(0f);
		}

		public void Init(string itemId, string skinId) {
			ItemId = itemId;
			SkinId = skinId;
			ResourcesUtility.Instantiate<RectTransform>($"Lobby/{_gameInstance.CurrentCity}/Icons/{skinId}", _container);
		}

		public void RunSelectAnim() {
			ArrowVisible = true;
			// Moves the arrow 10 units up from where it is and back, four yoyo loops or two
			// up-down cycles; this tween is untagged, so Selected does not stop it.
			_arrowIcon.DOAnchorPosY(10.0f, 0.5f).SetRelative()
				.SetLoops(4, LoopType.Yoyo);
		}

		public void ClickedExecute() {
			ClickedEvent?.Invoke(this);
		}
	}
}
