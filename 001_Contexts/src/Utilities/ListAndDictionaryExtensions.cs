using System.Collections.Generic;

// Global namespace: the callers (data providers, analytics services) share no namespace of ours.

public static class ListAndDictionaryExtensions
{
    public static bool IsIndexInBounds<T>(this IList<T> list, int index)
    {
        return index >= 0 && index < list.Count;
    }

    /// <summary>
    /// Copies every entry of source into target; a key already in target takes the source value.
    /// </summary>
    public static void AddRangeOverride<TKey, TValue>(this IDictionary<TKey, TValue> target, IDictionary<TKey, TValue> source)
    {
        foreach (var pair in source)
        {
            target[pair.Key] = pair.Value;
        }
    }
}
