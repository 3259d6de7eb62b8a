/*
 * JSON record for a tutorial arrow whose two ends are each given by a pointer identity and a Unity
 * Vector2 position.
 */
using Newtonsoft.Json;

using UnityEngine;

namespace Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialArrowData
    {
        [JsonProperty] public TutorialPointerIdentityData BeginIdentity { get; private set; } = default;
        [JsonProperty] public TutorialPointerIdentityData EndIdentity { get; private set; } = default;
        [JsonProperty] public Vector2 BeginPosition { get; private set; } = default;
        [JsonProperty] public Vector2 EndPosition { get; private set; } = default;
    }
}
