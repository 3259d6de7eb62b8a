using System.Collections.Generic;
using UnityEngine;

namespace Kernel.UI
{
    /// <summary>
    /// Makes forms from the prefabs Resources/UI/Forms/{formName} and keeps the layer roots they
    /// sit under; the layer roots outlive scene loads.
    /// </summary>
    public static class UIManager
    {
        private const string FormsPath = "UI/Forms/";
        private const string DefaultLayer = "Default";

        /// <summary>
        /// Back to front: the layer names of FormLayerNames.
        /// </summary>
        private static readonly string[] LayerNames = { "Default", "Elements", "ElementsTop", "TopMost", "Tutorial", "ScreenBlocker" };

        private static readonly Dictionary<string, Transform> _layers = new Dictionary<string, Transform>();
        private static GameObject _root;

        /// <summary>
        /// Creates the layer roots, once.
        /// </summary>
        public static void Initialize()
        {
            if (_root != null)
                return;

            _layers.Clear();
            _root = new GameObject("UIManager", typeof(RectTransform));
            Object.DontDestroyOnLoad(_root);

            foreach (var layerName in LayerNames)
                GetLayer(layerName);
        }

        /// <summary>
        /// Makes the named form under the layer root ("" for Default); null when the form's prefab
        /// is missing.
        /// </summary>
        public static Form CreateForm(string formName, string layerName = "")
        {
            return Create<Form>(formName, GetLayer(layerName));
        }

        /// <summary>
        /// Makes the named form under parent (the Default layer root when null); null when the
        /// form's prefab is missing or is not a T.
        /// </summary>
        public static T CreateForm<T>(string formName, Transform parent) where T : Form
        {
            return Create<T>(formName, parent != null ? parent : GetLayer(DefaultLayer));
        }

        private static T Create<T>(string formName, Transform parent) where T : Form
        {
            var prefab = Resources.Load<GameObject>(FormsPath + formName);
            if (prefab == null)
            {
                Debug.LogError("UIManager: no form prefab at Resources/" + FormsPath + formName);
                return null;
            }

            var instance = Object.Instantiate(prefab, parent, false);
            instance.name = formName;

            var form = instance.GetComponent<T>();
            if (form == null)
            {
                Debug.LogError("UIManager: the prefab " + FormsPath + formName + " has no " + typeof(T).Name);
                Object.Destroy(instance);
                return null;
            }

            form.FindMediators();
            form.Registered();

            // Forms stay hidden until they are opened.
            if (!form.IsOpen)
                instance.SetActive(false);

            return form;
        }

        private static Transform GetLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                layerName = DefaultLayer;

            if (_root == null)
                Initialize();

            if (!_layers.TryGetValue(layerName, out var layer) || layer == null)
            {
                var layerObject = new GameObject(layerName, typeof(RectTransform));
                layerObject.transform.SetParent(_root.transform, false);
                _layers[layerName] = layer = layerObject.transform;
            }

            return layer;
        }
    }
}
