namespace WelriTia.Shared.Interaction
{
    /// <summary>
    /// What a batch rename replaces, and how the pattern is matched (see Selection.Rename).
    /// </summary>
    internal class BatchRenameInfo
    {
        public string Pattern { get; set; }
        public string ReplaceWith { get; set; }
        public bool RegEx { get; set; }
        public bool IncludeTranslations { get; set; }
        public bool MatchCase { get; set; }
        public bool WholeWordsOnly { get; set; }
    }
}
