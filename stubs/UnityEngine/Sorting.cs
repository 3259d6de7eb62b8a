// Stand-in for the Unity types of the Game scene's characters and stations: 2D colliders
// (Collider2D), sorting groups (UnityEngine.Rendering.SortingGroup), colour gradients (Gradient)
// and colour parsing (ColorUtility). They keep their values and draw nothing; a gradient blends its
// colour keys linearly.
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public GradientAlphaKey(float alpha, float time) { }
    }

    public class Gradient
    {
        private GradientColorKey[] _colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) => _colorKeys = colorKeys.OrderBy(k => k.time).ToArray();

        /// <summary>The colour at time, blended between the keys around it.</summary>
        public Color Evaluate(float time)
        {
            var after = _colorKeys.FirstOrDefault(k => k.time >= time);
            var before = _colorKeys.LastOrDefault(k => k.time <= time);
            if (_colorKeys.All(k => k.time < time))
                return _colorKeys.Last().color;
            if (_colorKeys.All(k => k.time > time))
                return _colorKeys.First().color;
            return after.time == before.time ? after.color : Color.Lerp(before.color, after.color, (time - before.time) / (after.time - before.time));
        }
    }

    public static class ColorUtility
    {
        /// <summary>Reads "#RRGGBB" or "#RRGGBBAA".</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.white;
            var hex = htmlString?.TrimStart('#');
            if (hex == null || (hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, null, out var value))
                return false;
            if (hex.Length == 6)
                value = value << 8 | 0xFF;
            color = new Color((value >> 24 & 0xFF) / 255f, (value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
            return true;
        }
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
