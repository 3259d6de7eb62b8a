/*
 * Shows a draft prefab and animates component prefabs flying into it. Init clears both containers,
 * stores a pointer-down callback and loads the draft prefab from the current city and segment's
 * Selector folder. AddComponent loads the skinned component prefab and moves it onto the draft. A
 * pointer-down on this element runs the stored callback; when the hit object is the blocker, the
 * press is first forwarded to the objects under the pointer.
 */
namespace UI.Components
{
    using DG.Tweening;
    using Services.GameCore;
    using Services.Data;
    using Lean.Pool;
    using UI.Behaviours;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using Utilities;
    
    public class UIDraft : UIBehaviourElement, IPointerDownHandler
    {
        [Kernel.ServiceLocator.StaticInject]
        private static IGameInstance _gameInstance;

        [Kernel.ServiceLocator.StaticInject]
        private static ISkinsService _skinsService;
        
        [SerializeField]
        private Transform _draftContainer;

        [SerializeField]
        private Transform _componentContainer;
        [SerializeField]
        private Transform _blocker;

        [SerializeField]
        private float _componentAnimMoveDuration;

        private System.Action _pointerDownCallback;
        
        public void Init(string draftComponentId, System.Action pointerDownCallback = null)
        {
            Cleanup();

            _pointerDownCallback = pointerDownCallback;
            
            ResourcesUtility.Instantiate<RectTransform>(
                $"Game/{_gameInstance.CurrentCity}/Segment_{_gameInstance.CurrentSegment}/Selector/{draftComponentId}",
                _draftContainer);
        }

        public void AddComponent(string componentId, System.Action onComplete = null)
        {
            string skin = _skinsService.GetUsedSkin(componentId);
            
            var prefabPath = $"Game/{_gameInstance.CurrentCity}/Segment_{_gameInstance.CurrentSegment}/Selector/{skin}";

            var component = ResourcesUtility.Instantiate<RectTransform>(prefabPath, _componentContainer);

            if (component != null)
            {
                // Hidden at zero scale until the move tween actually starts, then flown to the
                // draft container's world position. On arrival it is destroyed before onComplete
                // runs. If the prefab fails to load, onComplete is never called.
                component.localScale = Vector3.zero;
                component.DOMove(_draftContainer.position, _componentAnimMoveDuration)
                    .OnStart(() =>
                    {
                        component.localScale = Vector3.one;
                    })
                    .OnComplete(() =>
                    {
                        Destroy(component.gameObject);
                        onComplete?.Invoke();
                    });
            }
        }

        private void Cleanup()
        {
            _draftContainer.DestroyChildren();
            _componentContainer.DestroyChildren();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.pointerCurrentRaycast.gameObject == _blocker.gameObject)
            {
                PassClick(eventData);
            }
            
            _pointerDownCallback?.Invoke();
        }

        private void PassClick(PointerEventData eventData)
        {
            var raycastResults = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, raycastResults);
            // RaycastAll fills the results in hit order. The press goes to each object in turn and
            // stops at the first one that has an IPointerDownHandler.
            for (int i = 0; i < raycastResults.Count; ++i)
            {
                if (ExecuteEvents.Execute<IPointerDownHandler>(raycastResults[i].gameObject, eventData, ExecuteEvents.pointerDownHandler))
                {
                    return;
                }
            }
        }
    }
}
