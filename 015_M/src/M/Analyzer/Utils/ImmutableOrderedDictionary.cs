/*
 * Keeps key/value pairs in an immutable hash dictionary alongside an immutable list of the keys in
 * the order they were supplied. Lookups go through the dictionary, while enumeration, positional
 * indexing and Values follow that list. The class implements both the dictionary and the key-list
 * interfaces, and each mutating member forwards to only one of the two inner collections. It
 * returns that plain collection, which does not carry the other one and is not this type. A
 * builder gathers pairs in call order for the constructor, and a static extension creates
 * instances from any pair sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace M.Analyzer.Utils;

public class ImmutableOrderedDictionary<TKey, TValue>
    : IImmutableDictionary<TKey, TValue>,
        IImmutableList<TKey>
{
    /// <summary>
    /// Answers key lookups, membership and Count; it is built with the optional comparer, and a
    /// null comparer means the default comparer.
    /// </summary>
    private readonly ImmutableDictionary<TKey, TValue> _dictionary;
    /// <summary>
    /// Holds keys in input order, so pairs (b,1),(a,2) give keys [b, a] for enumeration and
    /// positional access.
    /// </summary>
    private readonly ImmutableList<TKey> _keys;

    public ImmutableOrderedDictionary(
        IEnumerable<KeyValuePair<TKey, TValue>> items,
        IEqualityComparer<TKey> keyComparer = null
    )
    {
        // The source is enumerated twice, once for each field, so a lazy sequence runs twice; a
        // repeated key with a different value makes this call throw.
        _dictionary = items.ToImmutableDictionary(keyComparer);
        _keys = items.Select(i => i.Key).ToImmutableList();
    }

    /// <summary>
    /// A missing key throws KeyNotFoundException.
    /// </summary>
    public TValue this[TKey key] => _dictionary[key];

    /// <summary>
    /// Index 0 is the first supplied key; an index outside the key list throws.
    /// </summary>
    public TKey this[int index] => _keys[index];

    public IEnumerable<TKey> Keys => _keys;

    /// <summary>
    /// Looks up each key in list order, so values line up with Keys.
    /// </summary>
    public IEnumerable<TValue> Values => _keys.Select(k => _dictionary[k]);

    public int Count => _dictionary.Count;

    /// <summary>
    /// Returns a plain ImmutableDictionary with the extra pair, which keeps no key order; this
    /// instance stays unchanged.
    /// </summary>
    public IImmutableDictionary<TKey, TValue> Add(TKey key, TValue value)
    {
        return _dictionary.Add(key, value);
    }

    /// <summary>
    /// Extends only the key list, and the returned list has no values attached.
    /// </summary>
    public IImmutableList<TKey> Add(TKey value)
    {
        return _keys.Add(value);
    }

    public IImmutableDictionary<TKey, TValue> AddRange(IEnumerable<KeyValuePair<TKey, TValue>> pairs)
    {
        return _dictionary.AddRange(pairs);
    }

    public IImmutableList<TKey> AddRange(IEnumerable<TKey> items)
    {
        return _keys.AddRange(items);
    }

    /// <summary>
    /// The public Clear follows the dictionary interface; the key-list Clear is implemented
    /// explicitly further down.
    /// </summary>
    public IImmutableDictionary<TKey, TValue> Clear()
    {
        return _dictionary.Clear();
    }

    public bool Contains(KeyValuePair<TKey, TValue> pair)
    {
        return _dictionary.Contains(pair);
    }

    public bool ContainsKey(TKey key)
    {
        return _dictionary.ContainsKey(key);
    }

    /// <summary>
    /// Yields pairs in key-list order rather than hash order by looking up each key in turn.
    /// </summary>
    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        return _keys.Select(k => new KeyValuePair<TKey, TValue>(k, _dictionary[k])).GetEnumerator();
    }

    public int IndexOf(TKey item, int index, int count, IEqualityComparer<TKey> equalityComparer)
    {
        return _keys.IndexOf(item, index, count, equalityComparer);
    }

    public IImmutableList<TKey> Insert(int index, TKey element)
    {
        return _keys.Insert(index, element);
    }

    public IImmutableList<TKey> InsertRange(int index, IEnumerable<TKey> items)
    {
        return _keys.InsertRange(index, items);
    }

    public int LastIndexOf(TKey item, int index, int count, IEqualityComparer<TKey> equalityComparer)
    {
        return _keys.LastIndexOf(item, index, count, equalityComparer);
    }

    public IImmutableDictionary<TKey, TValue> Remove(TKey key)
    {
        return _dictionary.Remove(key);
    }

    public IImmutableList<TKey> Remove(TKey value, IEqualityComparer<TKey> equalityComparer)
    {
        return _keys.Remove(value, equalityComparer);
    }

    public IImmutableList<TKey> RemoveAll(Predicate<TKey> match)
    {
        return _keys.RemoveAll(match);
    }

    public IImmutableList<TKey> RemoveAt(int index)
    {
        return _keys.RemoveAt(index);
    }

    public IImmutableDictionary<TKey, TValue> RemoveRange(IEnumerable<TKey> keys)
    {
        return _dictionary.RemoveRange(keys);
    }

    public IImmutableList<TKey> RemoveRange(
        IEnumerable<TKey> items,
        IEqualityComparer<TKey> equalityComparer
    )
    {
        return _keys.RemoveRange(items, equalityComparer);
    }

    public IImmutableList<TKey> RemoveRange(int index, int count)
    {
        return _keys.RemoveRange(index, count);
    }

    public IImmutableList<TKey> Replace(
        TKey oldValue,
        TKey newValue,
        IEqualityComparer<TKey> equalityComparer
    )
    {
        return _keys.Replace(oldValue, newValue, equalityComparer);
    }

    public IImmutableDictionary<TKey, TValue> SetItem(TKey key, TValue value)
    {
        return _dictionary.SetItem(key, value);
    }

    public IImmutableList<TKey> SetItem(int index, TKey value)
    {
        return _keys.SetItem(index, value);
    }

    public IImmutableDictionary<TKey, TValue> SetItems(IEnumerable<KeyValuePair<TKey, TValue>> items)
    {
        return _dictionary.SetItems(items);
    }

    public bool TryGetKey(TKey equalKey, out TKey actualKey)
    {
        return _dictionary.TryGetKey(equalKey, out actualKey);
    }

    public bool TryGetValue(TKey key, [MaybeNullWhen(false)] out TValue value)
    {
        return _dictionary.TryGetValue(key, out value);
    }

    /// <summary>
    /// Reachable only through an IImmutableList&lt;TKey&gt; reference, because the dictionary Clear
    /// holds the public name.
    /// </summary>
    IImmutableList<TKey> IImmutableList<TKey>.Clear()
    {
        return _keys.Clear();
    }

    /// <summary>
    /// Non-generic enumeration yields the ordered key/value pairs, not bare keys.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Through IEnumerable&lt;TKey&gt;, enumeration yields the bare keys in order instead of pairs.
    /// </summary>
    IEnumerator<TKey> IEnumerable<TKey>.GetEnumerator()
    {
        return _keys.GetEnumerator();
    }
}

/// <summary>
/// Collects pairs in a mutable list in call order; duplicates are not checked until ToImmutable
/// builds the dictionary.
/// </summary>
public class ImmutableOrderedDictionaryBuilder<TKey, TValue>
{
    private readonly IEqualityComparer<TKey> _keyComparer;
    private readonly List<KeyValuePair<TKey, TValue>> _items;

    public ImmutableOrderedDictionaryBuilder(IEqualityComparer<TKey> keyComparer = null)
    {
        _keyComparer = keyComparer;
        _items = [];
    }

    public void Add(TKey key, TValue value)
    {
        _items.Add(new KeyValuePair<TKey, TValue>(key, value));
    }

    /// <summary>
    /// Each call builds a fresh instance from the pairs gathered so far, and the builder can keep
    /// receiving pairs afterwards.
    /// </summary>
    public ImmutableOrderedDictionary<TKey, TValue> ToImmutable()
    {
        return new ImmutableOrderedDictionary<TKey, TValue>(_items, _keyComparer);
    }
}

public static class ImmutableOrderedDictionary
{
    public static IImmutableDictionary<TKey, TValue> ToImmutableOrderedDictionary<TKey, TValue>(
        this IEnumerable<KeyValuePair<TKey, TValue>> items,
        IEqualityComparer<TKey> keyComparer = null
    )
    {
        // A null source yields the shared empty ImmutableDictionary rather than an ordered
        // instance.
        if (items == null)
        {
            return ImmutableDictionary<TKey, TValue>.Empty;
        }
        return new ImmutableOrderedDictionary<TKey, TValue>(items, keyComparer);
    }

    public static ImmutableOrderedDictionaryBuilder<TKey, TValue> CreateBuilder<TKey, TValue>(
        IEqualityComparer<TKey> keyComparer = null
    )
    {
        return new ImmutableOrderedDictionaryBuilder<TKey, TValue>(keyComparer);
    }
}
