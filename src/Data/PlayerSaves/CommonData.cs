/*
 * Mutable save record for shared player progress: currency, lives, tutorial and social state,
 * boosters and counters.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Data.PlayerSaves
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CommonData
    {
        [JsonProperty] public int Version { get; set; } = default;
        [JsonProperty] public int Gold { get; set; } = default;
        [JsonProperty] public int Lives { get; set; } = default;
        [JsonProperty] public double NextLifeRestoreTimestamp { get; set; } = default;
        [JsonProperty] public TutorialData Tutorial { get; set; } = default;
        /// <summary>
        /// The setter is private, so callers change boosters by editing this dictionary and the
        /// UsedBoosters list in place.
        /// </summary>
        [JsonProperty] public Dictionary<string, int> AvailableBoosters { get; private set; } = default;
        [JsonProperty] public List<string> UsedBoosters { get; private set; } = default;
        [JsonProperty] public SocialData Social { get; set; } = default;
        [JsonProperty] public uint CompletedLevels { get; set; } = default;
        [JsonProperty] public uint GoldChanges { get; set; } = default;
        [JsonProperty] public string DisabledGameVersion { get; set; } = default;

        /// <summary>
        /// Gives a new save its starting values from Consts and non-null nested objects and
        /// collections; when loading, Json.NET runs this first and then overwrites whatever the
        /// JSON contains.
        /// </summary>
        public CommonData()
        {
            Version = Consts.App.SavesVersion;
            Lives = Consts.Common.MaxLives;
            Gold = Consts.Common.StartGold;
            Tutorial = new TutorialData();
            AvailableBoosters = new Dictionary<string, int>();
            UsedBoosters = new List<string>();
            Social = new SocialData();
        }
    }
}
