using UnityEngine;

// Global namespace: the map, tutorial and form callers share no namespace of ours.
public static class TransformExtensions
{
    public static void SetXLocalPosition(this Transform transform, float x)
    {
        var position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    /// <summary>
    /// The first descendant with the name, searched depth first; null when there is none.
    /// </summary>
    public static Transform FindDeepChild(this Transform transform, string name)
    {
        foreach (Transform child in transform)
        {
            if (child.name == name)
                return child;
            var found = child.FindDeepChild(name);
            if (found != null)
                return found;
        }
        return null;
    }
}

public static class RectTransformExtensions
{
    /// <summary>
    /// Fills the parent: anchors at its corners, no offsets.
    /// </summary>
    public static void Stretch(this RectTransform rectTransform)
    {
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMin = Vector2.zero;
        rectTransform.offsetMax = Vector2.zero;
    }

    public static void SetSizeDeltaX(this RectTransform rectTransform, float x)
    {
        rectTransform.sizeDelta = new Vector2(x, rectTransform.sizeDelta.y);
    }
}

public static class CanvasGroupExtensions
{
    /// <summary>
    /// Sets interactable on the group and on every group below it.
    /// </summary>
    public static void SetDeepInteractable(this CanvasGroup canvasGroup, bool interactable)
    {
        foreach (var group in canvasGroup.GetComponentsInChildren<CanvasGroup>(true))
            group.interactable = interactable;
    }
}

public static class GraphicExtensions
{
    public static void SetA(this UnityEngine.UI.Graphic graphic, float alpha)
    {
        var color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}

public static class SpriteRendererExtensions
{
    public static void SetColorA(this SpriteRenderer spriteRenderer, float alpha)
    {
        var color = spriteRenderer.color;
        color.a = alpha;
        spriteRenderer.color = color;
    }
}

public static class CameraExtensions
{
    /// <summary>
    /// The world area an orthographic camera shows.
    /// </summary>
    public static Rect GetScreenWorldRect(this Camera camera)
    {
        var height = camera.orthographicSize * 2;
        var width = height * camera.aspect;
        var center = camera.transform.position;
        return new Rect(center.x - width / 2, center.y - height / 2, width, height);
    }
}

public static class RectExtensions
{
    /// <summary>
    /// The world rect between the transform's corners.
    /// </summary>
    public static Rect GetWorldRect(this RectTransform rectTransform)
    {
        var corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);
        return new Rect(corners[0], corners[2] - corners[0]);
    }

    /// <summary>
    /// The world rect of the object's RectTransform; an object without one is a point at its
    /// position.
    /// </summary>
    public static Rect GetWorldRect(this GameObject gameObject)
    {
        var rectTransform = gameObject.transform as RectTransform;
        return rectTransform != null ? rectTransform.GetWorldRect() : new Rect(gameObject.transform.position, Vector2.zero);
    }
}

public static class GameObjectExtensions
{
    /// <summary>
    /// Moves the object and its children to the UI layer, so the UI camera draws them.
    /// </summary>
    public static void SetAsUIObject(this GameObject gameObject)
    {
        var layer = LayerMask.NameToLayer(Consts.Layers.UI);
        foreach (var transform in gameObject.GetComponentsInChildren<Transform>(true))
            transform.gameObject.layer = layer;
    }
}

public static class Vector2Extensions
{
    /// <summary>
    /// A random value between x and y.
    /// </summary>
    public static float GetRandom(this Vector2 range)
    {
        return Random.Range(range.x, range.y);
    }
}
