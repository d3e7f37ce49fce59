using System;
using System.Collections.Generic;

namespace Dax.Debugger
{
    internal static class DebugExtensions
    {
        /// <summary>Names compared the way DAX compares them (case-insensitively).</summary>
        public static bool EqualsI(this string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// True when the list is the start of the other one: equal element by element until the
        /// shorter one ends, and not longer than the other.
        /// </summary>
        public static bool SequenceEqualUntil<T>(this IList<T> list, IList<T> other)
        {
            if (list.Count > other.Count) return false;
            for (int i = 0; i < list.Count; i++)
                if (!EqualityComparer<T>.Default.Equals(list[i], other[i])) return false;
            return true;
        }
    }
}
