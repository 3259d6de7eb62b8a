using System.Collections.Generic;
using System.Linq;

// Global namespace: the callers (data providers, analytics services, game systems, pawns) share no
// namespace of ours.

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

    /// <summary>
    /// A random item of the list; the default value for an empty list.
    /// </summary>
    public static T GetRandom<T>(this IList<T> list)
    {
        return list.Count == 0 ? default : list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Count different items of the list in random order; all of them when it holds fewer.
    /// </summary>
    public static List<T> GetRandoms<T>(this IList<T> list, int count)
    {
        return list.OrderBy(i => UnityEngine.Random.value).Take(count).ToList();
    }

    /// <summary>
    /// The key's position in the dictionary's enumeration order; -1 when it is not there.
    /// </summary>
    public static int GetIndexByKey<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
    {
        return dictionary.Keys.ToList().IndexOf(key);
    }

    /// <summary>
    /// Moves the item to the end of the list.
    /// </summary>
    public static void SetAsLast<T>(this List<T> list, T item)
    {
        list.Remove(item);
        list.Add(item);
    }
}
