namespace WelriTia.UI.Utils
{
    /// <summary>The program's tool windows (each has its ToolView* caption in Strings).</summary>
    public enum ToolViewType
    {
        TabularExplorer,
        PropertyGrid,
        QuickEditor,
        Messages,
        BestPracticeAnalyzer,
        VertiPaqAnalyzer,
        DaxDependencies,
        DaxOptimizer,
        FindReplace,
        GitChanges,
        ManageMacros,
        ModelProcessing,
        PerspectiveEditor,
        MetadataTranslationEditor,
        WhatsNew,
        DebugLocals,
        DebugWatch,
        DebugCallStack,
        DebugCallTree,
        DaxPackageManager,
    }

    /// <summary>Where a floating toolbar stands, as saved with the bar layout.</summary>
    public record SerializableFloatPosition(int X, int Y)
    {
        public Point Location => new(X, Y);
    }
}
