/*
 * Adds list helpers. Add appends several items through AddRange, and FirstIndexOf enumerates once,
 * returning the zero-based position of the first match or -1.
 */
using System.Collections.Generic;

namespace SydeLor.Utilities;

public static class ListExtensions
{
    public static void Add<T>(this List<T> list, params T[] values) => list.AddRange(values);

    public static int FirstIndexOf<T>(this IEnumerable<T> list, System.Func<T, bool> predicate)
    {
        var index = 0;
        foreach (T item in list)
        {
            if (predicate(item))
            {
                return index;
            }
            index++;
        }

        return -1;
    }
}
