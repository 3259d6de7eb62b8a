/*
 * JSON record for a tutorial bubble, holding a Unity Vector3 position and a text term string.
 */
using Newtonsoft.Json;

using UnityEngine;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialBubbleData
    {
        [JsonProperty] public Vector3 Position { get; private set; } = default;
        [JsonProperty] public string Term { get; private set; } = default;
    }
}
