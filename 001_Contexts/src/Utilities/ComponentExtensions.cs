using UnityEngine;

// Global namespace: EntryContext and FormDialogSimple share no namespace of ours.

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
}
