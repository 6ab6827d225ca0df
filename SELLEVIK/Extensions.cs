using UnityEngine;
using SELLEVIK.Chopin;
using System;


public static class Extensions
{
    /// <summary>
    /// stringのContains()を大文字小文字を区別せずにできという便利メソッド
    /// </summary>
    /// <returns>The contains.</returns>
    /// <param name="source">Source.</param>
    /// <param name="toCheck">To check.</param>
    /// <param name="comp">Comp.</param>
    public static bool Contains(this string source, string toCheck, StringComparison comp)
    {
        // A null source or null toCheck returns false rather than throwing. An empty toCheck
        // returns true, because IndexOf of "" is 0.
        return source != null && toCheck != null && source.IndexOf(toCheck, comp) >= 0;
    }

    /// <summary>
    /// Adds the item unless the list already holds it, so each value is kept at most once.
    /// </summary>
    public static bool TryAdd<T>(this System.Collections.Generic.List<T> list, T item)
    {
        if (list.Contains(item))
        {
            return false;
        }
        list.Add(item);
        return true;
    }

    public static void AddOrReplace<TKey, TValue>(this System.Collections.Generic.IDictionary<TKey, TValue> source, TKey key, TValue value)
    {
        source[key] = value;
    }
}
