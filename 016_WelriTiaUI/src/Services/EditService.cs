/*
 * Routes the editing commands (cut, copy, paste, delete, undo, redo and select all) either to the
 * focused text editor control or to the tabular model. Most commands come as a Can... query paired
 * with an action, and both test the active control against TextEdit, TextBoxBase and the Scintilla
 * types in a fixed order, turning to the model only when none matches. Model copy and cut
 * serialize the explorer selection to Unicode text on the clipboard using the copy preferences.
 * Paste reads that text back through GetClipboardValues and inserts it at the first directly
 * selected object. Model undo and redo go through the model handler's undo manager.
 */
using WelriTia.Shared.Interaction;
using SydeLor;
using DevExpress.XtraEditors;
using Microsoft.Extensions.DependencyInjection;
using ScintillaNET;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Serialization;
using WelriTia.UI.Extensions;
using WelriTia.UI.Resources;
using WelriTia.UI.Services.Actions;
using IModelHandlerProvider = WelriTia.Shared.Services.IModelHandlerProvider;
using IActionManager = WelriTia.Shared.Services.IActionManager;
using Selection = WelriTia.Shared.Interaction.Selection;
using WelriTia.UI.Views;
using WelriTia.UI.Utils;
using WelriTia.UI.ViewModels;

namespace WelriTia.UI.Services
{
    // *******************************************
    // * THIS SERVICE SHOULD BE UI-INDEPENDENT
    // * BUT CURRENTLY IS STILL HIGHLY WINFORMS-BASED
    internal class EditService(
        IUiApp app,
        IActionManager actionManager,
        ITabularExplorerViewModel tabularExplorer,
        IViewService viewService,
        IMessageDialogService messageDialogs,
        WelriTia.Shared.Services.ITelemetry telemetry,
        IModelHandlerProvider modelHandlerProvider,
        INavigationService navigationService,
        IUILinker uiLinker
    ) : IEditService
    {
        /// <summary>
        /// Read afresh from the explorer view model on every access, so each command sees the
        /// selection as it is at the moment it runs.
        /// </summary>
        private Selection Selection => tabularExplorer.Selection;

        /// <summary>
        /// Determines if the focus is currrently in the model. If it isn't, focus is probablyin some textbox,
        /// meanning that we should deal with the cut-copy-paste-delete actions in a different way.
        /// </summary>
        public bool ModelEdit
        {
            get
            {
                // A null active control matches none of the type tests below, so with nothing
                // focused this reports a model edit.
                var control = uiLinker.GlobalActiveControl;
                return !(control is TextEdit || control is TextBoxBase || control is Scintilla);
            }
        }

        #region Cut/Copy/Paste/Delete/Undo/Redo

        /// <summary>
        /// Enables copy for a text control only when some text is selected; otherwise only in the
        /// explorer view with a non-empty direct selection whose objects are all IClonableObject,
        /// since only those can be serialized and pasted back.
        /// </summary>
        public bool CanCopy()
        {
            var te = uiLinker.GlobalActiveControl as TextEdit;
            if (te != null)
            {
                return te.SelectionLength > 0;
            }
            else
            {
                var box = uiLinker.GlobalActiveControl as TextBoxBase;
                if (box != null)
                {
                    return box.SelectionLength > 0;
                }
                else
                {
                    var scint = uiLinker.GlobalActiveControl as Scintilla;
                    if (scint != null)
                    {
                        return scint.SelectedText.Length > 0;
                    }
                    else
                    {
                        // Special logic that depends on the active tab:
                        if (Selection.DirectCount > 0 && viewService.CurrentView is TabularExplorerView)
                        {
                            // One object that isn't IClonableObject disables copy for the whole
                            // selection.
                            return Selection.All(obj => obj is IClonableObject);
                        }
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors CanCopy's dispatch but reads the active control through
        /// UILinker.FindGlobalActiveControl, and tests SydeLor.ScintillaBase before the plain
        /// Scintilla editor.
        /// </summary>
        public void Copy()
        {
            var active = UILinker.FindGlobalActiveControl();
            var te = active as TextEdit;
            if (te != null)
            {
                te.Copy();
            }
            else
            {

                var box = active as TextBoxBase;
                if (box != null)
                {
                    box.Copy();
                }
                else
                {
                    var sciBase = active as SydeLor.ScintillaBase;
                    if (sciBase != null)
                    {
                        sciBase.Copy();
                    }
                    else
                    {
                        var scint = active as Scintilla;
                        if (scint != null)
                        {
                            scint.Copy();
                        }
                        else
                        {
                            if (viewService.CurrentView is TabularExplorerView)
                            {
                                // The four preference flags decide whether translations,
                                // perspective membership, row-level and object-level security
                                // travel with the copied objects.
                                var serialized = Selection.OfType<TabularNamedObject>().SerializeObjects(
                                     
                                    PreferencesHelper.Current.Copy_IncludeTranslations, 
                                    PreferencesHelper.Current.Copy_IncludePerspectives, 
                                    PreferencesHelper.Current.Copy_IncludeRLS, 
                                    PreferencesHelper.Current.Copy_IncludeOLS,
                                    true
                                );


                                // The clipboard can be held open by another process; the first
                                // failure is swallowed and a second attempt is made below.
                                try
                                {
                                    Clipboard.SetText(serialized, TextDataFormat.UnicodeText);
                                }
                                catch
                                {
                                    try
                                    {
                                        // copy=true keeps the text on the clipboard after the
                                        // application exits, and the call retries twice with 50 ms
                                        // between attempts.
                                        Clipboard.SetDataObject(serialized, true, 2, 50);
                                    }
                                    catch (Exception ex)
                                    {
                                       
                                        // If the retry also fails, the error goes only to
                                        // telemetry and the user gets no message.
                                        telemetry.TrackException(ex, "Clipboard:Copy");
                                        return;
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like CanCopy, but text controls must also be writable and every explorer object must
        /// additionally pass CanDelete, because a cut removes what it copies.
        /// </summary>
        public bool CanCut()
        {
            var te = uiLinker.GlobalActiveControl as TextEdit;
            if (te != null)
            {
                return te.SelectionLength > 0 && !te.ReadOnly;
            }
            else
            {
                var box = uiLinker.GlobalActiveControl as TextBoxBase;
                if (box != null)
                {
                    return box.SelectionLength > 0 && !box.ReadOnly;
                }
                else
                {
                    var scint = uiLinker.GlobalActiveControl as Scintilla;
                    if (scint != null)
                    {
                        return scint.SelectedText.Length > 0 && !scint.ReadOnly;
                    }
                    else
                    {
                        // Special logic that depends on the active tab:
                        if (Selection.DirectCount > 0 && viewService.CurrentView is TabularExplorerView)
                        {
                            return Selection.All(obj => obj is IClonableObject && obj.CanDelete());
                        }
                        return false;
                    }
                }

            }
        }
        /// <summary>
        /// Unlike Copy and Paste, there is no SydeLor.ScintillaBase branch here; only the plain
        /// Scintilla editor is handled before falling back to the explorer.
        /// </summary>
        public void Cut()
        {
            var active = UILinker.FindGlobalActiveControl();
            var te = active as TextEdit;
            if (te != null)
            {
                te.Cut();
                return;
            }
            else
            {
                var box = active as TextBoxBase;
                if (box != null)
                {
                    box.Cut();
                    return;
                }
                else
                {
                    var scint = active as Scintilla;
                    if (scint != null)
                    {
                        scint.Cut();
                        return;
                    }
                    else
                    {
                        if (viewService.CurrentView is TabularExplorerView)
                        {
                            var serialized = Selection.OfType<TabularNamedObject>().SerializeObjects(
                               
                                PreferencesHelper.Current.Copy_IncludeTranslations,
                                PreferencesHelper.Current.Copy_IncludePerspectives,
                                PreferencesHelper.Current.Copy_IncludeRLS,
                                PreferencesHelper.Current.Copy_IncludeOLS,
                                true
                            );
                            // This call is not wrapped in a try, so if writing the clipboard
                            // throws, the exception leaves the method before Selection.Delete and
                            // the objects are kept.
                            Clipboard.SetText(serialized, TextDataFormat.UnicodeText);
                            Selection.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For text controls only writability is checked, not what the clipboard holds;
        /// CanPasteObjects adds the content check for model objects.
        /// </summary>
        public bool CanPaste()
        {
            // First check if we're in a textbox:
            var te = uiLinker.GlobalActiveControl as TextEdit;
            if (te != null)
            {
                return !te.ReadOnly;
            }
            else
            {
                var box = uiLinker.GlobalActiveControl as TextBoxBase;
                if (box != null)
                {
                    return !box.ReadOnly;
                }
                else
                {
                    var scint = uiLinker.GlobalActiveControl as Scintilla;
                    if (scint != null)
                    {
                        return !scint.ReadOnly;
                    }
                    else
                    {
                        // Special logic that depends on the active tab:
                        if (viewService.CurrentView is TabularExplorerView && app.ModelHandler != null && Selection.Direct.Count > 0)
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// In some cases, an object may appear to be on the clipboard, although we are inside a textbox. Check if
        /// we are dealing with an object:
        /// </summary>
        /// <returns>True if an object is on the clipboard.</returns>
        public bool CanPasteObjects()
        {
            // Under the same conditions CanPaste uses for the explorer, this also parses the
            // clipboard, so plain text that isn't object JSON disables pasting objects; outside
            // those conditions it defers to CanPaste.
            if (viewService.CurrentView is TabularExplorerView && app.ModelHandler != null && Selection.Direct.Count > 0)
            {
                return GetClipboardValues() != null;
            }
            return CanPaste();
        }

        /// <summary>
        /// Text controls use their native paste; in the explorer the clipboard JSON is inserted
        /// into the model and the new objects are revealed and navigated to.
        /// </summary>
        public void Paste()
        {
            var active = UILinker.FindGlobalActiveControl();
            var te = active as TextEdit;
            if (te != null)
            {
                te.Paste();
            }
            else
            {
                var box = active as TextBoxBase;
                if (box != null)
                {
                    box.Paste();
                }
                else
                {
                    var sciBase = active as SydeLor.ScintillaBase;
                    if (sciBase != null)
                    {
                        sciBase.Paste();
                    }
                    else
                    {
                        var scint = active as Scintilla;
                        if (scint != null)
                        {
                            scint.Paste();
                        }
                        else
                        {
                            if (viewService.CurrentView is TabularExplorerView && app.ModelHandler != null)
                            {
                                // Insertion is anchored at the first directly selected object, so
                                // an empty direct selection leaves nothing to paste into.
                                if (Selection.Direct.Count == 0) return;

                                ObjectJsonContainer json = GetClipboardValues();
                                if (json == null) return;

                                // QuestionCallback lets the insert ask the user questions through
                                // the message dialog service, and the move-object preference is
                                // passed as the insert option.
                                var pasted = app.ModelHandler.Actions.InsertObjects(json, QuestionCallback, Selection.Direct.First(), PreferencesHelper.Current.InsertOptionsMoveObject);
                                // Pasted perspective objects are passed to
                                // TabularObjectTreeHelper.Vis before navigation.
                                foreach (var obj in pasted.OfType<ITabularPerspectiveObject>()) TabularObjectTreeHelper.Vis(obj);
                                // One pasted object navigates to a single-element array; several
                                // navigate to the whole list; zero pasted objects leave the view
                                // where it was.
                                if (pasted.Count == 1) navigationService.TabularExplorerView.GoTo(new[] { (ITabularObject)pasted[0] });
                                else if (pasted.Count > 1) navigationService.TabularExplorerView.GoTo(pasted.Cast<ITabularObject>());

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adapts the text-first argument order of the insert callback to ShowPrompt, which takes
        /// the title first.
        /// </summary>
        private DialogResult QuestionCallback(string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return messageDialogs.ShowPrompt(title, text, buttons, icon);
        }

        /// <summary>
        /// TextEdit and TextBoxBase only need to be writable, while SydeLor.ScintillaBase also
        /// needs a non-empty selection; in the explorer, every selected object must report
        /// CanDelete.
        /// </summary>
        public bool CanDelete()
        {
            var te = uiLinker.GlobalActiveControl as TextEdit;
            if (te != null)
            {
                return !te.ReadOnly;
            }
            else
            {
                var box = uiLinker.GlobalActiveControl as TextBoxBase;
                if (box != null)
                {
                    return !box.ReadOnly;
                }
                else
                {
                    var sciBase = uiLinker.GlobalActiveControl as SydeLor.ScintillaBase;
                    if (sciBase != null)
                    {
                        return !sciBase.ReadOnly && sciBase.SelectedText != "";
                    }
                    else
                    {
                        // Special logic that depends on the active tab:
                        if (Selection.DirectCount > 0 && viewService.CurrentView is TabularExplorerView)
                        {
                            return Selection.All(obj => obj.CanDelete());
                        }
                        return false;
                    }
                }

            }
        }

        /// <summary>
        /// Text controls delete by replacing the selection with an empty string; the explorer goes
        /// through the action manager's "Delete" action, and a diagram view removes its own
        /// selection.
        /// </summary>
        public void Delete()
        {
            var active = UILinker.FindGlobalActiveControl();
            var te = active as TextEdit;
            if (te != null)
            {
                te.SelectedText = "";
            }
            else
            {
                var box = active as TextBoxBase;
                if (box != null)
                {
                    box.SelectedText = "";
                }
                else
                {
                    var sciBase = active as SydeLor.ScintillaBase;
                    if (sciBase != null)
                    {
                        sciBase.ReplaceSelection("");
                    }
                    else
                    {
                        // Special logic that depends on the active tab:
                        if (viewService.CurrentView is TabularExplorerView)
                        {
                            // Deleting through the named action rather than Selection.Delete, as
                            // Cut does, keeps explorer deletes on the same path as the action
                            // manager's "Delete" command.
                            actionManager.Execute("Delete");
                        }
                        else if (viewService.CurrentView is DiagramView diagram)
                        {
                            diagram.Remove();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static, so it can be called without a service instance; it returns null for anything
        /// that isn't parseable object JSON.
        /// </summary>
        [Localizable(false)]
        public static ObjectJsonContainer GetClipboardValues()
        {
            try
            {

                // Only Unicode text is considered; an empty or non-text clipboard yields null.
                if (Clipboard.ContainsText(TextDataFormat.UnicodeText))
                {
                    // Cheap pre-check: text such as "Sales" is rejected without parsing, while
                    // "{...}" goes on to the parser.
                    if (Clipboard.GetText(TextDataFormat.UnicodeText).StartsWith("{"))
                    {
                        // The clipboard text is read a second time here; any exception from
                        // clipboard access or parsing is turned into null by the catch below.
                        return Serializer.ParseObjectJsonContainer(Clipboard.GetText(TextDataFormat.UnicodeText));
                    }
                    return null;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                // Even if it starts with { it may not be valid JSON..
                return null;
            }
        }

        /// <summary>
        /// A missing model handler or undo manager counts as nothing to undo.
        /// </summary>
        public bool CanModelUndo() => app.ModelHandler?.UndoManager?.CanUndo ?? false;
        /// <summary>
        /// When the undo manager names the pending action, that name is formatted into
        /// Strings.UndoWithText; otherwise the generic undo label is used.
        /// </summary>
        public string GetModelUndoText() => app.ModelHandler?.UndoManager?.UndoText is { } text
            ? string.Format(Strings.UndoWithText, text)
            : Strings.UndoText;

        /// <summary>
        /// Only controls that pass IsTextbox and are one of the three editor types use their own
        /// undo state; any other control, including a textbox-like one of another type, falls
        /// through to the model's undo.
        /// </summary>
        public bool CanUndo()
        {
            var control = uiLinker.GlobalActiveControl;
            if (control.IsTextbox())
            {
                if (control is TextEdit te) return te.CanUndo;
                if (control is Scintilla sci) return sci.CanUndo;
                if (control is TextBoxBase tb) return tb.CanUndo;
            }
            return CanModelUndo();
        }

        /// <summary>
        /// Text editors show the generic typing label because their undo history carries no action
        /// names.
        /// </summary>
        public string GetUndoText()
        {
            var control = uiLinker.GlobalActiveControl;
            if (control.IsTextbox() && (control is TextEdit || control is TextBoxBase || control is Scintilla)) return Strings.UndoTypingText;
            return GetModelUndoText();
        }

        /// <summary>
        /// Same pattern as GetModelUndoText: a named redo action is formatted into
        /// Strings.RedoWithText, or the generic redo label is used.
        /// </summary>
        public string GetModelRedoText() => app.ModelHandler?.UndoManager?.RedoText is { } text
            ? string.Format(Strings.RedoWithText, text)
            : Strings.RedoText;

        public string GetRedoText()
        {
            var control = uiLinker.GlobalActiveControl;
            if (control.IsTextbox() && (control is TextEdit || control is TextBoxBase || control is Scintilla)) return Strings.RedoTypingText;
            return GetModelRedoText();
        }

        /// <summary>
        /// Takes the active control from UILinker.FindGlobalActiveControl; the internal overload
        /// takes any control.
        /// </summary>
        public void Undo() => Undo(UILinker.FindGlobalActiveControl());

        /// <summary>
        /// Type tests run TextEdit, Scintilla, then TextBoxBase; the first match undoes and
        /// returns, so the model is only undone when no text control handles it.
        /// </summary>
        internal void Undo(Control active)
        {
            if (active.IsTextbox())
            {
                if (active is TextEdit te)
                {
                    te.Undo();
                    return;
                }

                if (active is Scintilla sci)
                {
                    sci.Undo();
                    return;
                }

                if (active is TextBoxBase tb)
                {
                    tb.Undo();
                    return;
                }
            }
            ModelUndo();
        }

        public bool CanModelRedo() => app.ModelHandler?.UndoManager?.CanRedo ?? false;

        /// <summary>
        /// Only Scintilla has its own redo; TextEdit and TextBoxBase report false here instead of
        /// falling back to the model, so redo stays disabled while typing in them.
        /// </summary>
        public bool CanRedo()
        {
            var control = uiLinker.GlobalActiveControl;
            if (control.IsTextbox())
            {
                if (control is Scintilla sci) return sci.CanRedo;
                if (control is TextEdit || control is TextBoxBase) return false;
            }
            return CanModelRedo();
        }

        public void Redo() => Redo(UILinker.FindGlobalActiveControl());

        /// <summary>
        /// Matches CanRedo: Scintilla redoes itself, TextEdit and TextBoxBase return without
        /// action, and only other controls reach the model's redo.
        /// </summary>
        internal void Redo(Control active)
        {
           if (active.IsTextbox())
            {
                if (active is Scintilla sci)
                {
                    sci.Redo();
                    return;
                }
                if (active is TextEdit || active is TextBoxBase) return;
            }
            ModelRedo();
        }

        /// <summary>
        /// Select all applies only to text controls with some text; there is no model fallback, so
        /// it is disabled everywhere else.
        /// </summary>
        public bool CanSelectAll()
        {
            var te = uiLinker.GlobalActiveControl as TextEdit;
            if (te != null)
            {
                return te.Text != null && te.Text.Length > 0;
            }
            else
            {
                var box = uiLinker.GlobalActiveControl as TextBoxBase;
                if (box != null)
                {
                    return box.Text != null && box.Text.Length > 0;
                }
                else
                {
                    // Tests SydeLor.ScintillaBase, not the plain Scintilla type the other commands
                    // use, and counts characters through TextLength.
                    var sci = uiLinker.GlobalActiveControl as SydeLor.ScintillaBase;
                    if (sci != null)
                    {
                        return sci.TextLength > 0;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same control order as CanSelectAll; if no text control is active, nothing
        /// happens.
        /// </summary>
        public void SelectAll()
        {
            var te = uiLinker.GlobalActiveControl as TextEdit;
            if (te != null)
            {
                te.SelectAll();
            }
            else
            {

                var box = uiLinker.GlobalActiveControl as TextBoxBase;
                if (box != null)
                {
                    box.SelectAll();
                }
                else
                {

                    var sci = uiLinker.GlobalActiveControl as SydeLor.ScintillaBase;
                    if (sci != null)
                    {
                        sci.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the handler from modelHandlerProvider rather than app.ModelHandler; either null in
        /// the chain makes this a no-op, and ModelRedo follows the same rule.
        /// </summary>
        public void ModelUndo() => modelHandlerProvider.ModelHandler?.UndoManager?.Undo();
        public void ModelRedo() => modelHandlerProvider.ModelHandler?.UndoManager?.Redo();
        #endregion
    }
}
