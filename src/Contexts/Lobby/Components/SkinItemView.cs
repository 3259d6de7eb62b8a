/*
 * Marks a selectable lobby item. It shows or removes a spawned unlock-level label at
 * _uiUnlockPivot. When clicked with a non-empty Id, it publishes a selection message and plays a
 * click sound.
 */
using DarkTonic.MasterAudio;
using Kernel.HSM;
using UI.Behaviours;
using UI.Components;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Contexts.Lobby.Components
{
    public class SkinItemView : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField]
        private Transform _pivot;
        [SerializeField]
        private Transform _uiUnlockPivot;

        private UIUnlockLevel _uiUnlockLevel;
        private UIElementsBehaviour _uiElementsBehaviour;

        /// <summary>
        /// LobbySceneSystem sets this to empty for locked items, which turns off selection.
        /// </summary>
        public string Id
        {
            get; set;
        }

        public Transform Pivot => _pivot;

        #region MonoBehaviour members
        
        protected void Awake()
        {
            _uiElementsBehaviour = UIElementsBehaviour.GetInstance("LobbyUI");
        }

        /// <summary>
        /// Returning the label on disable means the next SetLocked spawns a fresh one rather than
        /// keeping a stale reference.
        /// </summary>
        protected void OnDisable()
        {
            if (_uiUnlockLevel != null)
            {
                _uiElementsBehaviour.Despawn(_uiUnlockLevel);
                _uiUnlockLevel = null;
            }
        }

        #endregion
        
        #region SkinItemView methods

        public void SetUnlocked()
        {
            if (_uiUnlockLevel != null)
            {
                _uiElementsBehaviour.Despawn(_uiUnlockLevel);
                _uiUnlockLevel = null;
            }
        }

        /// <summary>
        /// An existing label is reused and only its value changes; -1 is passed when no unlock
        /// level is known.
        /// </summary>
        public void SetLocked(int level)
        {
            if (_uiUnlockLevel == null)
            {
                _uiUnlockLevel = _uiElementsBehaviour.Spawn<UIUnlockLevel>(_uiUnlockPivot.position);
            }

            _uiUnlockLevel.Value = level;
        }

        #endregion

        #region IPointerDownHandler members

        public void OnPointerDown(PointerEventData eventData)
        {
            // Empty Id means a locked item, so the click is ignored silently.
            if (!string.IsNullOrEmpty(Id))
            {
                MessageRouter.Publish(new SkinItemSelectedMessage() { ItemId = Id });
                
                MasterAudio.PlaySound("menu_click");
            }
        }

        #endregion
    }
}
