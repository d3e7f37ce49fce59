/*
 * Builds an array holding the given extra values first, then the sequence's items, in order.
 */
using System.Collections.Generic;
using System.Linq;

namespace GitCliWrapper;

internal static class EnumerableExtensions
{
    public static T[] Prepend<T>(this IEnumerable<T> values, params T[] valuesToAddInFront)
    {
        return valuesToAddInFront.Concat(values).ToArray();
    }
}
