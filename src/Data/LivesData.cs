using Newtonsoft.Json;

namespace Data
{
    /// <summary>
    /// Loaded from Data/Lives; no value is read from it, the lives rules are fixed in
    /// CommonDataProvider.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class LivesData
    {
    }
}
