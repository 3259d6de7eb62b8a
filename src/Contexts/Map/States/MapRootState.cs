/*
 * Backs the Root state, which persists for the whole map context. Awake creates the map UI,
 * tutorial, HUD and game-complete forms, and OnEnter starts the map playlist and opens the UI and
 * HUDs. OnExit closes the forms and OnDestroy destroys them. Update ticks the common data provider
 * every frame.
 */
using Kernel.FSM;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using Types;
using UI.Forms;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

namespace Contexts.Map.States
{
	public class MapRootState
	{
		[StaticInject] private static ICommonDataProvider _commonDataProvider;
        [StaticInject] private static IMapDataProvider _mapDataProvider;

		private Kernel.UI.Form _formMapUI;
		private Kernel.UI.Form _formTutorial;
		private Kernel.UI.Form _formTopMostHUD;
		private Kernel.UI.Form _formMapHUD;
		private Kernel.UI.Form _formGameComplete;

		void Awake()
		{
			_formMapUI = UIManager.CreateForm("MapUI", "Elements");
			// The scene must contain an object named MapUICanvas. The form is re-parented under it
			// and keeps its world position.
			GameObject mapUICanvas = GameObject.Find("MapUICanvas");
			_formMapUI.transform.SetParent(mapUICanvas.transform, true);

			_formTutorial = UIManager.CreateForm("Tutorial", "Tutorial");
			_formTopMostHUD = UIManager.CreateForm("TopMostHUD", "TopMost");
			_formMapHUD = UIManager.CreateForm("MapHUD", "");
			_formGameComplete = FormDialogSimple.Create("GameComplete");
		}

		void OnEnter()
		{
			MessageRouter.Publish(new StartPlaylistMessage() { Playlist = "Map" });

			_formMapUI.Open();
			_formTopMostHUD.Open();
			_formMapHUD.Open();

			// The stored PlayerPrefs flag limits the game-complete form to the first time the
			// level check passes, and it stays limited while the flag persists.
			if (_mapDataProvider.IsLevelCompleted(0, 59) && PlayerPrefs.GetInt("GAME_COMPLETED", 0) == 0) {
				PlayerPrefs.SetInt("GAME_COMPLETED", 1);
				_formGameComplete.Open();
			}

		}

		void OnExit()
		{
			// The null checks let OnExit run without throwing when a form was never created.
			if(_formMapUI != null) _formMapUI.Close();
			if(_formTutorial != null) _formTutorial.Close();
			if(_formTopMostHUD != null) _formTopMostHUD.Close();
			if(_formMapHUD != null) _formMapHUD.Close();
			if(_formGameComplete != null) _formGameComplete.Close();

			_disposable.Dispose();
		}

		void OnDestroy()
		{
			if(_formMapUI != null) _formMapUI.Destroy();
			if(_formTopMostHUD != null) _formTopMostHUD.Destroy();
			if(_formTutorial != null) _formTutorial.Destroy();
			if(_formMapHUD != null) _formMapHUD.Destroy();
			if(_formGameComplete != null) _formGameComplete.Destroy();
		}

		protected void Update()
		{
			// Root stays active under every other map state, so the data provider is updated each
			// frame whichever dialog is open.
			_commonDataProvider.Update();
		}

		private CompositeDisposable _disposable = new CompositeDisposable ();
	}
}
