// Stand-in for the Unity rendering, 2D physics and input types the game's code names (Camera,
// SpriteRenderer, Sprite, Material, Canvas, CanvasGroup, BoxCollider2D, AnimationCurve,
// ParticleSystem, RectTransformUtility, GUILayout, RectOffset, Input, LayerMask): they keep their
// values and draw nothing; a key is down only in the frame after the host's Input.Press. A camera
// maps screen pixels to world units as an orthographic camera at its position.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var unitsPerPixel = orthographicSize * 2f / Screen.height;
            return transform.position + new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public float GetFloat(string name) => _floats.TryGetValue(name, out var value) ? value : 0f;
        public void SetFloat(string name, float value) => _floats[name] = value;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Renderer : Component
    {
        public Material material { get; set; } = new Material();
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class AnimationCurve
    {
    }

    public class ParticleSystem : Component
    {
        /// <summary>Draws nothing.</summary>
        public void Play() { }
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
    }

    public static class RectTransformUtility
    {
        /// <summary>With no camera (an overlay canvas) world positions are screen positions.</summary>
        public static Vector2 WorldToScreenPoint(Camera camera, Vector3 worldPoint) => worldPoint;

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera camera, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public static class GUILayout
    {
        public static void Box(string text) { }
        public static void Space(float pixels) { }
    }

    public static class GUI
    {
        public static void Box(Rect position, string text) { }
    }

    public struct LayerMask
    {
        private static readonly string[] BuiltInLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>The index of a built-in layer; -1 for any other name.</summary>
        public static int NameToLayer(string layerName) => System.Array.IndexOf(BuiltInLayers, layerName);
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        private static KeyCode _pressed;
        private static int _pressedFrame = -1;

        /// <summary>Host side: the key goes down in the next frame, and only in that frame.</summary>
        public static void Press(KeyCode key)
        {
            _pressed = key;
            _pressedFrame = Time.frameCount + 1;
        }

        public static bool GetKeyDown(KeyCode key) => key == _pressed && Time.frameCount == _pressedFrame;
    }
}
