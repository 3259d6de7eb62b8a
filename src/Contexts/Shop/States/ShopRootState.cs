/*
 * Manages the shop scene's top-level UI. Awake creates the game UI, top-most HUD and tutorial
 * forms on their layers, and Start has the injected ShopSceneSystem build the scene and items.
 * OnEnter and OnExit open and close the forms, and OnDestroy destroys them.
 */
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using UnityEngine;
using Contexts.Shop.Systems;

namespace Contexts.Shop.States
{
	public class ShopRootState
	{
        [StaticInject]
        static ShopSceneSystem _sceneSystem;

        private Form _topMostHUD;
        private Form _formTutorial;
        private Form _formGameUI;

        protected void Awake()
        {
            _formGameUI = UIManager.CreateForm("GameUI", "Elements");
            _topMostHUD = UIManager.CreateForm("TopMostHUD", "TopMost");
            _formTutorial = UIManager.CreateForm("Tutorial", "Tutorial");
        }

        protected void Start()
        {
            _sceneSystem.Generate();
        }

        protected void OnDestroy()
        {
            if (_formGameUI != null) 
            {
                _formGameUI.Destroy();
            }

            if (_topMostHUD != null) 
            {
                _topMostHUD.Destroy();
            }

            if (_formTutorial != null) 
            {
                _formTutorial.Destroy();
            }
        }

        protected void OnEnter()
        {
            // The tutorial form is not opened here, only closed on exit; entering also requests
            // the Map playlist.
            _formGameUI.Open();
            _topMostHUD.Open();

            MessageRouter.Publish(new StartPlaylistMessage() { Playlist = "Map" });
        }

        protected void OnExit()
        {
            // Each form is null-checked so exit and destroy tolerate forms that were never
            // created.
            if (_formGameUI != null) 
            {
                _formGameUI.Close();
            }

            if (_topMostHUD != null) 
            {
                _topMostHUD.Close();
            }

            if (_formTutorial != null) 
            {
                _formTutorial.Close();
            }
        }
	}
}
