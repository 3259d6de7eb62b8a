/*
 * Runs the lobby skin-selection form. On enter it opens the form for the first item returned by
 * GetItems(-1), if there is one. OpenForm reopens the form for a newly selected item. ChangeSkin
 * and LoadMap pass through to the scene system and to a faded switch to the "Map" scene.
 */
using System.Linq;
using Contexts.Lobby.Systems;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using UnityEngine;

namespace Contexts.Lobby.States
{
    public class LobbyMainState
    {
        [StaticInject]
        private static LobbySceneSystem _sceneSystem;
        [StaticInject]
        private static ISkinsService _skinsService;

        private Form _formSelectSkin;
        /// <summary>
        /// Remembers the item the form shows, so that repeated selections of the same item do
        /// nothing.
        /// </summary>
        private string _selectedItemId;

        #region State members

        protected void Awake()
        {
            _formSelectSkin = UIManager.CreateForm("SelectSkin");
        }

        protected void OnEnter()
        {
            // Nothing is opened when the service returns no items.
            var itemId = _skinsService.GetItems(-1).FirstOrDefault();
            if (itemId != null)
            {
                _formSelectSkin.Open(itemId, _skinsService.GetUsedSkin(itemId));
            }
        }

        protected void OnExit()
        {
            if (_formSelectSkin != null)
            {
                _formSelectSkin.Close();
            }
        }

        protected void OnDestroy()
        {
            if (_formSelectSkin != null)
            {
                _formSelectSkin.Destroy();
            }
        }

        #endregion

        #region LobbyMainState methods

        /// <summary>
        /// The form is closed and then reopened with the new item's id and its currently used skin.
        /// </summary>
        public void OpenForm(string itemId)
        {
            if (_selectedItemId != itemId)
            {
                _selectedItemId = itemId;
                _formSelectSkin.Close();
                _formSelectSkin.Open(itemId, _skinsService.GetUsedSkin(itemId, -1));
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The scene system records the skin and rebuilds the item's view with an effect.
        /// </summary>
        public void ChangeSkin(string itemId, string skinId)
        {
            _sceneSystem.ChangeSkin(itemId, skinId);
        }

        public void LoadMap()
        {
            ScreenFader.FadeIn(() => Kernel.Core.KernelApplication.LoadScene("Map"));
        }

        #endregion
    }
}
