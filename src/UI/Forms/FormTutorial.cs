/*
 * Tutorial overlay that highlights one step's target with a blocker window and an animated
 * pointer, plus an optional second pointer, a localized speech bubble, a pulsing tap-to-continue
 * label and an arrow between two objects. ShowTutorial stores the step data, hides the previous
 * step's elements and activates the new ones at zero size. It then waits to the end of the frame,
 * resolves target objects through the identity manager, converts their positions into this form's
 * local space and tweens the elements into place. All tweens share one target object, so
 * HideTutorial can stop them in a single call. For global steps, a pointer-down on the form raises
 * GlobalCloseEvent.
 */
using Data;
using DG.Tweening;
using I2.Loc;
using Kernel.UI;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Forms
{
    [RequireComponent(typeof(FormTutorialMediator))]
    public class FormTutorial : Form, IPointerDownHandler
    {
        /// <summary>
        /// Shared DOTween target for every tween this form starts; DOTween.Kill on it stops them
        /// all, including the endless loops.
        /// </summary>
        private object _tweenTarget = new object();

        [SerializeField]
        private Canvas _canvas;

        [SerializeField]
        private RectTransform _blockerPivot;

        [SerializeField]
        private Graphic _blockerCenter;

        [Space]
        [SerializeField]
        private RectTransform _pointerPivot;

        [SerializeField]
        private RectTransform _pointerCenter;

        [SerializeField]
        private RectTransform _pointerTop;

        [SerializeField]
        private RectTransform _pointerBottom;

        [SerializeField]
        private RectTransform _pointerLeft;

        [SerializeField]
        private RectTransform _pointerRight;

        [SerializeField]
        private Image _pointerStroke;

        [SerializeField]
        private Graphic _pointerFinger;

        [Space]
        [SerializeField]
        private RectTransform _pointerExtraPivot;

        [SerializeField]
        private Image _pointerExtraStroke;

        [Space]
        [SerializeField]
        private RectTransform _bubblePivot;

        [SerializeField]
        private TMP_Text _bubbleText;

        [Space]
        [SerializeField]
        private CanvasGroup _tapToContimueLabel;
        
        [Space]
        [SerializeField]
        private RectTransform _arrowPivot;

        [SerializeField]
        private Image _arrow;

        /// <summary>
        /// Results of the last measurement, in this form's local space; written by the Calculate
        /// methods and read by the Set methods.
        /// </summary>
        private Vector2 _pointerPosition = Vector2.zero;

        private Vector2 _pointerSize = Vector2.zero;

        private Vector2 _pointerExtraPosition = Vector2.zero;

        private Vector2 _pointerExtraSize = Vector2.zero;

        private Vector2 _arrowBeginPosition = Vector2.zero;

        private Vector2 _arrowEndPosition = Vector2.zero;

        private RectTransform _rectTransform;

        private TutorialStepData _data;

        /// <summary>
        /// Target passed in with ShowTutorial and used by pointers that set AutoIdentity; may be
        /// null.
        /// </summary>
        private global::Components.Identity _autoIdentity;

        private float _arrowHeight;

        private float _arrowAngle;

        public event Action GlobalCloseEvent;

        protected override void Awake()
        {
            base.Awake();

            _rectTransform = (RectTransform)transform;
        }

        protected override void Start()
        {
            base.Start();

            // With overrideSorting the canvas uses its own sorting order instead of inheriting it
            // from a parent canvas.
            _canvas.overrideSorting = true;
        }

        public void ShowTutorial(Data.TutorialStepData stepData, global::Components.Identity autoIdentity = null)
        {
            StartCoroutine(ShowTutorial_Internal(stepData, autoIdentity));
        }

        private IEnumerator ShowTutorial_Internal(Data.TutorialStepData stepData, global::Components.Identity autoIdentity)
        {
            // _data is assigned before HideTutorial, so the new step's pointer decides what stays
            // visible: if it sets RemainShownStroke, the previous pointer and stroke are kept.
            _data = stepData;
            _autoIdentity = autoIdentity;
            HideTutorial();

            ShowBlocker();
            ShowPointer();
            ShowBubble();
            ShowTapToContinueLabel();
            ShowArrow();

            // Targets are measured only from here on; until then the elements just shown sit at
            // zero size and position.
            yield return new WaitForEndOfFrame();

            // The blocker follows the main pointer's rectangle; with no main pointer it stays at
            // zero size.
            if (CalculatePointerPositionAndSize(_data.Pointer, out _pointerPosition, out _pointerSize))
            {
                SetBlocker();
                SetPointer();
            }

            if (CalculatePointerPositionAndSize(_data.PointerExtra, out _pointerExtraPosition, out _pointerExtraSize))
            {
                ShowPointerExtra();
                SetPointerExtra();
            }

            if (CalculateArrowPositionAndSize())
            {
                SetArrow();
            }
        }

        public void HideTutorial()
        {
            DOTween.Kill(_tweenTarget);

            _blockerPivot.SetActive(false);

            // The pointer parts are kept only when the current step asks to keep the stroke;
            // otherwise every pointer part is hidden.
            if (_data.Pointer == null || _data.Pointer != null && !_data.Pointer.RemainShownStroke)
            {
                _pointerPivot.SetActive(false);
                _pointerCenter.SetActive(false);
                _pointerTop.SetActive(false);
                _pointerBottom.SetActive(false);
                _pointerLeft.SetActive(false);
                _pointerRight.SetActive(false);
                _pointerStroke.SetActive(false);
                _pointerFinger.SetActive(false);
            }

            _pointerExtraPivot.SetActive(false);
            _pointerExtraStroke.SetActive(false);

            _bubblePivot.SetActive(false);

            _tapToContimueLabel.SetActive(false);

            _arrowPivot.SetActive(false);
            _arrow.SetActive(false);
        }

        private void ShowBlocker()
        {
            _blockerPivot.SetActive(true);

            // When the step is global the center takes raycasts; otherwise taps pass through it.
            _blockerCenter.raycastTarget = _data.Global;
            _blockerPivot.anchoredPosition = Vector3.zero;
            _blockerPivot.sizeDelta = Vector3.zero;
        }

        private void SetBlocker()
        {
            _blockerPivot.anchoredPosition = _pointerPosition;
            _blockerPivot.sizeDelta = _pointerSize;
        }

        private void ShowPointer()
        {
            if (_data.Pointer == null || _data.Pointer != null && !_data.Pointer.RemainShownStroke)
            {
                _pointerPivot.SetActive(true);
                _pointerPivot.anchoredPosition = Vector3.zero;
                _pointerPivot.sizeDelta = Vector3.zero;

                // With a second pointer only the pivot is activated; the center and edge parts
                // stay hidden.
                if (_data.PointerExtra == null)
                {
                    _pointerCenter.SetActive(true);
                    _pointerTop.SetActive(true);
                    _pointerBottom.SetActive(true);
                    _pointerLeft.SetActive(true);
                    _pointerRight.SetActive(true);
                }
            }
        }

        private void ShowPointerExtra()
        {
            _pointerExtraPivot.SetActive(true);
            _pointerExtraPivot.anchoredPosition = Vector3.zero;
            _pointerExtraPivot.sizeDelta = Vector3.zero;
        }

        private void SetPointer()
        {
            // When the stroke is kept, the pivot and stroke are left untouched and only the finger
            // is redone.
            if (!_data.Pointer.RemainShownStroke)
            {
                _pointerPivot.anchoredPosition = _pointerPosition;
                _pointerPivot.sizeDelta = Vector2.zero;
                // Grows from zero to the measured size over 0.33 s after a 0.33 s delay;
                // SetUpdate(true) makes it run independently of Time.timeScale.
                _pointerPivot.DOSizeDelta(_pointerSize, 0.33f)
                    .SetDelay(0.33f)
                    .SetUpdate(true)
                    .SetTarget(_tweenTarget);

                _pointerStroke.SetActive(_data.Pointer.ShowStroke);
                if (_data.Pointer.ShowStroke)
                {
                    // The stroke is 20 units larger on each axis, so a 100 x 50 pointer gets a 120
                    // x 70 stroke, and it is drawn in by filling from 0 to 1 over one second.
                    Vector2 pointerStrokeSize = _pointerSize + Vector2.one * 20;
                    _pointerStroke.transform.localPosition = Vector3.zero;
                    _pointerStroke.rectTransform.sizeDelta = pointerStrokeSize;
                    _pointerStroke.fillAmount = 0;
                    _pointerStroke.DOFillAmount(1, 1)
                        .SetDelay(0.33f)
                        .SetUpdate(true)
                        .SetTarget(_tweenTarget);
                }
            }

            SetPointerFinger();
        }

        private void SetPointerFinger()
        {
            _pointerFinger.SetActive(_data.Pointer.ShowFinger);
            if (_data.Pointer.ShowFinger)
            {
                _pointerFinger.transform.localPosition = _data.Pointer.FingerPosition;
                _pointerFinger.transform.localScale = Vector3.zero;
                // Pops in from zero scale after FingerDelay, then pulses between 1 and 1.2
                // forever; the loop is created in OnComplete and also gets _tweenTarget, so
                // HideTutorial stops it too.
                _pointerFinger.transform.DOScale(Vector3.one, 0.33f)
                    .SetDelay(_data.Pointer.FingerDelay)
                    .SetUpdate(true)
                    .SetTarget(_tweenTarget)
                    .OnComplete(() =>
                    {
                        _pointerFinger.transform.DOScale(Vector3.one * 1.2f, 1)
                            .SetLoops(-1, LoopType.Yoyo)
                            .SetUpdate(true)
                            .SetTarget(_tweenTarget);
                    });
            }
        }

        private void SetPointerExtra()
        {
            _pointerExtraPivot.anchoredPosition = _pointerExtraPosition;
            _pointerExtraPivot.sizeDelta = Vector2.zero;
            // Uses the same grow and stroke animation as the main pointer, but RemainShownStroke
            // never skips it.
            _pointerExtraPivot.DOSizeDelta(_pointerExtraSize, 0.33f)
                .SetDelay(0.33f)
                .SetUpdate(true)
                .SetTarget(_tweenTarget);

            _pointerExtraStroke.SetActive(_data.PointerExtra.ShowStroke);
            if (_data.PointerExtra.ShowStroke)
            {
                Vector2 pointerStrokeSize = _pointerExtraSize + Vector2.one * 20;
                _pointerExtraStroke.transform.localPosition = Vector3.zero;
                _pointerExtraStroke.rectTransform.sizeDelta = pointerStrokeSize;
                _pointerExtraStroke.fillAmount = 0;
                _pointerExtraStroke.DOFillAmount(1, 1)
                    .SetDelay(0.33f)
                    .SetUpdate(true)
                    .SetTarget(_tweenTarget);
            }
        }

        private void ShowArrow()
        {
            _arrowPivot.SetActive(true);
            _arrowPivot.anchoredPosition = Vector3.zero;
            // Rotation is reset here because SetArrow uses Rotate, which adds to the current
            // rotation; without the reset, angles would pile up across steps.
            _arrowPivot.rotation = Quaternion.identity;
        }

        private void SetArrow()
        {
            _arrowPivot.anchoredPosition = _arrowBeginPosition;
            _arrowPivot.Rotate(new Vector3(0f, 0f, 1f), _arrowAngle);
            // Length starts at zero and tweens to the distance between the two targets, keeping
            // the current width.
            _arrowPivot.sizeDelta = new Vector2(_arrowPivot.sizeDelta.x, 0);
            _arrowPivot.DOSizeDelta(new Vector2(_arrowPivot.sizeDelta.x, _arrowHeight), 0.33f)
                .SetDelay(0.33f)
                .SetUpdate(true)
                .SetTarget(_tweenTarget);
            
            _arrow.SetActive(true);
        }

        private void ShowBubble()
        {
            // With no bubble it simply stays hidden from HideTutorial.
            if (_data.Bubble == null)
            {
                return;
            }

            _bubblePivot.SetActive(true);
            _bubblePivot.anchoredPosition = _data.Bubble.Position;
            _bubbleText.text = LocalizationManager.GetTranslation(_data.Bubble.Term);
        }

        private void ShowTapToContinueLabel()
        {
            if (!_data.Global)
            {
                return;
            }

            _tapToContimueLabel.SetActive(true);
            _tapToContimueLabel.alpha = 0;
            // Fades in over one second after a three-second delay, then fades out and in forever.
            _tapToContimueLabel.DOFade(1, 1)
                .SetDelay(3)
                .SetLoops(-1, LoopType.Yoyo)
                .SetUpdate(true)
                .SetTarget(_tweenTarget);
        }

        private bool CalculatePointerPositionAndSize(TutorialPointerData pointerData, out Vector2 position, out Vector2 size)
        {
            // Out parameters need a value on every return path, including the early false returns.
            position = size = Vector2.zero;

            if (pointerData == null)
            {
                return false;
            }

            position = Vector2.zero;
            size = pointerData.Size + pointerData.Padding;

            global::Components.Identity identity = null;
            // AutoIdentity may supply null from the caller, which is allowed and leaves the
            // pointer at its raw Position. A named identity that cannot be found makes the whole
            // pointer fail.
            if (pointerData.AutoIdentity)
            {
                identity = _autoIdentity;
            }
            else
            {
                identity = GetIdentity(pointerData.Identity);
                if (identity == null)
                {
                    return false;
                }
            }

            if (identity != null)
            {
                position = GetIdentityScreenPosition(identity) + pointerData.Position;
                if (pointerData.SizeByIdentity)
                {
                    // The world size is scaled by ReferencePixelPerUnit and Padding is added; for
                    // example, a 2 x 1 world rect with a factor of 100 and padding (10,10) gives
                    // 210 x 110.
                    size = identity.gameObject.GetWorldRect().size * global::Components.OrthoCamera.Main.ReferencePixelPerUnit + pointerData.Padding;
                }
            }
            else // null это нормально.
            {
                position = pointerData.Position;
            }
            
            return true;
        }

        private bool CalculateArrowPositionAndSize()
        {
            if (_data.Arrow == null)
            {
                return false;
            }

            global::Components.Identity beginIdentity = null;
            // The begin target is the arrow's own begin identity if set, otherwise the main
            // pointer's identity.
            if (_data.Arrow.BeginIdentity != null)
            {
                // A named begin identity that can't be found leaves beginIdentity null, and then
                // no arrow is set.
                beginIdentity = GetIdentity(_data.Arrow.BeginIdentity);
            }
            else if (_data.Pointer != null && _data.Pointer.Identity != null)
            {
                beginIdentity = GetIdentity(_data.Pointer.Identity);
            }
            else
            {
                Debug.LogError($"Begin identity not found. It must be declared in Arror/BeginIdentity or Pointer/Identity sections.");
                return false;
            }

            global::Components.Identity endIdentity = GetIdentity(_data.Arrow.EndIdentity);
            if (beginIdentity == null || endIdentity == null)
            {
                return false;
            }

            _arrowBeginPosition = GetIdentityScreenPosition(beginIdentity) + _data.Arrow.BeginPosition;
            _arrowEndPosition = GetIdentityScreenPosition(endIdentity) + _data.Arrow.EndPosition;

            Vector2 v1 = _arrowEndPosition - _arrowBeginPosition;
            // v2 reduces to Vector2.up, because the begin point cancels out.
            Vector2 v2 = _arrowBeginPosition + Vector2.up - _arrowBeginPosition;

            _arrowHeight = v1.magnitude;
            // SignedAngle is counterclockwise-positive from up to the begin-to-end vector. For
            // example, begin (0,0) and end (100,0) give a height of 100 and an angle of -90, which
            // SetArrow applies as a clockwise turn so the arrow's up axis points at the end.
            _arrowAngle = Vector2.SignedAngle(v2, v1);

            return true;
        }

        private global::Components.Identity GetIdentity(TutorialPointerIdentityData identityData)
        {
            // A missing identity description returns null without logging; only a failed lookup is
            // logged.
            if (identityData != null)
            {
                global::Components.Identity identity = Managers.IdentityManager.GetIdentity(identityData.Group, identityData.Id, identityData.Index, identityData.UseRegex);
                if (identity == null)
                {
                    Debug.LogErrorFormat("Identity not found, Id=\"{0}\", Group=\"{1}\"", identityData.Id, identityData.Group);
                    return null;
                }
                return identity;
            }
            return null;
        }

        private Vector2 GetIdentityScreenPosition(global::Components.Identity identity)
        {
            RectTransform rectTransform = identity.transform as RectTransform;
            // UI objects use the center of their world rect, and other objects use their transform
            // position.
            Vector3 identityPosition = rectTransform != null ? (Vector3)rectTransform.GetWorldRect().center : identity.transform.position;
            
            // The world point goes to screen space through the UI camera, then into the local
            // coordinates of this form's RectTransform.
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(global::Components.OrthoCamera.UI.Camera, identityPosition);

            bool success = RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, screenPoint, global::Components.OrthoCamera.UI.Camera, out Vector2 localPosition);
            // A failed conversion is only logged; the method still returns the out value.
            if (!success)
            {
                Debug.LogWarning("Bad identity screenPoint: " + screenPoint);
            }

            return localPosition;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // GlobalCloseEvent has no default handler, so it is checked for null; taps during
            // non-global steps are ignored here.
            if (_data != null && _data.Global && GlobalCloseEvent != null)
            {
                GlobalCloseEvent();
            }
        }
    }
}
