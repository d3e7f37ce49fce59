using System;
using WelriTia.Contracts;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Views;

namespace WelriTia
{
    public partial class Main
    {
        private DaxQueryView CurrentQuery => viewService.CurrentDocument as DaxQueryView;
        /// <summary>
        /// The current tool view comes before the current document, so an editor in a focused tool
        /// window gets these commands.
        /// </summary>
        private ICodeEditorView CurrentCodeEditor => viewService.CurrentView as ICodeEditorView ?? viewService.CurrentDocument as ICodeEditorView;
        private IDaxEditorView CurrentDaxEditor => viewService.CurrentView as IDaxEditorView ?? viewService.CurrentDocument as IDaxEditorView;

        /// <summary>
        /// The DAX query commands: a new query document on the open model, running it (all, the selection,
        /// the full text), cancelling, applying its measure definitions, exporting its results; the code
        /// editor commands of the current DAX or code editor (format, comment, code assist); and the
        /// debugger's step commands, with its tool windows (the call tree) shown while a session runs.
        /// </summary>
        private void LinkDaxQueryCommands()
        {
            UILinker.Link(FileNewDaxQuery, () => viewService.New<DaxQueryView>(Strings.DaxQueryCaption), viewService.CanCreateDaxQuery);
            // Each availability check compares with true, so when no query document is current the
            // command is unavailable.
            UILinker.Link(DaxQueryExecute, () => CurrentQuery.Execute(), () => CurrentQuery?.CanExecute() == true);
            UILinker.Link(DaxQueryExecuteFull, () => CurrentQuery.ExecuteFullQuery(), () => CurrentQuery?.CanExecuteFullQuery() == true);
            UILinker.Link(DaxQueryExecuteSelection, () => CurrentQuery.ExecuteQueryFromSelection(), () => CurrentQuery?.CanExecuteQueryFromSelection() == true);
            UILinker.Link(DaxQueryCancelQuery, () => CurrentQuery.CancelQuery(), () => CurrentQuery?.CanCancelQuery() == true);
            UILinker.Link(DaxQueryApply, () => CurrentQuery.Apply(), () => CurrentQuery?.CanApply() == true);
            // Applying with sync uses the same availability check as a plain apply.
            UILinker.Link(DaxQueryApplyAndSync, () => CurrentQuery.ApplyAndSync(), () => CurrentQuery?.CanApply() == true);
            UILinker.Link(DaxQueryApplySelection, () => CurrentQuery.ApplySelection(), () => CurrentQuery?.CanApplySelection() == true);
            UILinker.Link(DaxQueryApplySelectionAndSync, () => CurrentQuery.ApplySelectionAndSync(), () => CurrentQuery?.CanApplySelection() == true);
            UILinker.Link(DaxQueryExportData, () => CurrentQuery.Export(), () => CurrentQuery?.CanExport() == true);
            UILinker.Link(DaxQueryExportDataAllResults, () => CurrentQuery.ExportAllResults(), () => CurrentQuery?.CanExportAllResults() == true);
            // The toggle writes only to the current query document.
            DaxQueryAutoExecute.CheckedChanged += (_, _) => { if (CurrentQuery is { } query) query.AutoRefresh = DaxQueryAutoExecute.Checked; };
            viewService.CurrentDocumentChanged += (_, _) =>
            {
                // Each document keeps its own auto refresh setting, and the toggle is set to match
                // it when the document changes.
                if (CurrentQuery is { } query) DaxQueryAutoExecute.Checked = query.AutoRefresh;
                // A different document changes which commands are available, so their availability
                // is checked again.
                UILinker.Invalidate();
            };

            // Formatting: the preferred length, long, short, or with the commas first (for debugging).
            UILinker.Link(daxFormat, () => FormatDax(UiPreferences.Current.DaxscillaPreferences.DaxFormatterDefault == DaxFormattingType.Short ? 1012 : 1011), () => CanFormatDax(1011));
            UILinker.Link(daxFormatLong, () => FormatDax(1011), () => CanFormatDax(1011));
            UILinker.Link(daxFormatShort, () => FormatDax(1012), () => CanFormatDax(1012));
            UILinker.Link(daxFormatDebug, () => FormatDax(1013), () => CanFormatDax(1013));
            UILinker.Link(DaxInlineMeasure, () => FormatDax(1005), () => CanFormatDax(1005));
            UILinker.Link(DaxDefineMeasure, () => FormatDax(1006), () => CanFormatDax(1006));
            UILinker.Link(ShowCodeActions, () => CurrentDaxEditor.ShowCodeActions(), () => CurrentDaxEditor?.CanShowCodeActions() == true);
            UILinker.Link(DaxExpandSelection, () => CurrentDaxEditor.ExpandSelection(), () => CurrentDaxEditor?.CanExpandSelection() == true);

            UILinker.Link(EditCommentCode, () => CurrentCodeEditor.Editor.Comment(), () => CurrentCodeEditor?.Editor.CanComment == true, edit: true);
            UILinker.Link(EditUncommentCode, () => CurrentCodeEditor.Editor.Uncomment(), () => CurrentCodeEditor?.Editor.CanUncomment == true, edit: true);
            UILinker.Link(EditToggleComment, () => CurrentCodeEditor.Editor.ToggleComment(), () => CurrentCodeEditor?.Editor.CanToggleComment == true, edit: true);
            UILinker.Link(EditShowAutoComplete, () => CurrentCodeEditor.Editor.ShowAutoComplete(), () => CurrentCodeEditor?.Editor.CanShowAutoComplete == true, edit: true);
            UILinker.Link(EditShowCalltip, () => CurrentCodeEditor.Editor.ShowCalltip(), () => CurrentCodeEditor?.Editor.CanShowCalltip == true, edit: true);
            UILinker.Link(EditRefactor, () => CurrentCodeEditor.Editor.RenameSelection(), () => CurrentCodeEditor?.Editor.CanRenameSelection == true, edit: true);
            UILinker.Link(EditMoveLinesUp, () => CurrentCodeEditor.Editor.MoveLinesUp(), () => CurrentCodeEditor?.Editor.CanMoveLinesUp == true, edit: true);
            UILinker.Link(EditMoveLinesDown, () => CurrentCodeEditor.Editor.MoveLinesDown(), () => CurrentCodeEditor?.Editor.CanMoveLinesDown == true, edit: true);

            // The step commands are bound to this stepper instance, so a stepper replaced later
            // would not receive them.
            var stepper = debugService.Stepper;
            UILinker.Link(DebugStepOver, stepper.StepOver, stepper.CanStepOver);
            UILinker.Link(DebugStepIn, stepper.StepIn, stepper.CanStepIn);
            UILinker.Link(DebugStepOut, stepper.StepOut, stepper.CanStepOut);
            UILinker.Link(DebugStepBack, stepper.StepBack, stepper.CanStepBack);
            UILinker.Link(DebugNextRow, stepper.StepNextRow, stepper.CanStepNextRow);
            UILinker.Link(DebugPreviousRow, stepper.StepPreviousRow, stepper.CanStepPreviousRow);
            UILinker.Link(DebugStop, debugService.Stop, () => debugService.Active);
            UILinker.Link(DebugStepHere, () => CurrentQuery.StepIntoSelection(), () => CurrentQuery?.CanStepIntoSelection() == true);
            debugService.DebugActiveChanged += (_, _) =>
            {
                if (debugService.Active)
                {
                    // The call tree view is fetched through the tool view manager before the debug
                    // tool windows are shown.
                    toolViewManager.Get<DebugCallTreeView>(viewService);
                    debugToolWindows.Show();
                }
                else debugToolWindows.Hide();
                UILinker.Invalidate();
            };
            // The debug context decides which step commands are available, so their availability
            // is checked again whenever it changes.
            debugService.DebugContextChanged += (_, _) => UILinker.Invalidate();
        }

        private UI.Controls.DaxEditor CurrentDaxEditorControl => CurrentDaxEditor?.DaxEditor;

        /// <summary>
        /// Formatting is unavailable without a DAX editor or when the editor is read-only.
        /// </summary>
        private bool CanFormatDax(int command) => CurrentDaxEditorControl is { } editor && !editor.ReadOnly && editor.daxscilla.Commands[command].CanExecute;

        private void FormatDax(int command) => CurrentDaxEditorControl.daxscilla.ExecuteCommand(command);
    }
}
