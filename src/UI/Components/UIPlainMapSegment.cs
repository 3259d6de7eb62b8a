using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Components
{
    /// <summary>
    /// One segment of the plain map strip: its icon, lit while enabled (centred); a click reports
    /// the segment.
    /// </summary>
    public class UIPlainMapSegment : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image _icon;

        private bool _enabled;

        public event Action<UIPlainMapSegment> Clicked;

        public int SegmentIndex { get; set; }

        public Sprite Icon { set { _icon.sprite = value; } }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                _icon.color = value ? Color.white : new Color(0.5f, 0.5f, 0.5f);
            }
        }

        public RectTransform RectTransform => transform as RectTransform;

        public void OnPointerClick(PointerEventData eventData)
        {
            Clicked?.Invoke(this);
        }
    }
}
