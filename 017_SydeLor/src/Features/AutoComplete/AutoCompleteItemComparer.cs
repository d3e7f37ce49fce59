/*
 * Orders completion entries by their current filter result, then by Priority, then by OrderText.
 * Entries matched by letter highlighting get extra tie-breakers: first-letters-only matches first,
 * and earlier first hits first.
 */
using System;
using System.Collections.Generic;

namespace SydeLor.Features.AutoComplete
{
    public class AutoCompleteItemComparer : IComparer<AutoCompleteItem>
    {
        public int Compare(AutoCompleteItem item1, AutoCompleteItem item2)
        {
            int comparer;

            FilterMatchDetails f1 = item1.CurrentFilterDetails;
            FilterMatchDetails f2 = item2.CurrentFilterDetails;

            // bool.CompareTo ranks false below true, so entries without a letter highlight sort
            // before highlighted ones.
            comparer = f1.IsLetterHighlight.CompareTo(f2.IsLetterHighlight);
            if (comparer != 0)
                return comparer;
            if (f1.IsLetterHighlight)
            {
                // Operands are swapped so that first-letters-only matches come before other
                // highlighted matches.
                comparer = f2.IsLetterHighlightFirstLettersOnly.CompareTo(f1.IsLetterHighlightFirstLettersOnly);
                if (comparer != 0)
                    return comparer;
                // Priority is placed ahead of hit position, so a lower priority value wins even
                // with a later hit.
                comparer = item1.Priority.CompareTo(item2.Priority);
                if (comparer != 0)
                    return comparer;
                // Lower LetterHighlightFirstHit values sort first.
                comparer = f1.LetterHighlightFirstHit.CompareTo(f2.LetterHighlightFirstHit);
                if (comparer != 0)
                    return comparer;
                // Ordinal comparison is case-sensitive and culture-independent.
                comparer = String.Compare(item1.OrderText, item2.OrderText, StringComparison.Ordinal);
                if (comparer != 0)
                    return comparer;
                return 0;
            }
            else
            {
                comparer = item1.Priority.CompareTo(item2.Priority);
                if (comparer != 0)
                    return comparer;
                comparer = String.Compare(item1.OrderText, item2.OrderText, StringComparison.Ordinal);
                if (comparer != 0)
                    return comparer;
                return 0;
            }
        }

        /// <summary>
        /// The comparer has no state, so one shared instance is enough.
        /// </summary>
        public static AutoCompleteItemComparer Instance { get; } = new AutoCompleteItemComparer();
    }
}
