/*
 * Builds a horizontal row of map segments for the current city, one per index, with icons loaded
 * from Resources. It pads the row so the first and last segments can scroll to the viewport's
 * center. While scrolling, only segments whose world rect contains the viewport center captured in
 * Init stay enabled. Segment clicks are re-raised as SegmentClicked with the segment's index. Init
 * destroys segments from an earlier call, and OnDestroy unsubscribes from those still listed.
 */
using System;
using System.Collections.Generic;
using Kernel.UI;
using Kernel.HSM;
using UI.Forms;
using UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Forms
{
    [RequireComponent(typeof(FormPlainMapUIMediator))]
    public class FormPlainMapUI : Form
    {
        [SerializeField]
        private RectTransform _segmentsViewport;
        [SerializeField]
        private HorizontalLayoutGroup _segmentsContainer;
        [SerializeField]
        private UIPlainMapSegment _segmentPrefab;

        /// <summary>
        /// Holds the segments of the latest Init, in index order.
        /// </summary>
        private List<UIPlainMapSegment> _segments = new List<UIPlainMapSegment>();
        /// <summary>
        /// World-space center of the viewport, set in Init and used as the selection point while
        /// scrolling.
        /// </summary>
        private Vector2 _segmentsViewportCenter;

        public ScrollRect.ScrollRectEvent SegmentsScrollRect_OnValueChanged { get; private set; }

        public event Action<int> SegmentClicked;

        /// <summary>
        /// Init replaces the segments of an earlier call, so the form can be opened again.
        /// </summary>
        public void Init(string currentCity, int segmentsCount)
        {
            foreach (var segment in _segments)
            {
                Destroy(segment.gameObject);
            }
            _segments.Clear();

            for (int i = 0; i < segmentsCount; i++)
            {
                UIPlainMapSegment segment = Instantiate(_segmentPrefab, _segmentsContainer.transform);
                _segments.Add(segment);

                segment.SegmentIndex = i;
                segment.Icon = Resources.Load<Image>($"PlainMap/{currentCity}/Segment_{i}/SegmentIcon").sprite;
                // Only segment 0 starts enabled, because the padding places it at the viewport
                // center before any scroll.
                segment.Enabled = i == 0;
                segment.Clicked += Segment_Clicked;
            }

            // Guards the _segments[0] access when segmentsCount is 0 or less.
            if (_segments.Count > 0)
            {
                // Example: viewport width 800 and segment width 200 give 400 - 100 = 300 padding
                // on each side, so the first segment's center sits on the viewport center. The
                // cast truncates fractions.
                var segmentPadding = (int)(_segmentsViewport.rect.width / 2 - _segments[0].RectTransform.rect.width / 2);
                _segmentsContainer.padding.left =
                _segmentsContainer.padding.right = segmentPadding;
            }
            // Captured once per Init, so scroll checks compare against this point.
            _segmentsViewportCenter = _segmentsViewport.GetWorldRect().center;
        }

        /// <summary>
        /// Enables each segment whose world rect contains the captured center and disables the
        /// rest, changing Enabled only when its value differs.
        /// </summary>
        public void SegmentsScrollOnValueChanged(Vector2 value)
        {
            foreach (var segment in _segments)
            {
                if (segment.RectTransform.GetWorldRect().Contains(_segmentsViewportCenter))
                {
                    if (!segment.Enabled)
                    {
                        segment.Enabled = true;
                    }
                }
                else if (segment.Enabled)
                {
                    segment.Enabled = false;
                }
            }
        }

        private void OnDestroy()
        {
            foreach (var segment in _segments)
            {
                segment.Clicked -= Segment_Clicked;
            }
            _segments.Clear();
        }

        private void Segment_Clicked(UIPlainMapSegment segment)
        {
            // Forwards the index, not the segment object, so listeners need no component
            // reference.
            SegmentClicked?.Invoke(segment.SegmentIndex);
        }
    }
}
