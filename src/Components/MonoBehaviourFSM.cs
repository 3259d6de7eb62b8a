/*
 * A base component that owns a hierarchical state machine built by a subclass and ties it to the
 * Unity lifecycle and to pointer input. Awake calls OnInit first and then, unless this is turned
 * off in the inspector, builds the machine through CreateFsm. InitFsm can build it later and does
 * nothing if one already exists. Update ticks the machine, OnDisable stops it, and OnDestroy
 * terminates and drops it. Event methods and pointer handlers forward only while the machine
 * exists and is running, so events sent at other times are dropped.
 */
using System;
using Kernel.HSM;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Components
{
    public abstract class MonoBehaviourFSM : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
    {
        /// <summary>
        /// Shared by all instances; while it is true, pointer down and click send no events.
        /// </summary>
        public static bool DisableInput { get; set; }

        /// <summary>
        /// Builds the root state; InitFsm calls it only while FSM is null.
        /// </summary>
        protected abstract RootState CreateFsm();

        [SerializeField]
        private bool _createFsmOnAwake = true;

        protected RootState FSM { get; private set; }

        /// <summary>
        /// The real time of a press that may start a double press; -1 means no press is waiting.
        /// </summary>
        private float _lastDownTime = -1f;
        
        #region Lifecycle

        protected virtual void Awake()
        {
            OnInit();

            if (_createFsmOnAwake)
            {
                InitFsm();
            }
        }

        #endregion


        public void InitFsm()
        {
            if (FSM == null)
            {
                FSM = CreateFsm();
            }
        }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// Only stops the machine, which stays assigned until OnDestroy; nothing here starts it
        /// again on re-enable.
        /// </summary>
        protected virtual void OnDisable()
        {
            if (FSM != null)
            {
                FSM.Stop();
            }
        }

        protected virtual void OnDestroy()
        {
            if (FSM != null)
            {
                FSM.Terminate();
                // Cleared so that later Update and event calls find no machine.
                FSM = null;
            }
        }

        protected virtual void Update()
        {
            if (FSM != null)
            {
                FSM.Update();
            }
        }
        /// <summary>
        /// Runs in Awake before the machine is built, so a subclass can prepare the fields that
        /// CreateFsm uses.
        /// </summary>
        protected virtual void OnInit()
        {
        }

        public void TriggerEvent(string eventName, EventArgs args = null)
        {
            if (FSM != null && FSM.IsRun)
            {
                FSM.TriggerEvent(eventName, args);
            }
        }

        public void TriggerEventUpwards(string eventName, EventArgs args = null)
        {
            if (FSM != null && FSM.IsRun)
            {
                FSM.TriggerEventUpwards(eventName, args);
            }
        }

        public void BroadcastEvent(string eventName, EventArgs args = null)
        {
            if (FSM != null && FSM.IsRun)
            {
                FSM.BroadcastEvent(eventName, args);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!DisableInput && FSM != null && FSM.IsRun)
            {
                // A press within 0.5 s of the previous press also raises POINTER_DOUBLE_DOWN,
                // before POINTER_DOWN, and the next press starts a new pair. Real time is used, so
                // timeScale does not change the window.
                if (Time.realtimeSinceStartup - _lastDownTime <= 0.5f)
                {
                    FSM.TriggerEvent("POINTER_DOUBLE_DOWN", null);
                    _lastDownTime = -1f;
                }
                else
                {
                    _lastDownTime = Time.realtimeSinceStartup;
                }

                FSM.TriggerEvent("POINTER_DOWN", null);
            }
        }
        
        /// <summary>
        /// Clicks have no double-press tracking.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!DisableInput && FSM != null && FSM.IsRun)
            {
                FSM.TriggerEvent("POINTER_CLICK", null);
            }
        }
    }
}
