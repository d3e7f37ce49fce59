using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dax.Analyzer.Ast;
using SydeLor;
using WelriTia.UI.CodeActions;
using WelriTia.UI.Services;

namespace WelriTia.UI.Controls
{
    internal partial class DaxEditor
    {
        private CodeActionsController codeActionsController;

        /// <summary>The code actions that apply at the caret (none unless the host enables code actions).</summary>
        private IReadOnlyList<CodeAction> CodeActionsAtCaret()
        {
            var tree = scintilla.ParseInfo.SyntaxTree;
            if (!CodeActionsEnabled || tree == null || scintilla.ReadOnly) return [];
            codeActionsController ??= new CodeActionsController();
            return codeActionsController.GetCodeActions(tree, scintilla.CurrentPosition);
        }

        public bool CanShowCodeActions() => CodeActionsAtCaret().Count > 0;

        /// <summary>Lists the code actions at the caret; picking one replaces its node's text with the rewrite.</summary>
        public void ShowCodeActions()
        {
            var menu = new ContextMenuStrip();
            foreach (var action in CodeActionsAtCaret())
            {
                var node = action.Node;
                menu.Items.Add(action.Name, null, (s, e) =>
                {
                    scintilla.SetSelection(node.ToChar + 1, node.FromChar);
                    scintilla.ReplaceSelection(action.GetReplacement());
                });
            }
            var caret = scintilla.PointToClient(Cursor.Position);
            menu.Show(scintilla, caret);
        }

        /// <summary>The selection can grow while a larger expression holds it.</summary>
        public bool CanExpandSelection() => ExpandedSelection() != null;

        /// <summary>Selects the smallest expression that holds more than the current selection.</summary>
        public void ExpandSelection()
        {
            if (ExpandedSelection() is DaxBaseNode node) scintilla.SetSelection(node.ToChar + 1, node.FromChar);
        }

        private DaxBaseNode ExpandedSelection()
        {
            var start = scintilla.SelectionStart;
            var end = scintilla.SelectionEnd;
            return scintilla.ParseInfo.GetNodeAtPos(start)?.Ancestors(true)
                .FirstOrDefault(n => n.FromChar <= start && n.ToChar + 1 >= end && (n.FromChar < start || n.ToChar + 1 > end));
        }

        /// <summary>Applies the editors' preferences and the keyboard bindings after the preferences changed.</summary>
        public void PreferencesChanged()
        {
            UiPreferences.Current.EditorPreferences.Apply(scintilla);
            Keyboard.ApplyBinding(scintilla);
        }
    }
}
