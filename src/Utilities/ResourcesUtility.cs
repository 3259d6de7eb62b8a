using UnityEngine;

namespace Utilities
{
    public static class ResourcesUtility
    {
        /// <summary>
        /// A copy of the prefab at the Resources path under parent; null when there is no such
        /// prefab.
        /// </summary>
        public static T Instantiate<T>(string path, Transform parent = null) where T : Object
        {
            var prefab = Resources.Load<T>(path);
            return prefab == null ? null : Object.Instantiate(prefab, parent);
        }
    }
}
