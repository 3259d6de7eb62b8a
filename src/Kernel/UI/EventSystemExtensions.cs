using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Kernel.UI
{
    public static class EventSystemExtensions
    {
        /// <summary>
        /// Raises the pointer event on the first object under the pointer, other than current,
        /// that handles it: a click on a blocker goes through to what lies beneath.
        /// </summary>
        public static void Pass<T>(this EventSystem eventSystem, GameObject current, PointerEventData data, ExecuteEvents.EventFunction<T> function)
            where T : IEventSystemHandler
        {
            var results = new List<RaycastResult>();
            eventSystem.RaycastAll(data, results);
            foreach (var result in results)
            {
                if (result.gameObject != current && ExecuteEvents.Execute(result.gameObject, data, function))
                    return;
            }
        }
    }
}
