/*
 * The result of a completion request. The constructor is private, so an instance comes only from
 * the shared DoNotTrigger value or from a From factory. Only the factories set Trigger to true.
 */
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Completion;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// Contains information about a completion result.
    /// </summary>
    class CompletionResult
    {
        public Document Document { get; private set; }
        public bool Trigger { get; private set; }
        public IReadOnlyList<CompletionItem> Items { get; private set; }
        public CompletionItem SuggestedItem { get; private set; }

        private CompletionResult()
        {
        }

        /// <summary>
        /// This single shared instance has Trigger false, and Document, Items and SuggestedItem
        /// left null. Check Trigger before reading them.
        /// </summary>
        public static CompletionResult DoNotTrigger { get; } = new CompletionResult
        {
            Trigger = false
        };

        public static CompletionResult From(Document document, IReadOnlyList<CompletionItem> items, CompletionItem suggestedItem)
        {
            return new CompletionResult
            {
                Document = document,
                Trigger = true,
                Items = items,
                SuggestedItem = suggestedItem
            };
        }

        /// <summary>
        /// ItemsList becomes Items and SuggestionModeItem becomes SuggestedItem. SuggestedItem may
        /// be null when the list has no suggestion-mode item.
        /// </summary>
        public static CompletionResult From(Document document, CompletionList completionList)
        {
            return new CompletionResult
            {
                Document = document,
                Trigger = true,
                Items = completionList.ItemsList,
                SuggestedItem = completionList.SuggestionModeItem
            };
        }
    }
}
