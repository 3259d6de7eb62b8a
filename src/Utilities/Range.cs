using Newtonsoft.Json;

namespace Utilities
{
    /// <summary>
    /// A pair of bounds read from config as {"Min": a, "Max": b}.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Range<T>
    {
        [JsonProperty] public T Min { get; private set; }
        [JsonProperty] public T Max { get; private set; }

        [JsonConstructor]
        public Range(T min, T max)
        {
            Min = min;
            Max = max;
        }
    }
}
