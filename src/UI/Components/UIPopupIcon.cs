/*
 * Shows a floating popup with an icon and text that rises, fades and then despawns itself through
 * the "GameUI" UIElementsBehaviour found in Awake. The Icon setter loads the sprite from
 * Resources. Show runs the callback at once and also starts the self-removing animation.
 */
namespace UI.Components
{
    using DG.Tweening;
    using System.IO;
    using TMPro;
    using UI.Behaviours;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIPopupIcon : UIBehaviourElement
    {
        [SerializeField]
        private Image _iconImage;

        [SerializeField]
        private TMP_Text _popupText;

        private Types.PopupIcons _icon;
        
        private UIElementsBehaviour _uiElementsBehaviour;

        protected void Awake()
        { 
            _uiElementsBehaviour = UIElementsBehaviour.GetInstance("GameUI");
            
        }
        
        public Types.PopupIcons Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
                // Loads an Image prefab at UI/Icons/Popup/<enum name> and copies its sprite. If
                // none is found, the sprite is cleared.
                var found = Resources.Load<Image>(Path.Combine("UI/Icons/Popup", _icon.ToString()));
                _iconImage.sprite = found != null ? found.sprite : null;
            }
        }

        public string PopupText
        {
            get
            {
                return _popupText.text;
            }
            set
            {
                _popupText.text = value;
            }
        }
        
        public override void Show(System.Action callback = null, bool force = false)
        {
            callback?.Invoke();

            // The rise moves 20 units up over 3 s. The fade starts halfway, at 1.5 s, and lasts
            // 1.5 s, so both end together, after which the popup is despawned.
            var upAnimation = ((RectTransform) transform).DOAnchorPosY(20f, 3f).SetRelative(true);

            var duration = upAnimation.Duration() / 2;
            var fadeAnimation = _tweenContainer.DOFade(0f, upAnimation.Duration() / 2);

            DOTween.Sequence()
                .Append(upAnimation)
                .Insert(duration, fadeAnimation)
                .SetTarget(_tweenTarget)
                .OnComplete(() =>
                {
                    _uiElementsBehaviour.Despawn(this);
                });
        }
        
        public override void Hide(System.Action callback = null, bool force = false)
        {
            callback?.Invoke();
        }
    }
}
