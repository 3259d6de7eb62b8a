/*
 * Keeps a GameObject registered with IdentityManager under a group, an id and an index. Unless
 * manual registration is set, it registers in Awake and again in OnEnable, and the IsRegistered
 * flag keeps the second call from registering twice. OnDisable unregisters, so a disabled object
 * is absent from the manager, and a manual-mode object must call Register again after it is
 * re-enabled. Changing Group, Id or Index, or calling Set, while registered removes the entry with
 * the old values and registers it again with the new ones.
 */
using Kernel.ServiceLocator;
using Managers;
using UnityEngine;

namespace Components
{
    public class Identity : MonoBehaviour
    {
        public bool IsRegistered { get; private set; }

        /// <summary>
        /// When true, Awake and OnEnable skip registration, and Register must be called explicitly.
        /// </summary>
        [SerializeField]
        private bool _manualRegister;

        #region Serialize Fields

        [SerializeField]
        private string _group;

        [SerializeField]
        private string _id;

        [SerializeField]
        private int _index;

        #endregion
        
        #region Lifecycle

        protected void Awake()
        {
            if (!_manualRegister)
            {
                Register();
            }
        }

        protected void OnEnable()
        {
            if (!_manualRegister)
            {
                Register();
            }
        }

        protected void OnDisable()
        {
            UnRegister();
        }
        
        #endregion

        public void Register()
        {
            if (!IsRegistered)
            {
                // The flag is set before the manager call, so a nested Register call made during
                // it does nothing.
                IsRegistered = true;
                IdentityManager.Register(this);
            }
        }

        public void UnRegister()
        {
            if (IsRegistered)
            {
                IdentityManager.UnRegister(this);
                IsRegistered = false;
            }
        }

        public Vector3 Position => transform.position;

        public Rect WorldRect => gameObject.GetWorldRect();

        public void Set(string group, string id)
        {
            // Both values change between a single unregister and register pair, whereas setting
            // Group and then Id would re-register twice.
            if (IsRegistered)
            {
                IdentityManager.UnRegister(this);
                _group = group;
                _id = id;    
                IdentityManager.Register(this);
            }
            else
            {
                _group = group;
                _id = id;
            }            
        }

        public string Group
        {
            get
            {
                return _group;
            }

            set
            {
                if (IsRegistered)
                {
                    IdentityManager.UnRegister(this);
                    _group = value;
                    IdentityManager.Register(this);
                }
                else
                {
                    _group = value;
                }
            }           
        }

        public string Id
        {
            get
            {
                return _id;
            }

            set
            {
                if (IsRegistered)
                {
                    IdentityManager.UnRegister(this);
                    _id = value;
                    IdentityManager.Register(this);
                }
                else
                {
                    _id = value;
                }
            }
        }

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                if (IsRegistered)
                {
                    IdentityManager.UnRegister(this);
                    _index = value;
                    IdentityManager.Register(this);
                }
                else
                {
                    _index = value;
                }
            }
        }

        public override string ToString()
        {
            return $"{this.gameObject}, Group: {this.Group}, Id: {this.Id}, Index: {this.Index}";
        }
    }
}
