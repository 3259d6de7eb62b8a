using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Global namespace: EntryContext, FormDialogSimple and the game's UI components share no namespace
// of ours.

public static class ComponentExtensions
{
    public static void SetActive(this Component component, bool value)
    {
        component.gameObject.SetActive(value);
    }

    /// <summary>
    /// Destroys every child object of the transform; the transform itself stays.
    /// </summary>
    public static void DestroyChildren(this Transform transform)
    {
        for (var i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// The components of type T below the component's object, not on the object itself.
    /// </summary>
    public static IEnumerable<T> GetComponentsOnlyInChildren<T>(this Component component, bool includeInactive = false)
    {
        return component.GetComponentsInChildren<T>(includeInactive).Where(c => (c as Component).gameObject != component.gameObject);
    }

    public static RectTransform GetRectTransform(this Component component)
    {
        return component.transform as RectTransform;
    }
}
