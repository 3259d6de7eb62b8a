using Kernel.ServiceLocator;
using Services.GameCore;
using UI.Forms;
using UnityEngine;
using UnityEngine.EventSystems;
using Utilities;

namespace Scripts.UI.Components
{
    /// <summary>
    /// One skin in the SelectSkin form: its icon from "Lobby/{city}/Icons/{skinId}" and a selection
    /// mark; a click goes to the form that holds it.
    /// </summary>
    public class UISkinItem : MonoBehaviour, IPointerClickHandler
    {
        [StaticInject] private static IGameInstance _gameInstance;

        [SerializeField] private RectTransform _iconContainer;
        [SerializeField] private GameObject _selectedMark;

        public string ItemId { get; private set; }
        public string SkinId { get; private set; }

        public bool Selected { set { _selectedMark.SetActive(value); } }

        public void Setup(string itemId, string skinId)
        {
            ItemId = itemId;
            SkinId = skinId;
            ResourcesUtility.Instantiate<RectTransform>($"Lobby/{_gameInstance.CurrentCity}/Icons/{skinId}", _iconContainer);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            GetComponentInParent<FormSelectSkin>().SkinButtonClickedExecute(this);
        }
    }
}
