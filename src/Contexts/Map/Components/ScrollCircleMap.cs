/*
 * Turns horizontal drags into a rotation of a circular map around a pivot, with optional inertia,
 * clamped angle limits and a smaller parallax rotation. Drag handlers change Angle. LateUpdate
 * then applies Angle to the transforms, runs inertia and records the frame's change in Delta.
 * Delta also tells when a Center call has settled and CenteringEnded should fire.
 */
using System;
using Components;
using Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using Utilities;


namespace Contexts.Map.Components
{
    public class ScrollCircleMap : MonoBehaviour,
        IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        #region Inspector fields

        [SerializeField]
        private Transform _scrollPivot;

        [SerializeField]
        private BoxCollider2D _collider;

        [SerializeField]
        private Transform _mapParallax;

        [SerializeField]
        private float _scrollSensitivity = 0.05f;

        [SerializeField]
        private bool _inertia = true;

        [SerializeField]
        private float _decelerationRate = 0.01f;

        #endregion


        #region Properties

        /// <summary>
        /// Previous frame's angle minus the current one.
        /// </summary>
        public float Delta { get; private set; }

        public float Angle
        {
            get => _angle;

            // The value is first wrapped into [-90, 270) and then clamped to the limits. Example:
            // 300 wraps to -60, and -100 wraps to 260.
            set
            {
                _angle = Mathf.Repeat(value + 90, 360) - 90;
                _angle = Mathf.Clamp(_angle, MinAngle, MaxAngle);
            }
        }

        public float MinAngle
        {
            get => _minAngle;
            private set => _minAngle = value;
        }

        public float MaxAngle
        {
            get => _maxAngle;

            // MaxAngle is held at or above MinAngle as of this assignment. MinAngle's setter makes
            // no such check, so set the minimum first.
            private set => _maxAngle = Mathf.Max(MinAngle, value);
        }

        #endregion


        #region Callbacks

        public event Action CenteringEnded = () => { };

        #endregion


        #region Fields

        /// <summary>
        /// The default limits of 0 and 360 cut the wrapped range [-90, 270) down to [0, 270).
        /// </summary>
        private float _maxAngle = 360;

        private bool _isDragging;
        private bool _isCentering;

        private float _velocity;
        private float _prevAngle;
        private float _angle;
        private float _minAngle;

        #endregion


        #region Public methods

        /// <summary>
        /// Jumps straight to the target angle and stops inertia. CenteringEnded then fires on the
        /// first LateUpdate where Delta is about zero: the frame after the jump, or the first frame
        /// if the map was already there.
        /// </summary>
        public void Center(Vector3 position)
        {
            Angle = GetAngleForPosition(position);
            _velocity = 0;
            _isCentering = true;
        }

        public void SetMinAngle(Vector3 position)
        {
            MinAngle = GetAngleForPosition(position);
        }

        public void SetMinAngle(float angle)
        {
            MinAngle = angle;
        }

        public void SetMaxAngle(Vector3 position)
        {
            MaxAngle = GetAngleForPosition(position);
        }

        public void SetMaxAngle(float angle)
        {
            MaxAngle = angle;
        }

        #endregion


        #region MonoBehaviour's methods

        private void Awake()
        {
            // The collider is sized to the camera's on-screen world rectangle.
            _collider.size = OrthoCamera.Main.Camera.GetScreenWorldRect().size;
        }

        private void OnEnable()
        {
            _velocity = 0;
        }

        #endregion


        #region IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // A new touch stops any coasting left over from the last drag.
            _velocity = 0;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _isDragging = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _isDragging = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Dragging right lowers the angle: 20 pixels at sensitivity 0.05 subtracts 1 degree.
            Angle -= eventData.delta.x * _scrollSensitivity;
        }

        #endregion


        #region Private methods

        private void LateUpdate()
        {
            UpdatePosition();
            ApplyInertia();
            // ApplyInertia must run before _prevAngle is updated, because it measures drag speed
            // against the previous frame's angle.
            Delta = _prevAngle - Angle;
            _prevAngle = Angle;
            CheckCenteringEnded();
        }

        private void CheckCenteringEnded()
        {
            if (!_isCentering || !Mathf.Approximately(Delta, 0))
            {
                return;
            }

            _isCentering = false;
            CenteringEnded();
        }

        private void UpdatePosition()
        {
            // Parallax turns 10 degrees per 180 degrees of map, offset by -5: Angle 0 gives -5, 90
            // gives 0 and 180 gives 5.
            _mapParallax.localRotation = Quaternion.AngleAxis(Angle / 180 * 10 - 5, Vector3.forward);
            _scrollPivot.transform.localRotation = Quaternion.AngleAxis(Angle, Vector3.forward);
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
                var vel = (Angle - _prevAngle) / deltaTime;
                // Speed in degrees per second is smoothed toward the measured value by a factor of
                // deltaTime * 10, about 0.17 at 60 fps.
                _velocity = Mathf.Lerp(_velocity, vel, deltaTime * 10);
            }
            else
            {
                // Decay does not depend on frame rate. With a rate of 0.01 the speed falls to 1%
                // per second, so 100 degrees per second becomes 10 after half a second. Below 1 it
                // stops.
                _velocity *= Mathf.Pow(_decelerationRate, deltaTime);

                if (Mathf.Abs(_velocity) < 1)
                {
                    _velocity = 0;
                    return;
                }

                // Coasting goes through the Angle setter, so it is wrapped and clamped too.
                Angle += _velocity * deltaTime;
            }
        }

        #endregion


        #region Other methods

        private float GetAngleForPosition(Vector3 position)
        {
            // The sign follows SignedAngle about forward: a point straight right of the pivot
            // gives 90, straight left gives -90 and straight above gives 0.
            return Vector3.SignedAngle(position - _scrollPivot.position, Vector3.up, Vector3.forward);
        }

        #endregion
    }
}
