/*
 * Drives a character's order bubble. Init registers its identity and shows the star only for
 * star-target levels. CreateWishes fills the container with one icon per declared order, built
 * from product prefabs, and UseWish and InteractWish hand those icons out by order id. Progress
 * drives a fill image coloured from a gradient, which starts a pulsing danger backdrop once
 * GameUtility reports danger. Show and Hide scale the base tween container and kill every tween on
 * _tweenTarget, the danger pulse included. Init must run before CreateWishes, because icon
 * identity groups are built from the Id that Init sets.
 */
namespace UI.Components
{
    using System.Collections.Generic;
    using System.Linq;
    using Contexts.Game;
    using DG.Tweening;
    using Lean.Pool;
    using Managers;
    using Services.Data;
    using Services.GameCore;
    using UI.Behaviours;
    using UnityEngine;
    using UnityEngine.UI;
    using Utilities;

    public class UIBubble : UIBehaviourElement
    {
        [Kernel.ServiceLocator.StaticInject]
        private static IGameInstance _gameInstance;

        [Kernel.ServiceLocator.StaticInject]
        private static ILevelDataProvider _levelDataProvider;

        [Kernel.ServiceLocator.StaticInject]
        private static ISkinsService _skinsService;
        
        [SerializeField]
        private global::Components.Identity _identity;

        [SerializeField]
        private RectTransform _itemContainer;
        [SerializeField]
        private Image _progressImage;
        [SerializeField]
        private RectTransform _container;
        [SerializeField]
        private Image _starImage;
        [SerializeField]
        private Image _backDangerImage;

        [SerializeField]
        private AnimationCurve _showAnimCurve;
        [SerializeField]
        private AnimationCurve _hideAnimCurve;
        
        public RectTransform StarRectTransform => _starImage.rectTransform;
        
        private float _progress = 0f;
        private Gradient _progressColor;
        private Vector2 _backDangerImageSize = new Vector2();
        /// <summary>
        /// Separate tween target for InteractWish pulses, so DOTween.Kill(_tweenTarget) in Show and
        /// Hide leaves them running.
        /// </summary>
        private object _interactTweenTarget = new object();
        
        private void Awake()
        {
            _backDangerImage.SetActive(false);
            // Caches the backdrop's original size, because the danger pulse grows it relatively;
            // Show restores this value before each appearance.
            _backDangerImageSize = _backDangerImage.rectTransform.sizeDelta;
            _progressColor = UiUtility.GetOrderProgressColor();
            // The star is placed at a height computed from the progress image's height, read once
            // here.
            _starImage.rectTransform.anchoredPosition = new Vector2(0f, UiUtility.GetOrderStarPosY(_progressImage.rectTransform.rect.height));
        }
        public override void Show(System.Action callback = null, bool force = false)
        {
            SetEnabled(true);

            // Stops any running show or hide animation and also the danger pulse, which shares
            // _tweenTarget, before starting again.
            DOTween.Kill(_tweenTarget);

            _backDangerImage.rectTransform.sizeDelta = _backDangerImageSize;
            _backDangerImage.SetActive(false);
            
            Vector3 toScale = Vector3.one;

            // With force, the bubble snaps to full scale and the callback runs synchronously, with
            // no tween.
            if (force)
            {
                _tweenContainer.transform.localScale = toScale;
                
                callback?.Invoke();
                
                return;
            }

            // Starts from zero so the 0.4 s scale follows _showAnimCurve from nothing to full
            // size. The callback fires only when the tween completes, so it is skipped if the
            // tween is killed first.
            _tweenContainer.transform.localScale = Vector3.zero;
            
            _tweenContainer.transform.DOScale(toScale, 0.4f)
                .SetEase(_showAnimCurve)
                .SetTarget(_tweenTarget)
                .OnComplete(() =>
                {
                    callback?.Invoke();
                });
        }
        
        public override void Hide(System.Action callback = null, bool force = false)
        {
            SetEnabled(false);

            // Same kill as in Show. The danger backdrop is hidden here, but its size is restored
            // only on the next Show.
            DOTween.Kill(_tweenTarget);

            _backDangerImage.SetActive(false);
            
            Vector3 toScale = Vector3.zero;

            if (force)
            {
                _tweenContainer.transform.localScale = toScale;
                
                callback?.Invoke();
                
                return;
            }
            
            // Shrinks over 0.2 s from whatever scale the bubble has now, so hiding during a show
            // continues from the current size.
            _tweenContainer.transform.DOScale(toScale, 0.2f)
                .SetEase(_hideAnimCurve)
                .SetTarget(_tweenTarget)
                .OnComplete(() =>
                {
                    callback?.Invoke();
                });
        }
        
        public void Init(int characterIndex)
        {
            // For index 3 the Id becomes "Character_3", and child identities then get the group
            // "<own group>_Character_3".
            _identity.Id = "Character_" + characterIndex;
            _identity.Register();
            
            var identities = this.GetComponentsOnlyInChildren<global::Components.Identity>();
            
            foreach (var identity in identities)
            {
                SetChildIdentityGroup(identity);
            }
            
            var levelParametersData = _levelDataProvider.GetLevelParameters();
                
            // The star is visible only when the level target type is Stars.
            _starImage.SetActive(levelParametersData.Target.Type == Types.LevelTargetType.Stars);
        }

        public void CreateWishes(List<string> orders)
        {
            // Destroys the previous icons and everything else under _container before building the
            // new set.
            Clean();
            
            var declaredOrders = _levelDataProvider.GetDeclaredOrders();

            foreach (var orderId in orders)
            {
                try
                {
                    // Orders that the level does not declare are skipped silently.
                    if (!declaredOrders.ContainsKey(orderId))
                    {
                        continue;
                    }

                    // Each icon is a clone of the _itemContainer template. The private
                    // CreateWishes overload fills it with product prefabs and returns the largest
                    // product size, which becomes the icon size.
                    var orderIcon = Instantiate(_itemContainer, _container);
                    
                    _icons[orderId] = orderIcon;
                    
                    orderIcon.sizeDelta = CreateWishes(orderId, orderIcon);
                    
                    var identity = orderIcon.GetComponent<global::Components.Identity>();
                    
                    SetChildIdentityGroup(identity);
                    
                    identity.Id = orderId;
                    identity.Register();
                }
                catch (System.Exception e)
                {
                    // An exception for one order is logged, and the loop continues with the next
                    // order.
                    Debug.LogException(e);
                }
            }
            
            // Sum of icon heights. With no icons it is 0, so the check below fails and no division
            // happens.
            float totalHeight = _icons.Values.Sum(i => i.rect.height);
            
            if (_container.rect.height < totalHeight)
            {
                // Example: a container 300 high and icons totalling 400 give a scale of 0.75. Each
                // icon is scaled to 0.75 and its height is cut by the same factor so the stack
                // fits.
                float scale = _container.rect.height / totalHeight;
                
                foreach (var icon in _icons)
                {
                    RectTransform rect = icon.Value;
                    
                    rect.localScale = new Vector3(scale, scale);
                    
                    rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y * scale);
                }
            }
        }

        public Transform UseWish(string orderId)
        {
            if (_icons.ContainsKey(orderId))
            {
                var icon = _icons[orderId];

                // Once removed, later UseWish or InteractWish calls for this id return null, and
                // Clean no longer destroys the icon through _icons.
                _icons.Remove(orderId);
                
                return icon;
            }

            return null;
        }
        
        public Transform InteractWish(string orderId)
        {
            if (_icons.ContainsKey(orderId))
            {
                var icon = _icons[orderId];
                // Pulses between the current scale and 1.33 times it, half a second each way,
                // looping without end under _interactTweenTarget.
                Vector3 toScale = icon.localScale;
                icon.DOScale(toScale*1.33f, 0.5f)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetTarget(_interactTweenTarget);
                return icon;
            }

            return null;
        }
        /// <summary>
        /// Instantiates one prefab per product of the order into container. Each prefab is chosen
        /// by the product's current skin under the city and segment path. Returns the largest
        /// scaled width and height found.
        /// </summary>
        private Vector2 CreateWishes(string orderId, Transform container)
        {
            var products = GameUtility.GetProductsFromOrder(orderId);
            
            Vector2 maxSize = Vector2.zero;
            
            var productInstances = new List<Transform>();
            
            // For order "Dress_11", the product "Dress_1" is dropped from the list before
            // instancing.
            if (orderId == "Dress_11" && products.Contains("Dress_1"))
            {
                products.Remove("Dress_1");
            }
            
            foreach (var product in products)
            {
                string skin = _skinsService.GetUsedSkin(product);
                
                var productInstance = ResourcesUtility.Instantiate<RectTransform>(
                    $"Game/{_gameInstance.CurrentCity}/Segment_{_gameInstance.CurrentSegment}/Bubble/{skin}",
                    container);

                // A null instance is skipped and does not count toward the returned size.
                if (productInstance != null)
                {
                    productInstances.Add(productInstance);
                    
                    // Size is sizeDelta times local scale, so a 100x80 prefab at scale 0.5 counts
                    // as 50x40. Vector2.Max compares width and height separately.
                    var size = new Vector2(
                        productInstance.sizeDelta.x * productInstance.localScale.x,
                        productInstance.sizeDelta.y * productInstance.localScale.y);
                    
                    maxSize = Vector2.Max(maxSize, size);

                    // Prefabs placed at z of -1 or less become the first sibling, so the UI draws
                    // them behind the other products.
                    if (productInstance.localPosition.z <= -1f)
                    {
                        productInstance.SetSiblingIndex(0);
                    }
                }
            }

            var bracelets = productInstances.Where(x => x.name.StartsWith("BraceletAccessory_"));

            int braceletsCount = bracelets.Count();
            
            // Two or more bracelets fan out diagonally around the centre. For 3, halfMaxIndex is
            // 1, giving offsets (13,13), (0,0) and (-13,-13) and sorting orders 5, 4 and 3, so the
            // first bracelet draws on top.
            if (braceletsCount > 1)
            {
                float xShift = 13f;

                int index = 0;

                float halfMaxIndex = 0.5f * (braceletsCount - 1);
                
                foreach (var bracelet in bracelets)
                {
                    bracelet.localPosition = new Vector3((halfMaxIndex - index) * xShift, (halfMaxIndex - index) * xShift, 0f);
                    
                    foreach (var spriteRenderer in bracelet.GetComponentsInChildren<SpriteRenderer>())
                    {
                        spriteRenderer.sortingOrder = 5 - index;
                    }
                    
                    index++;
                }
            }
            
            return maxSize;
        }
        
        private Dictionary<string, RectTransform> _icons = new Dictionary<string, RectTransform>();

        private void Clean()
        {
            // Destroys tracked icons and empties the dictionary, then clears whatever remains
            // under _container.
            foreach (var icon in _icons)
            {
                Destroy(icon.Value.gameObject);
            }
            _icons.Clear();
            _container.DestroyChildren();
        }
        
        private void SetChildIdentityGroup(global::Components.Identity childIdentity)
        {
            // The group is "<bubble group>_<bubble id>", so it depends on Init having set
            // _identity.Id first.
            childIdentity.Group = _identity.Group + "_" + _identity.Id;
        }

        public float Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                // Every set refreshes the fill, the colour and the danger state, even when the
                // value is unchanged.
                _progress = value;
                UpdateProgress();
            }
        }

        protected void UpdateProgress()
        {
            if (_progressImage != null)
            {
                // The image fill amount and the gradient both work on the 0 to 1 range, and both
                // take the raw progress value.
                _progressImage.fillAmount = Progress;
                _progressImage.color = _progressColor.Evaluate(Progress);
                
                // The activeSelf check starts the pulse only once; without it, every progress
                // update in danger would stack another relative size loop. The backdrop grows by
                // 20x20 and shrinks back repeatedly until Show or Hide kills _tweenTarget.
                if (!_backDangerImage.gameObject.activeSelf 
                    && GameUtility.GetIfOrderProgressDanger(Progress))
                {
                    _backDangerImage.SetActive(true);
                    _backDangerImage.rectTransform.DOSizeDelta(new Vector2(20f, 20f), 0.5f)
                        .SetRelative(true)
                        .SetLoops(-1, LoopType.Yoyo)
                        .SetTarget(_tweenTarget);
                }
            }
        }
    }
}
