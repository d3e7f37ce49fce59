#region

using System.Collections.Generic;

#endregion

namespace WelriTia.Shared.Extensions;

internal static class HashSetExtensions
{
    /// <summary>
    ///     Adds multiple items to a <see cref="HashSet{T}" />.
    /// </summary>
    /// <param name="hashSet">The hashset to add to.</param>
    /// <param name="items">One or more items to add.</param>
    public static void AddRange<T>(this HashSet<T> hashSet, IEnumerable<T> items)
    {
        // Items already in the set, or repeated within items, are skipped without error. A null
        // items throws here.
        foreach (var item in items)
            hashSet.Add(item);
    }
}
