/*
 * Holds one completion entry: the text shown and inserted, its ranking data (Priority, OrderText),
 * its tooltip, and an optional Insertion delegate that can compute replacement text and cursor
 * positions. CurrentFilterDetails holds the entry's latest filter result and drives IsVisible. All
 * setters are internal, so only this assembly fills entries.
 */
using System;
using System.ComponentModel;

namespace SydeLor.Features.AutoComplete
{
    public class AutoCompleteItem
    {
        public const int SPECIAL_INSERT_ALL_COLUMNS = 1001;
        /// <summary>
        /// Priorities of the AND and OR keywords offered after a complete argument: after the
        /// clause keywords (20), with OR after AND.
        /// </summary>
        public const int AND_PRIORITY = 30;
        public const int OR_PRIORITY = 31;
        /// <summary>
        /// Lower values sort first in AutoCompleteItemComparer.
        /// </summary>
        public int Priority { get; internal set; }
        public AutoCompleteItemType ItemType { get; internal set; }
        public object Tag { get; internal set; }
        public string DisplayText { get; internal set; }
        public string AdditionalDisplayText { get; internal set; }
        [Localizable(false)]
        public string ReplaceText { get; internal set; }
        /// <summary>
        /// When set, receives this item and returns the replacement text and cursor offsets to use.
        /// </summary>
        public Func<AutoCompleteItem, AutoCompleteInsertionDetails> Insertion { get; internal set; }
        public bool AllowFiltering { get; internal set; } = true;
        public string TooltipTitle { get; internal set; }
        public string TooltipDescription { get; internal set; }
        public string OrderText { get; internal set; }
        public bool DefaultSelect { get; internal set; }
        /// <summary>
        /// Starts visible, so an item that has never been filtered still shows.
        /// </summary>
        public FilterMatchDetails CurrentFilterDetails { get; internal set; } = FilterMatchDetails.Visible;

        /// <summary>
        /// Read straight from the current filter result, so visibility changes whenever
        /// CurrentFilterDetails is replaced.
        /// </summary>
        public bool IsVisible => CurrentFilterDetails.IsVisible;

        public int AfterInsertionAnchor { get; internal set; }
        public int AfterInsertionCaret { get; internal set; }
    }
}
