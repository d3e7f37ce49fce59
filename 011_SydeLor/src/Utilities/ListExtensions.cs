/*
 * Adds two list helpers. Add with params appends several items in one call. FirstIndexOf returns
 * the zero-based position of the first element that matches the predicate, or -1 when none match
 * or the sequence is empty.
 */
using System;
using System.Collections.Generic;

namespace SydeLor.Utilities
{
    public static class ListExtensions
    {
        public static void Add<T>(this List<T> list, params T[] values)
        {
            list.AddRange(values);
        }

        public static int FirstIndexOf<T>(this IEnumerable<T> list, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var t in list)
            {
                if (predicate.Invoke(t))
                {
                    return index;
                }
                index++;

            }
            return -1;
        }
    }
}
