/*
 * Builds the entries of the keyboard shortcut list from three sources: Daxscilla commands,
 * text-editor command ids and ribbon or menu BarItems. For a BarItem it works out a category
 * (area), a short command name and a scope from the item's name or caption, its bar category and
 * its Tag, then looks up the default key by the item's Name. Text-editor commands read their
 * customized keys under the fixed "Editor" category, given their default bindings.
 */
using SydeLor.Commands;
using DevExpress.XtraBars;
using System.Collections.Immutable;
using System.Windows.Forms;
using Antlr4.Runtime.Misc;
using WelriTia.UI.Views;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.UI.Services.Actions;
using WelriTia.UI.Utils;

namespace WelriTia.UI.Services
{
    internal static class CommandShortcutFactory
    {
        /// <summary>
        /// Consulted only when a BarItem's Tag holds a Type; an item tagged with an unlisted type,
        /// or with no Type at all, gets FormMain scope.
        /// </summary>
        private static readonly ImmutableDictionary<Type, CommandShortcutScope> ViewScopeMap = new Dictionary<Type, CommandShortcutScope> {
            [typeof(ICodeEditorView)] = CommandShortcutScope.Editor,
            [typeof(IDaxEditorView)] = CommandShortcutScope.DaxEditor,
            [typeof(QuickEditorView)] = CommandShortcutScope.QuickEditor,
            [typeof(DataPreviewDxView)] = CommandShortcutScope.DataPreview,
            [typeof(DiagramView)] = CommandShortcutScope.Diagram,
            [typeof(PivotGridView)] = CommandShortcutScope.PivotGrid,
            // (view does not build yet) [typeof(CsharpScriptView)] = CommandShortcutScope.CsScript,
            // (view does not build yet) [typeof(DaxScriptView)] = CommandShortcutScope.DaxScript,
            [typeof(DaxQueryView)] = CommandShortcutScope.DaxQuery
        }.ToImmutableDictionary();

        private static readonly ImmutableArray<string> GlobalEditActions = [Main.EDIT_CUT, Main.EDIT_COPY, Main.EDIT_PASTE, Main.EDIT_DELETE, Main.EDIT_SELECTALL, Main.EDIT_UNDO, Main.EDIT_REDO];

        /// <summary>
        /// Gets whether the given BarItem represents a valid command, which can be shown in the keyboard shortcuts list.
        /// </summary>
        public static bool IsValidCommand(BarItem item) => (item is BarButtonItem || item is BarCheckItem) && !(item is SkinPaletteDropDownButtonItem) && item.Category?.Index >= 0;

        public static DaxscillaCommandShortcut FromDaxscillaCommand(DaxscillaCommand daxscillaCommand) => new(daxscillaCommand);

        public static TextEditorCommandShortcut FromScintillaCommand(int commandId)
        {
            var name = SydeLor.Keyboard.GetCommandName(commandId);
            var defaultShortcuts = SydeLor.Keyboard.GetDefaultBindings(commandId);
            
            // Customizations are keyed by the fixed "Editor" category and the command's name, not
            // by its numeric id.
            var keys = ShortcutService.GetCustomizedShortcuts("Editor", name, defaultShortcuts);
            return new TextEditorCommandShortcut(name, commandId, defaultShortcuts, keys);
        }

        public static BarManagerCommandShortcut FromBarItem(BarItem item)
        {
            // Example: Name "menuEditCut" in category "Edit" with no Tag becomes "MenuEditCut"
            // here, keeps area "Edit" and FormMain scope, and ends as "Cut" once "MenuEdit" is
            // removed below. A non-empty name or caption is needed, since its first character is
            // upper-cased.
            var itemName = string.IsNullOrEmpty(item.Name) ? item.Caption : item.Name;
            itemName = itemName.Replace(" ", "");
            itemName = $"{char.ToUpper(itemName[0])}{itemName[1..]}";

            // Category must be set; IsValidCommand only admits items whose category index is zero
            // or more.
            var area = item.Category.Name.Replace(" ", "");

            CommandShortcutScope scope;
            // Some BarItems have a view type attached to them through their Tag. We use this view type
            // to determine the scope in which the item is active.
            if (item.Tag is Type viewType && ViewScopeMap.TryGetValue(viewType, out var s)) {
                scope = s;
            }
            else {
                scope = CommandShortcutScope.FormMain;
            }

            // Editor scopes swap the category area for an editor area and strip the editor prefix
            // from the name, e.g. "DaxFormat" tagged with IDaxEditorView becomes "Format" under
            // "Editor.Dax". FormMain, Diagram, DataPreview and PivotGrid keep the category area.
            switch (scope)
            {
                case CommandShortcutScope.Editor:
                    area = "Editor"; break;
                case CommandShortcutScope.DaxEditor:
                    area = "Editor.Dax";
                    itemName = itemName.Replace("Dax", ""); break;
                case CommandShortcutScope.DaxScript:
                    area = "Editor.DaxScript";
                    itemName = itemName.Replace("DaxScript", ""); break;
                case CommandShortcutScope.DaxQuery:
                    area = "Editor.DaxQuery";
                    itemName = itemName.Replace("DaxQuery", ""); break;
                case CommandShortcutScope.CsScript:
                    area = "Editor.CSharp";
                    itemName = itemName.Replace("CSharp", ""); break;
                case CommandShortcutScope.QuickEditor:
                    area = "Editor.Quick";
                    itemName = itemName.Replace("QuickEditor", ""); break;
            }
            itemName = itemName.Replace("MenuEdit", "");

            // The BarItem action may be a ModelAction:
            if(item.Tag is ModelAction ma)
            {
                // Runs after the scope switch, so a ModelAction Tag overrides the area chosen
                // above while the scope stays FormMain.
                if (ma.IsMacro()) area = "Macros";
                else if (ma.IsModelScope()) area = "Model";
                else
                {
                    // Selection action
                    area = "Selection";
                }
            }
            
            // The BarItem created via a ToolView may have a ToolViewType attached to it
            if (item.Tag is ToolViewType toolViewType) {
                // The name becomes the enum member name, discarding all earlier clean-up.
                itemName = Enum.GetName(typeof(ToolViewType), toolViewType);
            }

            // Drops a leading copy of the area, e.g. "SelectionExpandAll" in area "Selection"
            // becomes "ExpandAll".
            if (itemName.StartsWith(area, StringComparison.OrdinalIgnoreCase))
                itemName = itemName[area.Length..];

            if (area == "Model")
                itemName = itemName.Replace("Model", "");

            // The default key is looked up by the raw item Name, not the cleaned name; Keys.None
            // leaves the command with no default shortcut.
            if (!Main.DefaultKeyBindings.TryGetValue(item.Name, out var shortcut)) {
                shortcut = Keys.None;
            }

            return new BarManagerCommandShortcut(item, area, itemName, scope, shortcut);
        }
    }
}
