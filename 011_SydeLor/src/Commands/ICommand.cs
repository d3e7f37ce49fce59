namespace SydeLor.Commands
{
    /// <summary>
    /// Editor command ids start at 1001, leaving the ids below free for the basic editing commands
    /// bound as plain numbers.
    /// </summary>
    public enum DaxscillaCommand
    {
        ShowAutoComplete = 1001,
        RefactorRename = 1002,
        ShowCalltip = 1004,
        InlineSelection = 1005,
        DefineSelection = 1006,
        DefineSelectionWithDependencies = 1007,
        FormatLine = 1010,
        FormatDocument = 1011,
        FormatDocumentShort = 1012,
        FormatDocumentDebugCommas = 1013,
        CollapseAllFolds = 1014,
        ExpandAllFolds = 1015,
        ToggleAllFolds = 1016,
        CollapseFold = 1017,
        ExpandFold = 1018,
        ToggleFold = 1019,
    }

    /// <summary>
    /// A command the editor can run from a shortcut; DaxscillaShortcuts checks CanExecute before it
    /// calls Execute.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Name of a command
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Indicates if command can be executed
        /// </summary>
        bool CanExecute { get; }

        /// <summary>
        /// Executes a command
        /// </summary>
        void Execute();

        /// <summary>
        /// Visibility of a command
        /// </summary>
        bool Visible { get; }
    }
}
