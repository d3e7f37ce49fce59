/*
 * Builds the command objects that menus and shortcuts act on; each command has a name, an enabled
 * test, a visibility flag and an action. BaseCommand wraps two delegates for the standard undo,
 * clipboard and selection operations that GetBaseCommands creates for any Scintilla editor. The
 * DAX-specific commands subclass DaxscillaCommandBase and forward to the editor's refactor,
 * format, autocomplete, calltip and folding features, and AddDaxscillaCommands stores them under
 * numeric IDs. Names and CanExecute are computed again on every read, so captions and enabled
 * states follow the editor's current selection and content. The fold commands share static helpers
 * that call ToggleFoldShowText with an ellipsis before folding.
 */
using SydeLor.Features.Refactoring;
using SydeLor.Localization;
using ScintillaNET;

namespace SydeLor.Commands;

/// <summary>
/// Wraps two delegates bound to one editor, so a single class covers every standard command without
/// a subclass per operation.
/// </summary>
public class BaseCommand : ICommand
{
    /// <summary>
    /// The setter is private and only the constructor assigns it, so the ID is fixed for the life
    /// of the command.
    /// </summary>
    public int Command { get; private set; }
    public string Name { get; }

    private readonly ScintillaBase editor;
    private readonly Action<ScintillaBase> execute;
    private readonly Func<ScintillaBase, bool> canExecute;

    /// <summary>
    /// The test runs each time the property is read, against the editor captured at construction,
    /// so the result reflects the editor's current undo stack, selection or clipboard.
    /// </summary>
    public bool CanExecute => canExecute(editor);

    public bool Visible { get; }

    public void Execute()
    {
        execute(editor);
    }

    /// <summary>
    /// This overload passes visible as true.
    /// </summary>
    public BaseCommand(ScintillaBase editor, int command, string name, Action<ScintillaBase> execute, Func<ScintillaBase, bool> canExecute) : this(editor, command, name, true, execute, canExecute) { }
    public BaseCommand(ScintillaBase editor, int command, string name, bool visible, Action<ScintillaBase> execute, Func<ScintillaBase, bool> canExecute)
    {
        this.editor = editor;
        Name = name;
        this.execute = execute;
        this.canExecute = canExecute;
        Visible = visible;
        Command = command;
    }
}

public static class BaseCommands
{
    public const int Undo = 1;
    public const int Redo = 2;
    public const int Cut = 3;
    public const int Copy = 4;
    public const int Paste = 5;
    public const int Delete = 6;
    public const int SelectAll = 7;

    /// <summary>
    /// Being an iterator, this creates nothing until it is enumerated, and every enumeration builds
    /// seven new BaseCommand instances bound to the given editor.
    /// </summary>
    internal static IEnumerable<BaseCommand> GetBaseCommands(ScintillaBase editor)
    {
        yield return new BaseCommand(editor, Undo,
            Strings.CommandUndo, e => e.Undo(), e => e.CanUndo);
        yield return new BaseCommand(editor, Redo,
            Strings.CommandRedo, e => e.Redo(), e => e.CanRedo);
        // Cut, Copy and Delete share one test and are enabled only while the selection is not
        // empty.
        yield return new BaseCommand(editor, Cut,
            Strings.CommandCut, e => e.Cut(), e => !e.Selections.IsEmpty);
        yield return new BaseCommand(editor, Copy,
            Strings.CommandCopy, e => e.Copy(), e => !e.Selections.IsEmpty);
        yield return new BaseCommand(editor, Paste,
            Strings.CommandPaste, e => e.Paste(), e => e.CanPaste);
        // Delete is done by replacing the selection with an empty string.
        yield return new BaseCommand(editor, Delete,
            Strings.CommandDelete, e => e.ReplaceSelection(""), e => !e.Selections.IsEmpty);
        // SelectAll is disabled on an empty document, where TextLength is 0.
        yield return new BaseCommand(editor, SelectAll,
            Strings.CommandSelectAll, e => e.SelectAll(), e => e.TextLength > 0);
    }
}

/// <summary>
/// Base for the DAX-editor commands: each subclass reads and acts on the Editor set here, and
/// supplies its own Name, CanExecute and Execute.
/// </summary>
public abstract class DaxscillaCommandBase : ICommand
{
    protected Daxscilla Editor;

    public DaxscillaCommandBase(Daxscilla editor)
    {
        Editor = editor;
    }

    public abstract string Name { get; }

    public abstract bool CanExecute { get; }

    /// <summary>
    /// Subclasses stay visible unless they override this.
    /// </summary>
    public virtual bool Visible => true;

    public abstract void Execute();
}

public static class DaxscillaCommands
{
    /// <summary>
    /// Fold display text passed to ToggleFoldShowText by the folding helpers below.
    /// </summary>
    internal const string Ellipsis = "...";
    /// <summary>
    /// Registers one instance of each DAX command in the editor's command collection, keyed by its
    /// numeric ID; the keys are not added in ascending order.
    /// </summary>
    public static void AddDaxscillaCommands(Daxscilla daxscilla)
    {
        daxscilla.commands.Add(1001, new ShowAutoCompleteCommand(daxscilla));
        daxscilla.commands.Add(1004, new ShowCalltipCommand(daxscilla));
        daxscilla.commands.Add(1002, new RefactorRenameCommand(daxscilla));
        daxscilla.commands.Add(1010, new FormatLineCommand(daxscilla));
        daxscilla.commands.Add(1011, new FormatDocumentCommand(daxscilla));
        daxscilla.commands.Add(1012, new FormatDocumentShortCommand(daxscilla));
        daxscilla.commands.Add(1013, new FormatDocumentDebugCommasCommand(daxscilla));
        daxscilla.commands.Add(1005, new InlineSelectionCommand(daxscilla));
        daxscilla.commands.Add(1006, new DefineSelectionCommand(daxscilla));
        daxscilla.commands.Add(1007, new DefineSelectionWithDependenciesCommand(daxscilla));
        daxscilla.commands.Add(1015, new ExpandAllFoldsCommand(daxscilla));
        daxscilla.commands.Add(1014, new CollapseAllFoldsCommand(daxscilla));
        daxscilla.commands.Add(1016, new ToggleAllFoldsCommand(daxscilla));
        daxscilla.commands.Add(1017, new CollapseFoldCommand(daxscilla));
        daxscilla.commands.Add(1018, new ExpandFoldCommand(daxscilla));
        daxscilla.commands.Add(1019, new ToggleFoldCommand(daxscilla));
    }

    private class InlineSelectionCommand : DaxscillaCommandBase
    {
        public InlineSelectionCommand(Daxscilla daxscilla) : base(daxscilla) { }

        /// <summary>
        /// The caption is read from the refactor manager on every access, so it changes with
        /// whatever the current selection can be inlined as.
        /// </summary>
        public override string Name => Editor.RefactorManager.InlineInfo.GetDescription();

        public override bool CanExecute => Editor.RefactorManager.CanInlineSelection;

        public override void Execute() => Editor.RefactorManager.InlineSelection();
    }

    private class DefineSelectionCommand : DaxscillaCommandBase
    {
        public DefineSelectionCommand(Daxscilla daxscilla) : base(daxscilla) { }

        /// <summary>
        /// Passes false for includeDependencies; the sibling command below passes true to
        /// DefineInfo.GetDescription and DefineSelection, and both share the CanDefineSelection
        /// test.
        /// </summary>
        public override string Name => Editor.RefactorManager.DefineInfo.GetDescription(false);

        public override bool CanExecute => Editor.RefactorManager.CanDefineSelection;

        public override void Execute() => Editor.RefactorManager.DefineSelection(false);
    }

    private class DefineSelectionWithDependenciesCommand : DaxscillaCommandBase
    {
        public DefineSelectionWithDependenciesCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Editor.RefactorManager.DefineInfo.GetDescription(true);

        public override bool CanExecute => Editor.RefactorManager.CanDefineSelection;

        public override void Execute() => Editor.RefactorManager.DefineSelection(true);
    }

    private class FormatLineCommand : DaxscillaCommandBase
    {
        public FormatLineCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Strings.CommandFormatLine;

        /// <summary>
        /// Enabled only when the caret's line has some character that is not whitespace; an empty
        /// or blank line disables it.
        /// </summary>
        public override bool CanExecute => !string.IsNullOrWhiteSpace(Editor.Lines[Editor.CurrentLine].Text);

        public override void Execute() => Editor.FormatLine(Editor.CurrentLine);
    }

    private class FormatDocumentCommand : DaxscillaCommandBase
    {
        public FormatDocumentCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Strings.CommandFormatDocument;

        /// <summary>
        /// Needs a loaded model and a non-empty document.
        /// </summary>
        public override bool CanExecute => Editor.Model is not null && Editor.TextLength > 0;

        /// <summary>
        /// The three document formatters differ only in the two flags: this passes (false, false),
        /// the short variant (true, false) and the debug-commas variant (false, true).
        /// </summary>
        public override void Execute() => Editor.FormatDocument(false, false);
    }

    private class FormatDocumentShortCommand : DaxscillaCommandBase
    {
        public FormatDocumentShortCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Strings.CommandFormatDocumentShort;

        public override bool CanExecute => Editor.Model is not null && Editor.TextLength > 0;

        public override void Execute() => Editor.FormatDocument(true, false);
    }

    private class FormatDocumentDebugCommasCommand : DaxscillaCommandBase
    {
        public FormatDocumentDebugCommasCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Strings.CommandFormatDocumentDebugCommas;

        public override bool CanExecute => Editor.Model is not null && Editor.TextLength > 0;

        public override void Execute() => Editor.FormatDocument(false, true);
    }

    private class RefactorRenameCommand : DaxscillaCommandBase
    {
        public RefactorRenameCommand(Daxscilla daxscilla) : base(daxscilla) { }

        /// <summary>
        /// RenameInfo.NA is handled here so the generic refactor caption is shown; every other
        /// value goes through GetDescription, whose own fallback is a different string.
        /// </summary>
        public override string Name => Editor.RefactorManager.RenameInfo switch
        {
            RenameInfo.NA => Strings.CommandRefactor,
            _ => Editor.RefactorManager.RenameInfo.GetDescription()
        };

        public override bool CanExecute => Editor.RefactorManager.CanRenameSelection;

        public override void Execute() => Editor.RefactorManager.RenameSelectionBegin();
    }

    private class ShowAutoCompleteCommand : DaxscillaCommandBase
    {
        public ShowAutoCompleteCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Strings.CommandListObjects;

        /// <summary>
        /// Needs a model and a writable editor.
        /// </summary>
        public override bool CanExecute => Editor.Model is not null && !Editor.ReadOnly;

        public override void Execute() => Editor.AutoCompleteManager.ShowAutoComplete();
    }

    private class ShowCalltipCommand : DaxscillaCommandBase
    {
        public ShowCalltipCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Strings.CommandParameterInfo;

        /// <summary>
        /// Enabled only while the editor holds calltip information for the current position.
        /// </summary>
        public override bool CanExecute => Editor.CalltipInfo is not null;

        public override void Execute() => Editor.CalltipManager.ShowCalltip();
    }

    /// <summary>
    /// Calls ToggleFoldShowText with the ellipsis on every line of the document, whether or not it
    /// is a fold header.
    /// </summary>
    private static void ToggleAllFoldsShowText(Daxscilla editor)
    {
        foreach (var line in editor.Lines)
        {
            line.ToggleFoldShowText(Ellipsis);
        }
    }

    /// <summary>
    /// The fold text is applied to all lines first, then FoldAll applies the action to the whole
    /// document.
    /// </summary>
    private static void FoldAll(Daxscilla editor, FoldAction action)
    {
        ToggleAllFoldsShowText(editor);
        editor.FoldAll(action);
    }

    private class CollapseAllFoldsCommand : DaxscillaCommandBase
    {
        public CollapseAllFoldsCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Strings.CommandCollapseAllFolds;

        /// <summary>
        /// The four commands that use the folding helpers report CanExecute as always true.
        /// </summary>
        public override bool CanExecute => true;

        public override void Execute() => FoldAll(Editor, FoldAction.Contract);
    }

    private class ExpandAllFoldsCommand : DaxscillaCommandBase
    {
        public ExpandAllFoldsCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Strings.CommandExpandAllFolds;

        public override bool CanExecute => true;

        public override void Execute() => FoldAll(Editor, FoldAction.Expand);
    }

    private class ToggleAllFoldsCommand : DaxscillaCommandBase
    {
        /// <summary>
        /// Holds the action for the next Execute; it starts as the enum's default value and is kept
        /// per command instance, so folds changed by other means do not update it.
        /// </summary>
        FoldAction nextFoldAction;

        public ToggleAllFoldsCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Strings.CommandToggleAllFolds;

        public override bool CanExecute => true;

        /// <summary>
        /// Alternates the stored action: Expand becomes Contract, Contract becomes Expand, and any
        /// other value, such as Toggle, becomes Contract.
        /// </summary>
        private void SwapNextFoldAction() => nextFoldAction = nextFoldAction switch
        {
            FoldAction.Expand => FoldAction.Contract,
            FoldAction.Contract => FoldAction.Expand,
            _ => FoldAction.Contract,
        };

        public override void Execute()
        {
            // The current action is applied before swapping, so successive calls alternate between
            // the two actions.
            FoldAll(Editor, nextFoldAction);
            SwapNextFoldAction();
        }
    }

    /// <summary>
    /// Indexes Lines by the caret's line number.
    /// </summary>
    private static Line CurrentLine(Daxscilla editor) => editor.Lines[editor.CurrentLine];

    /// <summary>
    /// Acts only on the caret's line: the ellipsis text is toggled and the action applied to its
    /// children, but only when the line passes one of the two checks below.
    /// </summary>
    private static void FoldLine(Daxscilla editor, FoldAction action)
    {
        var line = CurrentLine(editor);
        // For example, a fold level of 0x401 passes this test, while exactly 0x400 does not.
        bool isFoldable = line.FoldLevel > 0x400; // FoldLevelBase
        // This is an exact comparison of the flags, not a test for the Header bit alone.
        bool isHead = line.FoldLevelFlags == FoldLevelFlags.Header; // 0x2000
        if (isFoldable || isHead)
        {
            line.ToggleFoldShowText(Ellipsis);
            line.FoldChildren(action);
        }
    }
    private class CollapseFoldCommand : DaxscillaCommandBase
    {
        public CollapseFoldCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Strings.CommandCollapseFold;

        public override bool CanExecute => true;

        public override void Execute() => FoldLine(Editor, FoldAction.Contract);
    }

    private class ExpandFoldCommand : DaxscillaCommandBase
    {
        public ExpandFoldCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Strings.CommandExpandFold;

        public override bool CanExecute => true;

        public override void Execute() => FoldLine(Editor, FoldAction.Expand);
    }

    private class ToggleFoldCommand : DaxscillaCommandBase
    {
        public ToggleFoldCommand(Daxscilla daxscilla) : base(daxscilla) { }

        public override string Name => Strings.CommandToggleFold;

        public override bool CanExecute => true;

        /// <summary>
        /// Toggles the fold display text and the fold of the current line.
        /// </summary>
        public override void Execute() => FoldLine(Editor, FoldAction.Toggle);
    }
}
