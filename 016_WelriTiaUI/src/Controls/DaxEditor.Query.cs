using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dax.Analyzer.Ast;
using WelriTia.UI.CodeActions;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// The DAX query document's use of the editor: applying the query's measure definitions to the
    /// model, the code actions at the caret, and widening the selection to the enclosing expression.
    /// </summary>
    internal partial class DaxEditor
    {
        private DaxApplier daxApplier;
        private CodeActionsController codeActions;

        public DaxApplier DaxApplier => daxApplier ??= new DaxApplier(scintilla);

        /// <summary>Takes the user's DAX editor preferences: code assist settings and the DAX locale.</summary>
        public void PreferencesChanged()
        {
            var preferences = WelriTia.UI.Services.UiPreferences.Current.DaxscillaPreferences;
            ((SydeLor.Configuration.DaxCodeAssistSettings)scintilla.CodeAssistSettings).Apply(preferences.CodeAssistPreferences);
            scintilla.DaxSettings.Locale = preferences.DaxLocale;
        }

        private DaxBaseNode SemanticTree => scintilla.Model == null ? null : scintilla.GetSemanticAnalysis(scintilla.Dax)?.SemanticTree;

        private IReadOnlyList<CodeAction> CodeActionsAtCaret()
            => SemanticTree is { } root ? (codeActions ??= new CodeActionsController()).GetCodeActions(root, scintilla.CurrentPosition) : [];

        public bool CanShowCodeActions() => CodeActionsEnabled && !ReadOnly && CodeActionsAtCaret().Count > 0;

        /// <summary>Lists the code actions at the caret; the chosen one rewrites the text as one undo step.</summary>
        public void ShowCodeActions()
        {
            var menu = new ContextMenuStrip();
            foreach (var action in CodeActionsAtCaret())
            {
                var name = WelriTia.UI.Resources.Strings.ResourceManager.GetString(action.Name) ?? action.Name;
                menu.Items.Add(name, null, (_, _) =>
                {
                    scintilla.BeginUndoAction();
                    scintilla.Text = action.Apply(scintilla.Text);
                    scintilla.EndUndoAction();
                });
            }
            menu.Show(scintilla, new System.Drawing.Point(scintilla.PointXFromPosition(scintilla.CurrentPosition), scintilla.PointYFromPosition(scintilla.CurrentPosition) + scintilla.FontHeight));
        }

        /// <summary>The smallest expression that holds more than the selection, if any.</summary>
        private DaxBaseNode EnclosingNode()
        {
            var (from, to) = (scintilla.SelectionStart, scintilla.SelectionEnd);
            return SemanticTree is { } root
                ? Descendants(root).Where(n => n.FromChar >= 0 && n.FromChar <= from && n.ToChar + 1 >= to && n.ToChar + 1 - n.FromChar > to - from)
                    .OrderBy(n => n.Length).FirstOrDefault()
                : null;
        }

        private static IEnumerable<DaxBaseNode> Descendants(DaxBaseNode node) => node.Children.SelectMany(Descendants).Prepend(node);

        public bool CanExpandSelection() => EnclosingNode() != null;

        public void ExpandSelection()
        {
            if (EnclosingNode() is { } node) scintilla.SetSelection(node.ToChar + 1, node.FromChar);
        }
    }
}
