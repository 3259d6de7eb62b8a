/*
 * JSON records for locating tutorial pointers: an identity picks a target by id, group, index and
 * a regex flag, and pointer data sets position, size, padding, stroke and finger display.
 */
using Newtonsoft.Json;

using UnityEngine;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialPointerIdentityData
    {
        [JsonProperty] public string Id { get; private set; } = default;
        [JsonProperty] public string Group { get; private set; } = default;
        [JsonProperty] public int Index { get; private set; } = default;
        [JsonProperty] public bool UseRegex { get; private set; } = default;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialPointerData
    {
        [JsonProperty] public bool AutoIdentity { get; private set; } = default;
        [JsonProperty] public Vector2 Position { get; private set; } = default;
        [JsonProperty] public bool SizeByIdentity { get; private set; } = default;
        [JsonProperty] public Vector2 Size { get; private set; } = default;
        [JsonProperty] public Vector2 Padding { get; private set; } = default;
        [JsonProperty] public Vector2 FingerPosition { get; private set; } = default;
        /// <summary>
        /// The same identity type the arrow uses for its two ends.
        /// </summary>
        [JsonProperty] public TutorialPointerIdentityData Identity { get; private set; } = default;
        [JsonProperty] public bool ShowStroke { get; private set; } = default;
        [JsonProperty] public bool RemainShownStroke { get; private set; } = default;
        [JsonProperty] public bool ShowFinger { get; private set; } = default;
        /// <summary>
        /// Defaults to 2.0 instead of 0, so a pointer without a FingerDelay keeps that value.
        /// </summary>
        [JsonProperty] public float FingerDelay { get; private set; } = 2.0f;
    }
}
