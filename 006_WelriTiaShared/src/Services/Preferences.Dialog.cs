namespace WelriTia.Shared.Services
{
    /// <summary>
    /// The settings the preferences dialog's pages edit (modeling operations, updates and feedback,
    /// recent items) that nothing else in the program holds yet.
    /// </summary>
    internal partial class Preferences
    {
        public bool FormulaFixup { get; set; } = true;
        public bool FormulaFixupOnPaste { get; set; } = true;

        public bool Perspectives_InheritForNewObjects { get; set; } = true;
        public bool Perspectives_InheritForRelocatedObjects { get; set; } = true;
        public bool Perspectives_InheritTableAdd { get; set; } = true;
        public bool Perspectives_InheritTableRemove { get; set; } = true;

        public bool CheckForUpdatesOnStartup { get; set; } = true;
        public bool CheckForUpdatesMajorOnly { get; set; }
        public bool SendErrorReports { get; set; } = true;

        public bool UseCompactPaths { get; set; }
        public int RecentFiles { get; set; } = 10;
        public int RecentModels { get; set; } = 10;
        public int RecentServers { get; set; } = 10;
    }
}
