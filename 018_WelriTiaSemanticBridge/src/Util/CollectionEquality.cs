namespace WelriTia.SemanticBridge.Util;

/// <summary>
/// Order-free comparison and hashing of collections for the model records' equality.
/// </summary>
public static class CollectionEquality
{
    /// <summary>
    /// True when both hold the same items the same number of times, in any order; two nulls match.
    /// </summary>
    public static bool SequenceEqualUnordered<T>(this IEnumerable<T>? first, IEnumerable<T>? second)
    {
        if (ReferenceEquals(first, second)) return true;
        if (first is null || second is null) return false;

        var counts = new Dictionary<ValueHolder<T>, int>();
        foreach (var item in first)
        {
            var key = new ValueHolder<T>(item);
            counts[key] = counts.TryGetValue(key, out var n) ? n + 1 : 1;
        }
        foreach (var item in second)
        {
            var key = new ValueHolder<T>(item);
            if (!counts.TryGetValue(key, out var n) || n == 0) return false;
            counts[key] = n - 1;
        }
        return counts.Values.All(n => n == 0);
    }

    /// <summary>
    /// Sums the item hashes, so the order of the items does not change the result.
    /// </summary>
    public static int GetUnorderedHashCode<T>(this IEnumerable<T>? items)
    {
        if (items is null) return 0;
        unchecked
        {
            return items.Aggregate(0, (hash, item) => hash + (item is null ? 0 : EqualityComparer<T>.Default.GetHashCode(item)));
        }
    }

    public static bool DictionaryEqual<TKey, TValue>(IReadOnlyDictionary<TKey, TValue>? first, IReadOnlyDictionary<TKey, TValue>? second)
    {
        if (ReferenceEquals(first, second)) return true;
        if (first is null || second is null || first.Count != second.Count) return false;
        return first.All(pair => second.TryGetValue(pair.Key, out var value) && EqualityComparer<TValue>.Default.Equals(pair.Value, value));
    }

    public static int GetDictionaryHashCode<TKey, TValue>(IReadOnlyDictionary<TKey, TValue>? dictionary) =>
        dictionary?.Select(pair => HashCode.Combine(pair.Key, pair.Value)).GetUnorderedHashCode() ?? 0;

    /// <summary>
    /// Lets null items be dictionary keys.
    /// </summary>
    private readonly record struct ValueHolder<T>(T Value);
}
