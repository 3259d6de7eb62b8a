/*
 * Scrolls a flat map sideways by placing a pivot at minus PosX, following one pointer's drags with
 * optional inertia and clamped limits. Drags are converted from screen to world space and then
 * into this object's local space, so the content tracks the finger. LateUpdate applies the
 * position, then updates or decays velocity and records the previous position. Center and the
 * limit setters express world points as x in the pivot's local space.
 */
using Components;
using Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using Utilities;


namespace Contexts.Map.Components
{
    public class ScrollMap : MonoBehaviour,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        #region Inspector fields

        [SerializeField]
        private Transform _scrollPivot;

        [SerializeField]
        private BoxCollider2D _collider;

        [SerializeField]
        private bool _inertia = true;

        [SerializeField]
        private float _decelerationRate = 0.01f;

        #endregion


        #region Properties

        public float PosX
        {
            get => _posX;

            // Clamped to [MinPosX, MaxPosX], which is 0 to 100 with the defaults.
            set => _posX = Mathf.Clamp(value, MinPosX, MaxPosX);
        }

        public float MinPosX
        {
            get => _minPosX;
            private set => _minPosX = value;
        }

        public float MaxPosX
        {
            get => _maxPosX;

            // Held at or above MinPosX as of this assignment, so set the minimum before the
            // maximum.
            private set => _maxPosX = Mathf.Max(MinPosX, value);
        }

        #endregion


        #region Fields

        private float _maxPosX = 100;

        private Camera _camera;
        private Vector3 _prevPointerPosition;
        private bool _isDragging;

        private float _velocity;
        private float _prevPosX;
        private float _posX;
        private float _minPosX;
        private int _pointerId;

        #endregion


        #region Public methods

        /// <summary>
        /// The pivot moves at once instead of waiting for LateUpdate. For a point on the pivot's
        /// content, with a pivot that has no scale or rotation, that point ends at x 0 of the
        /// pivot's parent unless clamping stops it.
        /// </summary>
        public void Center(Vector3 position)
        {
            PosX = GetPosXByPosition(position);
            _velocity = 0;
            UpdatePosition();
        }

        public void SetMinPosition(Vector3 position)
        {
            MinPosX = GetPosXByPosition(position);
        }

        public void SetMaxPosition(Vector3 position)
        {
            MaxPosX = GetPosXByPosition(position);
        }

        #endregion


        #region MonoBehaviour's methods

        private void Start()
        {
            _camera = OrthoCamera.Main.Camera;
            // The camera is cached for the drag handlers, and the collider is sized to the
            // screen's world rectangle.
            _collider.size = _camera.GetScreenWorldRect().size;
        }

        private void OnEnable()
        {
            _velocity = 0;
        }

        private void OnDisable()
        {
            // Applies the latest PosX, because LateUpdate stops running once the component is
            // disabled.
            UpdatePosition();
        }

        #endregion


        #region IBeginDragHandler, IDragHandler, IEndDragHandler

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Only the first pointer drives the scroll. Later pointers are ignored until it ends,
            // since OnDrag and OnEndDrag check the stored pointer id.
            if (_isDragging)
            {
                return;
            }

            _velocity = 0;
            _pointerId = eventData.pointerId;
            _isDragging = true;
            _prevPointerPosition = _camera.ScreenToWorldPoint(eventData.position);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!CheckPointer(eventData))
            {
                return;
            }

            _isDragging = false;
            _prevPointerPosition = Vector3.zero;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!CheckPointer(eventData))
            {
                return;
            }

            var position = _camera.ScreenToWorldPoint(eventData.position);
            // Example: the finger moves 2 world units right with no scaling, so PosX goes from 5
            // to 3 and the pivot from -5 to -3, moving the content 2 units right with the finger.
            var delta = position - _prevPointerPosition;
            // The world delta is converted through this transform as a vector, so that scale and
            // rotation apply but no position offset.
            PosX -= transform.InverseTransformVector(delta).x;

            _prevPointerPosition = position;
        }

        private bool CheckPointer(PointerEventData eventData)
        {
            return eventData.pointerId == _pointerId;
        }
        #endregion


        #region Private methods

        private void LateUpdate()
        {
            UpdatePosition();
            ApplyInertia();
            // Stored after ApplyInertia, which measures drag speed from the previous frame's PosX.
            _prevPosX = PosX;
        }

        private void UpdatePosition()
        {
            _scrollPivot.SetXLocalPosition(-PosX);
        }

        private void ApplyInertia()
        {
            // A paused frame has no time to measure or move by.
            if (!_inertia || Time.deltaTime <= 0)
            {
                return;
            }

            var deltaTime = Time.deltaTime;
            if (_isDragging)
            {
                var velocity = (PosX - _prevPosX) / deltaTime;
                // Smoothed toward the measured speed by a factor of deltaTime * 10.
                _velocity = Mathf.Lerp(_velocity, velocity, deltaTime * 10);
            }
            else
            {
                // Decays to the rate's fraction per second: 0.01 leaves 1% after one second, and
                // speeds below 1 stop.
                _velocity *= Mathf.Pow(_decelerationRate, deltaTime);

                if (Mathf.Abs(_velocity) < 1)
                {
                    _velocity = 0;
                    return;
                }

                // Goes through the clamp, so the position halts at a limit while velocity keeps
                // decaying on its own.
                PosX += _velocity * deltaTime;
            }
        }

        #endregion


        #region Other methods

        private float GetPosXByPosition(Vector3 position)
        {
            return _scrollPivot.InverseTransformPoint(position).x;
        }

        #endregion
    }
}
