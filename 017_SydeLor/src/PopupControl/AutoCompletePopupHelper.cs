/*
 * Decides which autocomplete items stay visible for a typed filter string, which character ranges
 * of each to highlight, and which item to preselect. FilterItems and FilterItem go through
 * UpdateHighlightRange, which stores the FilterMatchDetails from GetHighlightRange on each item,
 * so filtering changes the items themselves. Visibility is then read back from that stored value.
 * GetHighlightRange tries, in order, bracket, quoted table or column, plain substring, word-based
 * and letter-initial matching. GetDefaultSelection separately ranks candidates by Priority and by
 * usage scores read from DaxAutoCompleteManager.sessionItemScoreMap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Features.AutoComplete;
using System.Runtime.Versioning;


namespace SydeLor.PopupControl
{
    [SupportedOSPlatform("windows")]
    [Localizable(false)]
    public static class AutoCompletePopupHelper
    {
        /// <summary>
        /// Returns the usage score stored under the item's DisplayText, or 0 when the map holds
        /// none.
        /// </summary>
        private static int GetItemScore(AutoCompleteItem item)
        {
            int itemScore;
            if (DaxAutoCompleteManager.sessionItemScoreMap.TryGetValue(item.DisplayText, out itemScore))
            {
                return itemScore;
            }
            return 0;
        }
        /// <summary>
        /// Returns the index, in the enumeration order of items, of the item to preselect. A lower
        /// Priority beats any score, and among items at the lowest priority seen so far a higher
        /// score wins. Example: A (priority 1, score 5), B (priority 1, score 9), C (priority 0,
        /// score 0) gives 2, because C's lower priority replaces B even though its score is lower.
        /// </summary>
        public static int GetDefaultSelection(IEnumerable<AutoCompleteItem> items, string filterString, bool preselectFromUsage)
        {
            // A leading bracket is dropped so the rest is compared with the text after an item's
            // own bracket.
            if (filterString.StartsWith("["))
            {
                filterString = filterString.Substring(1);
            }
            int bestMatch = -1;
            // Starts below zero so a first candidate with score 0 still passes the score test.
            int highestScore = -1;
            int lowestPriority = int.MaxValue;
            if (string.IsNullOrEmpty(filterString))
            {
                // When any item is flagged DefaultSelect, only flagged items are candidates.
                bool itemsHaveDefaults = items.Any(item => item.DefaultSelect);
                int currentIndex = -1;
                foreach (var item in items)
                {
                    currentIndex++;
                    if (itemsHaveDefaults && !item.DefaultSelect)
                    {
                        continue;
                    }
                    int itemScore = preselectFromUsage ? GetItemScore(item) : 0;
                    if (item.Priority < lowestPriority)
                    {
                        bestMatch = currentIndex;
                        lowestPriority = item.Priority;
                    }
                    // highestScore is not reset when a lower priority is found, so later items at
                    // that priority must still beat the best score seen so far.
                    if (itemScore > highestScore && item.Priority <= lowestPriority)
                    {
                        bestMatch = currentIndex;
                        highestScore = itemScore;
                    }
                }
            }
            else
            {
                int currentIndex = -1;
                foreach (var item in items)
                {
                    currentIndex++;
                    int pos;
                    bool isColumnOrMeasure = item.ItemType == AutoCompleteItemType.Column || item.ItemType == AutoCompleteItemType.Measure;
                    if (isColumnOrMeasure)
                    {
                        // Columns and measures qualify only if the filter occurs directly after
                        // their first '['. For example, filter "Am" matches "'Sales'[Amount]".
                        // Items without a bracket are skipped.
                        pos = item.DisplayText.IndexOf("[");
                        if (pos < 0 || ((item.DisplayText.IndexOf(filterString, pos, StringComparison.OrdinalIgnoreCase) == pos + 1) == false))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (!item.DisplayText.StartsWith(filterString, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                    }
                    // Items that are neither column nor measure always use their usage score;
                    // columns and measures use it only when preselectFromUsage is set.
                    int itemScore = (preselectFromUsage || !isColumnOrMeasure) ? GetItemScore(item) : 0;
                    if (item.Priority < lowestPriority)
                    {
                        bestMatch = currentIndex;
                        lowestPriority = item.Priority;
                    }
                    if (itemScore > highestScore && item.Priority <= lowestPriority)
                    {
                        bestMatch = currentIndex;
                        highestScore = itemScore;
                        lowestPriority = item.Priority;
                    }
                }
            }
            // When no item qualified, bestMatch is still -1 and index 0 is returned.
            return Math.Max(0, bestMatch);
        }
        /// <summary>
        /// Measures match anywhere in DisplayText. Columns match from just after the first '[', or
        /// from the start if there is none. Other types give -1.
        /// </summary>
        private static int IndexOfFilterStringColumnOrMeasure(AutoCompleteItem item, string filterString)
        {
            if (item.ItemType == AutoCompleteItemType.Measure)
            {
                return item.DisplayText.IndexOf(filterString, StringComparison.OrdinalIgnoreCase);
            }
            else if (item.ItemType == AutoCompleteItemType.Column)
            {
                int pos = item.DisplayText.IndexOf("[");
                return item.DisplayText.IndexOf(filterString, pos + 1, StringComparison.OrdinalIgnoreCase);
            }
            return -1;
        }


        /// <summary>
        /// The stored value is what FilterItem later reads for visibility.
        /// </summary>
        public static void UpdateHighlightRange(AutoCompleteItem item, string filterString, AutoCompleteFilterMode filterMode)
        {

            FilterMatchDetails matchDetails = GetHighlightRange(item, filterString, filterMode);

            item.CurrentFilterDetails = matchDetails;

        }

        private static FilterMatchDetails GetHighlightRange(AutoCompleteItem item, string filterString, AutoCompleteFilterMode filterMode)
        {

            // Items that opt out of filtering are hidden for any filter string, including an empty
            // one.
            if (item.AllowFiltering == false)
            {
                return FilterMatchDetails.Hidden;
            }

            // Only the text after the bracket is highlighted, hence the length minus one. Item
            // types other than column or measure get index -1.
            if (filterString.StartsWith("["))
            {
                return new FilterMatchDetails(IndexOfFilterStringColumnOrMeasure(item, filterString.Substring(1)), filterString.Length - 1);
            }


            // Checked after the bracket case, so an empty filter shows every item that allows
            // filtering.
            if (string.IsNullOrEmpty(filterString))

            {
                return FilterMatchDetails.Visible;
            }


            int index;

            if (item.ItemType == AutoCompleteItemType.Table || item.ItemType == AutoCompleteItemType.Calendar)
            {
                // For tables and calendars, a leading quote means all quotes are removed and the
                // rest is searched anywhere.
                if (filterString.StartsWith("'"))
                {
                    filterString = filterString.Replace("'", "");
                    return new FilterMatchDetails(item.DisplayText.IndexOf(filterString, StringComparison.OrdinalIgnoreCase), filterString.Length);
                }


            }
            else if (item.ItemType == AutoCompleteItemType.Column)
            {
                int brlocation = item.DisplayText.IndexOf("[");
                // A quoted filter without a bracket is searched only in the table part before the
                // column's '['.
                if (brlocation >= 0 && filterString.StartsWith("'") && !filterString.Contains("["))
                {
                    filterString = filterString.Replace("'", "");
                    return new FilterMatchDetails(item.DisplayText.Substring(0, brlocation).IndexOf(filterString, StringComparison.OrdinalIgnoreCase), filterString.Length);
                }
                else if (brlocation >= 0 && filterString.Contains("["))
                {
                    // The filter is split at its first bracket into a table part, with quotes
                    // removed, and a column part. Example: "'Sales'[Amount]" with filter "'Sal[Am"
                    // finds "Sal" at 1 and "Am" at 8, on either side of the '[' at 7, giving
                    // ranges (1,3) and (8,2).
                    string strTablename = filterString.Substring(0, filterString.IndexOf("[")).Replace("'", "");
                    string strColumnname = filterString.Substring(filterString.IndexOf("[") + 1);
                    int table_index = item.DisplayText.IndexOf(strTablename, StringComparison.OrdinalIgnoreCase);
                    int column_index = item.DisplayText.IndexOf(strColumnname, brlocation, StringComparison.OrdinalIgnoreCase);

                    // If the table part is not found before the item's bracket, nothing here
                    // returns and the plain substring search below decides.
                    if (table_index >= 0 && table_index < brlocation)
                    {
                        // Nothing has been typed after the bracket yet, so only the table part is
                        // highlighted.
                        if (strColumnname == "")
                        {
                            return new FilterMatchDetails(table_index, strTablename.Length);

                        }
                        else if (column_index >= 0 && column_index >= brlocation)
                        {
                            return new FilterMatchDetails(table_index, strTablename.Length, column_index, strColumnname.Length);
                        }
                        else
                        {
                            return FilterMatchDetails.Hidden;
                        }
                    }

                }

            }

            // Plain case-insensitive substring match, reached by all types whose branches above
            // did not return.
            index = item.DisplayText.IndexOf(filterString, StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
            {

                return new FilterMatchDetails(index, filterString.Length);

            }

            if (filterMode != AutoCompleteFilterMode.ExactMatch)
            {

                // Word search needs an inner space. A filter with a leading or trailing space
                // falls to the letter test below, which fails on the space, so the item is hidden.
                if (filterString.Contains(' ') && !filterString.StartsWith(' ') && !filterString.EndsWith(' '))
                {

                    var paras = filterString.Split(' ', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);

                    return WordBasedSearch(item.DisplayText, paras);
                }
            }

            if (filterMode != AutoCompleteFilterMode.ExactMatch)
            {
                // Letter-initial matching is tried only when every filter character is a letter.
                if (filterString.All(c => char.IsLetter(c)))
                {

                    return GetHighlightRangeIncrementalSearch(item, filterString, filterMode == AutoCompleteFilterMode.ExactAndIncrementalLetter);
                }
            }

            return FilterMatchDetails.Hidden;
        }

        /// <summary>
        /// Finds each word in order, at a word start, beginning at least one character past the end
        /// of the previous match, and returns a range for the first word only. Example: "Total
        /// Sales Amount" with ["sal","am"] finds 6, then searches from 10 and finds 12, giving
        /// (6,3).
        /// </summary>
        internal static FilterMatchDetails WordBasedSearch(string text, string[] words)
        {
            // If every word is a single character, the item is hidden.
            if (words.Any(p => p.Length >= 2))
            {
                int start = 0;
                int firstStart = -1;
                int prev = -1;
                for (int i = 0; i < words.Length; i++)
                {
                    var word = words[i];
                    var searchStart = prev + start + 1;
                    if (searchStart >= text.Length)
                    {
                        return FilterMatchDetails.Hidden;
                    }
                    int index = text.IndexOf(word, searchStart, StringComparison.OrdinalIgnoreCase);
                    if (index < 0)
                    {
                        return FilterMatchDetails.Hidden;
                    }
                    // A match inside a word is skipped. Decrementing i searches the same word
                    // again past that occurrence, and firstStart stays unset.
                    if (index > 0 && char.IsLetterOrDigit(text[index - 1]))
                    {
                        // continue searching
                        i--;
                        prev = index;
                        start = word.Length;

                    }
                    else
                    {
                        if (firstStart == -1)
                        {
                            firstStart = index;
                        }
                        prev = index;
                        start = word.Length;

                    }
                }
                return FilterMatchDetails.WordBasedRanges(firstStart, words[0].Length);
            }


            return FilterMatchDetails.Hidden;
        }

        /// <summary>
        /// The first pass matches filter letters in order, ignoring case, only against characters
        /// that begin a word (index 0 or after a non-letter). Example: "Sales Amount" with "SA"
        /// skips the 'a' at 1 and matches 'A' at 6, giving a highlight from 0 with highlights
        /// allowed.
        /// </summary>
        private static FilterMatchDetails GetHighlightRangeIncrementalSearch(AutoCompleteItem item, string filterString, bool allowNonFirstLetter)
        {
            int startIndex = -1;
            bool allowHighlights = true;
            int filterStart = 0;

            for (int i = 0; i < item.DisplayText.Length; i++)
            {
                if (char.ToUpperInvariant(item.DisplayText[i]) == char.ToUpperInvariant(filterString[filterStart]))

                {
                    if (i == 0 || !char.IsLetter(item.DisplayText[i - 1]))
                    {
                        if (startIndex == -1)
                        {
                            startIndex = i;
                        }
                        filterStart++;
                        if (filterStart >= filterString.Length)
                        {

                            return FilterMatchDetails.LetterHighlight(startIndex, allowHighlights);
                        }
                    }
                }
            }

            // Only in ExactAndIncrementalLetter mode, letters may match anywhere, each after the
            // previous one. Any letter matched inside a word turns highlights off. Example:
            // "Sales" with "sls" matches at 0, 2 and 4, and the 'l' after 'a' turns highlights
            // off.
            if (allowNonFirstLetter)
            {

                filterStart = 0;
                startIndex = -1;
                foreach (var letter in filterString)
                {
                    int index = item.DisplayText.IndexOf(letter.ToString(), filterStart, StringComparison.OrdinalIgnoreCase);


                    if (index >= 0)
                    {
                        if (startIndex == -1)
                        {
                            startIndex = index;
                        }
                        if (index > 0 && char.IsLetter(item.DisplayText[index - 1]))
                        {
                            allowHighlights = false;
                        }

                        filterStart = index + 1;
                    }
                    else
                    {
                        return FilterMatchDetails.Hidden;
                    }
                }

                return FilterMatchDetails.LetterHighlight(startIndex, allowHighlights);

            }
            return FilterMatchDetails.Hidden;
        }

        /// <summary>
        /// Strips a leading bracket or quote and turns "'[" into "[". For example, "'Sales'[Am"
        /// becomes "Sales[Am".
        /// </summary>
        public static string GetVisibleFilterString(string editorFilterString)
        {
            if (editorFilterString.StartsWith("[") || editorFilterString.StartsWith("'"))
            {
                return editorFilterString.Substring(1).Replace("'[", "[");
            }
            return editorFilterString;
        }

        /// <summary>
        /// Recomputes and stores the item's highlight details as a side effect before reporting
        /// visibility.
        /// </summary>
        public static bool FilterItem(AutoCompleteItem item, string filterString, AutoCompleteFilterMode filterMode)
        {

            UpdateHighlightRange(item, filterString, filterMode);
            return item.CurrentFilterDetails.IsVisible;
        }

        /// <summary>
        /// Keeps the source objects whose selected item passes FilterItem, then sorts them with
        /// AutoCompleteItemComparer.Instance applied to the selected items.
        /// </summary>
        public static T[] FilterItems<T>(IEnumerable<T> sourceObjects, Func<T, AutoCompleteItem> itemSelector, Action<T, FilterMatchDetails> rangeApplier, string filterString, AutoCompleteFilterMode filterMode)
        {
            var items = sourceObjects.Where(i => FilterItem(itemSelector(i), filterString, filterMode)).ToArray();


            return items.OrderBy(itemSelector, AutoCompleteItemComparer.Instance).ToArray();
        }
    }
}
