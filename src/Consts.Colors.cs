/*
 * Shared styling for disabled UI: a half-transparent light gray tint for images and a fixed alpha
 * for text.
 */
using UnityEngine;

public static partial class Consts
{
    public static class Colors
    {
        public static readonly Color ImageDisabledColor = new Color(0.784f, 0.784f, 0.784f, 0.5f);
        public const float TextDisabledAlpha = 0.75f;
    }
}
