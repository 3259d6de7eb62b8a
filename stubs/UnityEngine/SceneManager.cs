// Stand-in for Unity's scene loading. Scenes are engine assets: the host registers what a scene
// holds as a builder (SceneManager.RegisterBuilder); a scene with no builder loads empty, with a
// log line. Loads and unloads complete on the next frame of PlayerLoop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        private static int _nextHandle;
        public readonly int Handle = ++_nextHandle;
        public string Name;
        public bool IsLoaded;
        public readonly List<GameObject> Roots = new List<GameObject>();
    }

    public struct Scene
    {
        private readonly SceneData _data;

        internal Scene(SceneData data) => _data = data;

        public string name => _data?.Name;
        public bool isLoaded => _data != null && _data.IsLoaded;
        public int handle => _data?.Handle ?? 0;
        public GameObject[] GetRootGameObjects() => _data?.Roots.ToArray() ?? new GameObject[0];
        internal SceneData Data => _data;

        public static bool operator ==(Scene a, Scene b) => a._data == b._data;
        public static bool operator !=(Scene a, Scene b) => a._data != b._data;
        public override bool Equals(object obj) => obj is Scene s && s == this;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static readonly List<SceneData> Scenes = new List<SceneData>();
        private static SceneData _building, _active, _dontDestroy, _untitled;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        /// <summary>Host side: what a scene holds, built when the scene loads (the engine's part).</summary>
        public static void RegisterBuilder(string sceneName, Action build) => Builders[sceneName] = build;

        public static Scene GetSceneByName(string name) => new Scene(Scenes.FirstOrDefault(s => s.Name == name));
        /// <summary>
        /// A Scene with no data clears the active scene here and returns false. Unity leaves the
        /// active scene as it was.
        /// </summary>
        public static bool SetActiveScene(Scene scene) => (_active = scene.Data) != null;

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation();
            PlayerLoop.OnNextFrame(() =>
            {
                if (mode == LoadSceneMode.Single)
                    foreach (var old in Scenes.ToList())
                        Unload(old);
                var scene = new SceneData { Name = sceneName };
                Scenes.Add(scene);
                _active ??= scene;
                _building = scene;
                PlayerLoop.BeginSceneBuild();
                try
                {
                    if (Builders.TryGetValue(sceneName, out var build))
                        build();
                    else
                        Debug.Log($"Scene '{sceneName}' is an engine asset; it loads empty here.");
                }
                finally
                {
                    _building = null;
                    scene.IsLoaded = true;
                    PlayerLoop.EndSceneBuild();
                }
                sceneLoaded?.Invoke(new Scene(scene), mode);
                operation.Complete();
            });
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var operation = new AsyncOperation();
            PlayerLoop.OnNextFrame(() =>
            {
                // Unloading the last loaded scene goes ahead here and leaves no scene. Unity
                // refuses to unload the last loaded scene.
                if (scene.Data != null)
                    Unload(scene.Data);
                operation.Complete();
            });
            return operation;
        }

        internal static SceneData SceneForNewObjects => _building ?? _active ?? Untitled;

        internal static SceneData DontDestroyOnLoadScene => _dontDestroy ??= new SceneData { Name = "DontDestroyOnLoad", IsLoaded = true };

        private static SceneData Untitled => _untitled ??= new SceneData { Name = "Untitled", IsLoaded = true };

        internal static IEnumerable<GameObject> AllRoots() =>
            Scenes.Concat(new[] { _dontDestroy, _untitled }).Where(s => s != null).SelectMany(s => s.Roots).ToList();

        internal static void Clear()
        {
            Scenes.Clear();
            _active = _building = _dontDestroy = _untitled = null;
            Builders.Clear();
        }

        private static void Unload(SceneData scene)
        {
            if (!Scenes.Remove(scene))
                return;
            foreach (var root in scene.Roots.ToList())
                Object.Destroy(root);
            scene.IsLoaded = false;
            if (_active == scene)
                _active = Scenes.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(scene));
        }
    }
}
