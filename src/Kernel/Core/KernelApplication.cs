using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Kernel.Core
{
    /// <summary>
    /// Lives in the additive "Kernel" scene, which stays loaded while content scenes are swapped
    /// around it. Its GameObject also holds the IKernelConfiguration and the IKernelHandler.
    /// </summary>
    public class KernelApplication : MonoBehaviour
    {
        private const string KernelSceneName = "Kernel";

        private static KernelApplication _instance;

        /// <summary>
        /// Content scenes loaded since the kernel woke, whoever loaded them (EntryContext loads the
        /// first one itself).
        /// </summary>
        private readonly List<string> _contentScenes = new List<string>();
        private readonly List<Scene> _scenesToActivate = new List<Scene>();
        private IKernelHandler _handler;
        private bool _isLoadingScene;

        /// <summary>
        /// True from the kernel's Start until it is destroyed.
        /// </summary>
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// True once Configure has finished, until the kernel is destroyed.
        /// </summary>
        public static bool IsLoaded { get; private set; }

        /// <summary>
        /// Unloads the current content scene and loads sceneName additively in its place; the
        /// current scene can be loaded again this way. Ignored while a swap is in progress.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (_instance == null)
            {
                Debug.LogError("KernelApplication.LoadScene(\"" + sceneName + "\"): the Kernel scene is not loaded.");
                return;
            }

            if (_instance._isLoadingScene)
            {
                Debug.LogWarning("KernelApplication.LoadScene(\"" + sceneName + "\") ignored: a scene is already loading.");
                return;
            }

            _instance._isLoadingScene = true;
            _instance.StartCoroutine(_instance.SwapScene(sceneName));
        }

        protected void Awake()
        {
            _instance = this;
            SceneManager.sceneLoaded += SceneManager_SceneLoaded;
            SceneManager.sceneUnloaded += SceneManager_SceneUnloaded;
        }

        protected IEnumerator Start()
        {
            var configuration = GetComponent<IKernelConfiguration>();
            _handler = GetComponent<IKernelHandler>();

            IsInitialized = true;
            _handler?.KernelInitialized();

            if (configuration != null)
                yield return configuration.Configure();

            IsLoaded = true;
            _handler?.KernelLoaded();

            foreach (var scene in _scenesToActivate)
                ActivateSceneRoots(scene);
            _scenesToActivate.Clear();
        }

        protected void OnDestroy()
        {
            SceneManager.sceneLoaded -= SceneManager_SceneLoaded;
            SceneManager.sceneUnloaded -= SceneManager_SceneUnloaded;

            if (_instance != this)
                return;

            _instance = null;
            var wasInitialized = IsInitialized;
            IsInitialized = false;
            IsLoaded = false;

            // Unloading the Kernel scene tears the services down; a new kernel registers them again.
            if (wasInitialized)
            {
                var handler = _handler ?? GetComponent<IKernelHandler>();
                handler?.KernelReset();
                handler?.KernelDestroy();
            }
        }

        private IEnumerator SwapScene(string sceneName)
        {
            try
            {
                foreach (var contentScene in _contentScenes.ToList())
                {
                    _contentScenes.Remove(contentScene);
                    var unloading = SceneManager.UnloadSceneAsync(contentScene);
                    if (unloading != null)
                        yield return unloading;
                }

                var loading = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                if (loading != null)
                    yield return loading;
            }
            finally
            {
                _isLoadingScene = false;
            }
        }

        private void SceneManager_SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == KernelSceneName || scene.name == gameObject.scene.name)
                return;

            if (!_contentScenes.Contains(scene.name))
                _contentScenes.Add(scene.name);

            // Objects the scene's systems create without a parent belong to it and go with it.
            SceneManager.SetActiveScene(scene);

            if (IsLoaded)
                ActivateSceneRoots(scene);
            else
                _scenesToActivate.Add(scene);
        }

        private void SceneManager_SceneUnloaded(Scene scene)
        {
            _contentScenes.Remove(scene.name);
        }

        /// <summary>
        /// A SceneRoot deactivates itself in Awake so that its scene waits for the kernel; it is
        /// reactivated once the kernel is loaded.
        /// </summary>
        private static void ActivateSceneRoots(Scene scene)
        {
            if (!scene.isLoaded)
                return;

            foreach (var root in scene.GetRootGameObjects())
            {
                foreach (var sceneRoot in root.GetComponentsInChildren<SceneRoot>(true))
                {
                    if (!sceneRoot.gameObject.activeSelf)
                        sceneRoot.gameObject.SetActive(true);
                }
            }
        }
    }
}
