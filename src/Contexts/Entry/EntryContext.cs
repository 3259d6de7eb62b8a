/*
 * Runs the startup scene. It plays a logo video, loads the Kernel scene additively while filling a
 * progress bar, waits for the kernel to report loaded, and then either loads the first game scene
 * or shows an update dialog. The Start coroutine carries the whole sequence, and the video
 * callbacks set the flag it waits on. The first half of the bar tracks the Kernel load and the
 * second half tracks the next scene. While this component is enabled, a GameUpdateMessage opens
 * the store page.
 */
using System.Collections;
using Configs;
using Contexts.Game;
using Kernel;
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Security;
using Services;
using Services.Data;
using Services.GameCore;
using TMPro;
using UI;
using UI.Forms;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace Contexts.Entry
{
    public class EntryContext : MonoBehaviour
    {
        #region Serialize Fields

        [SerializeField]
        private VideoPlayer _videoLogo;

        [SerializeField]
        private RectTransform _loadingContainer;
        
        [SerializeField]
        private TMP_Text _versionText;

        [SerializeField]
        private RectTransform _progressBack;

        [SerializeField]
        private RectTransform _progressScale;

        #endregion
        
        #region Injection

        [StaticInject] 
        private static IDataService _dataService;

        [StaticInject] 
        private static IGameInstance _gameInstance;

        [StaticInject] 
        private static IMapDataProvider _mapDataProvider;
        
        #endregion

        private bool _videoLogoCompleted;

        /// <summary>
        /// Holds the message subscription made in OnEnable; Clear in OnDisable disposes it and
        /// leaves the container usable for the next enable.
        /// </summary>
        private UniRx.CompositeDisposable _disp = new UniRx.CompositeDisposable();

        #region Lifecycle

        protected void Awake()
        {
            Debug.Log("Version: " + Application.version);
            
            _videoLogo.SetActive(true);
            _loadingContainer.SetActive(false);
            
            _versionText.text = "Version: " + Application.version;
        }

        private void OnEnable()
        {
            // A video error ends the wait in Start just as reaching the end of the clip does, so
            // startup still continues.
            _videoLogo.errorReceived += VideoLogo_ErrorReceived;
            _videoLogo.loopPointReached += VideoLogo_LoopPointReached;

            MessageRouter.Subscribe<GameUpdateMessage>(msg =>
            {
                Application.OpenURL(Consts.App.StoreURL);
            }).AddTo(_disp);
        }

        private void OnDisable()
        {
            _videoLogo.errorReceived -= VideoLogo_ErrorReceived;
            _videoLogo.loopPointReached -= VideoLogo_LoopPointReached;
            
            _disp.Clear();
        }

        protected IEnumerator Start()
        {
            _videoLogo.Play();
            yield return new WaitUntil(() => _videoLogoCompleted);
            
            _videoLogo.SetActive(false);
            _loadingContainer.SetActive(true);

            // If the Kernel scene is already loaded from an earlier run, it is unloaded first so
            // that the load below brings it in fresh.
            if (KernelApplication.IsInitialized)
            {
                Debug.Log("<i>KernelApplication already executed. Unloading...</i>");
                yield return SceneManager.UnloadSceneAsync("Kernel");
            }
            
            float progressValue = 0f;
            
            var operation = SceneManager.LoadSceneAsync("Kernel", LoadSceneMode.Additive);
            while (!operation.isDone)
            {
                // Maps load progress onto the first half of the bar; for example, progress 0.6
                // fills the bar to 0.3.
                progressValue = operation.progress * 0.5f;
                UpdateProgress(progressValue);
                yield return null;
            }
            
            // Set to exactly 0.5, because progress can stop short of 1 by the time isDone is true.
            progressValue = 0.5f;
            UpdateProgress(progressValue);
            
            // Kernel Init...
            while (!KernelApplication.IsLoaded)
            {
                yield return null;
            }
            Debug.Log("Kernel Loaded");

            // When the check fails, the entry scene stays loaded and shows the update dialog.
            if (CheckGameVersionEnabled())
            {
                var sceneNameToLoad = GetFirstSceneToLoad();
                operation = SceneManager.LoadSceneAsync(sceneNameToLoad, LoadSceneMode.Additive);
                while (!operation.isDone)
                {
                    // Second half of the bar; for example, progress 0.9 gives 0.5 + 0.45 = 0.95,
                    // and the bar is set to 1 once loading is done.
                    progressValue = 0.5f + operation.progress * 0.5f;
                    UpdateProgress(progressValue);
                    yield return null;
                }
                progressValue = 1f;
                UpdateProgress(progressValue);
                
                // Unloads the scene that holds this object, without waiting for it to finish.
                SceneManager.UnloadSceneAsync(gameObject.scene);
            }
            else
            {
                ShowGameUpdate();
            }
        }

        #endregion

        private void UpdateProgress(float value)
        {
            var newSize = _progressScale.sizeDelta;
            // The fill width is the fraction times the background width; for example, 0.25 over a
            // background 400 wide gives 100.
            newSize.x = value * _progressBack.sizeDelta.x;
            _progressScale.sizeDelta = newSize;
        }

        private void VideoLogo_ErrorReceived(VideoPlayer source, string message)
        {
            Debug.LogError("Video logo error: " + message);
            _videoLogoCompleted = true;
        }

        private void VideoLogo_LoopPointReached(VideoPlayer source)
        {
            _videoLogoCompleted = true;
        }

        private bool CheckGameVersionEnabled()
        {
            // A server value, when present, overwrites the stored flag; otherwise the current
            // VersionEnabled decides.
            if (_dataService.WorldConfigEnabled != null)
            {
                _gameInstance.VersionEnabled = _dataService.WorldConfigEnabled.Value;
            }
            
            return _gameInstance.VersionEnabled;
        }

        private void ShowGameUpdate()
        {
            // Parented under the loading container, which is active at this point.
            var dialog = FormDialogSimple.Create("GameUpdate", _loadingContainer);
            dialog.Open();
        }

        private string GetFirstSceneToLoad()
        {
            // Only the city "Paris" with IsLevelCompleted(0, 0) false goes straight to Game; every
            // other case opens Map.
            if (_gameInstance.CurrentCity == "Paris" && !_mapDataProvider.IsLevelCompleted(0, 0))
            {
                return "Game";
            }

            return "Map";
        }
    }
}
