/*
 * Base class for scene entities. It finds the entity's Identity and 2D trigger, tracks
 * registration, and on Start can swap in a variant object picked by the upgrade's Count.
 * Registration and trigger state work together: the collider is enabled only while the entity is
 * registered and the trigger flag is on. Unregistering also disables the component itself.
 */
using System.Collections.Generic;
using Components;
using Data;
using UnityEngine;

namespace Contexts.Game.Components
{
    public abstract class SceneEntity : MonoBehaviourFSM
    {
        [SerializeField]
        private Transform _pivot;

        [SerializeField]
        private bool _autoRegister;

        [SerializeField]
        private List<EntityCountDependentData> _countDependentSettings;

        public Identity Identity { get; private set; }

        public Animator Animator { get; protected set; }

        public Collider2D Trigger { get; private set; }

        public EntityData Data { get; set; }

        public int UpgradeLevel { get; set; }
        public EntityUpgradeData UpgradeData { get; set; }

        public Transform View { get; private set; }

        public Transform Pivot => _pivot;

        private bool _isRegistered;
        private bool _isTriggerEnabled;

        public virtual void ViewLoadedHandler(Transform view)
        {
            View = view;
            var entityAnimation = View.GetComponent<EntityAnimation>();
            if (entityAnimation != null)
            {
                entityAnimation.Init(FSM);
            }
        }

        protected override void OnInit()
        {
            Identity = GetComponent<Identity>();
            Trigger = GetComponent<Collider2D>();
            IsTriggerEnabled = true;

            // An auto-registered entity treats its own transform as the loaded view.
            IsRegistered = _autoRegister;
            if (_autoRegister)
            {
                ViewLoadedHandler(transform);
            }
        }

        protected override void Start()
        {
            base.Start();

            if (_countDependentSettings != null && _countDependentSettings.Count > 0)
            {
                EntityCountDependentData findDependentData = null;
                // The scan runs from the end, and the first entry whose Count is at most
                // UpgradeData.Count is activated; every other entry is deactivated. For example,
                // Counts 1, 3, 5 with UpgradeData.Count 4 activates the entry with Count 3.
                for(var i = _countDependentSettings.Count - 1; i >= 0; i--)
                {
                    var dependentData = _countDependentSettings[i];
                    if (dependentData.Count <= UpgradeData.Count && findDependentData == null)
                    {
                        findDependentData = dependentData;
                        dependentData.ReplaceObject.SetActive(true);
                    }
                    else
                    {
                        dependentData.ReplaceObject.SetActive(false);
                    }
                }

                var replaceTransform = findDependentData.ReplaceObject;
                // The entity is moved by the chosen object's local offset, and the object's own
                // offset is then zeroed.
                transform.position += replaceTransform.localPosition;
                replaceTransform.localPosition = Vector3.zero;

                Pivot.position += (Vector3)findDependentData.PivotOffset;
                // The old collider is disabled before the replacement's collider becomes the
                // trigger, which is then enabled.
                IsTriggerEnabled = false;
                Trigger = replaceTransform.GetComponent<Collider2D>();
                IsTriggerEnabled = true;
            }
        }

        public bool IsTriggerEnabled
        {
            get
            {
                // Reads false whenever there is no trigger, even if the flag was set.
                return _isTriggerEnabled && Trigger != null;
            }
            set
            {
                _isTriggerEnabled = value;
                if (Trigger != null)
                {
                    Trigger.enabled = value;
                }
            }
        }

        public bool IsRegistered
        {
            get
            {
                return _isRegistered;
            }
            set
            {
                if (Trigger != null)
                {
                    // The collider follows the trigger flag only while registered; unregistering
                    // turns it off without changing the flag.
                    Trigger.enabled = value ? IsTriggerEnabled : false;
                }
                enabled = value;
                _isRegistered = value;
            }
        }
    }
}
