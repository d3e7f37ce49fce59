namespace SydeLor.Features.AutoComplete
{
    /// <summary>
    /// Result of an item's Insertion callback, describing the text and caret placement to apply.
    /// </summary>
    public class AutoCompleteInsertionDetails
    {
        /// <summary>
        /// Text to replace
        /// </summary>
        public string ReplaceText { get; set; }
        /// <summary>
        /// Position where a cursor should be located relative to the anchor position after an insertion.
        /// </summary>
        public int AfterInsertionAnchor { get; set; }
        /// <summary>
        /// Position where the end cursor position after an insertion.
        /// </summary>
        public int AfterInsertionCaret { get; set; }
    }
}
