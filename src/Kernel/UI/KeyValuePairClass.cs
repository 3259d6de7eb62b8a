using System;

namespace Kernel.UI
{
    /// <summary>
    /// A key and a value as serialized fields, for pairs set in the inspector.
    /// </summary>
    [Serializable]
    public class KeyValuePairClass<TKey, TValue>
    {
        public TKey Key;

        public TValue Value;
    }
}
