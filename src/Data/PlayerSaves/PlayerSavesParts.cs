/*
 * Serializable save-data parts for the player profile. Every class opts in to JSON serialization,
 * so only members marked JsonProperty are written and read. The constructors give the defaults,
 * which hold both for new saves and for JSON that omits a member. New city data takes the current
 * saves version and an empty segment map. New segment data starts with empty unlock and skin
 * collections and two level indexes at -1. Settings start with music and sounds on.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Types;

namespace Data.PlayerSaves
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CityData
    {
        public CityData()
        {
            // The version is stamped at construction; deserialization overwrites it with the
            // stored value when one is present, so a loaded old save keeps its own version.
            Version = Consts.App.SavesVersion;
            Segments = new Dictionary<int, SegmentData>();
        }

        [JsonProperty]
        public int Version { get; set; }

        [JsonProperty]
        public int Passes { get; set; }

        [JsonProperty]
        public Dictionary<int, SegmentData> Segments { get; private set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class SegmentData
    {
        public SegmentData()
        {
            Unlocked = new List<UnlockData>();
            // These two indexes start at -1, while StartedLevelIndex keeps the int default of 0,
            // so a new segment reads 0 there but -1 for these two.
            PresentedLevelIndex = -1;
            CompletedLevelIndex = -1;
            Skins = new Dictionary<string, SkinsData>();
        }

        [JsonProperty]
        public List<UnlockData> Unlocked { get; private set; }

        [JsonProperty]
        public int PresentedLevelIndex { get; set; }

        [JsonProperty]
        public int CompletedLevelIndex { get; set; }

        [JsonProperty]
        public int StartedLevelIndex { get; set; }

        /// <summary>
        /// Keyed by a string id, with each entry holding the skin in use.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, SkinsData> Skins { get; private set; }
    }

    /// <summary>
    /// Has no members, so it serializes to an empty JSON object.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class LevelData
    {
    }


    [JsonObject(MemberSerialization.OptIn)]
    public class UnlockData
    {
        [JsonProperty]
        public UnlockTypes Type { get; set; }

        [JsonProperty]
        public string ItemId { get; set; }

        [JsonProperty]
        public int Level { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class SettingsData
    {
        public SettingsData()
        {
            MusicEnabled = true;
            SoundsEnabled = true;
        }

        /// <summary>
        /// Not set by the constructor, so it stays 0 unless a loaded save supplies a value.
        /// </summary>
        [JsonProperty]
        public int Version { get; set; }

        [JsonProperty]
        public bool MusicEnabled { get; set; }

        [JsonProperty]
        public bool SoundsEnabled { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialData
    {
        public TutorialData()
        {
            CompletedTutorials = new List<string>();
        }

        [JsonProperty]
        public List<string> CompletedTutorials { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class SocialData
    {
        [JsonProperty]
        public bool LoginSuggested { get; set; }

        [JsonProperty]
        public string UserName { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class SkinsData
    {
        [JsonProperty]
        public string UsedSkin { get; set; }
    }
}
