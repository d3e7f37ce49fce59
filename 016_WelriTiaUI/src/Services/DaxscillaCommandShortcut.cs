using SydeLor.Commands;
using System.Collections.Immutable;
using System.Windows.Forms;

namespace WelriTia.UI.Services
{
    internal class DaxscillaCommandShortcut : SingleKeyCommandShortcut
    {
        internal const string EditorDaxCategory = "Editor.Dax";
        public DaxscillaCommand Command { get; }

        /// <summary>
        /// The command's enum member name is the stored name, so renaming a member loses its saved
        /// customization.
        /// </summary>
        public DaxscillaCommandShortcut(SydeLor.Commands.DaxscillaCommand command) : base(EditorDaxCategory, Enum.GetName(typeof(SydeLor.Commands.DaxscillaCommand), command), DaxscillaShortcuts.GetDefaultShortcut((int)command))
        {
            this.Command = command;

            // Shortcut customizations are stored per shortcut category (e.g. Dax, Editor, Quick, FormMain, etc.), the command name and the list of default shortcuts.
            // The default shortcuts are supplied as parameter to allow "unbound" the default shortcut(s) by setting the customized shortcut to none (Keys.None).
            // Therefore, when no customized shortcut is found for the given category and command name, we can assume the default shortcut.
            // When a customized shortcut is found with a value of Keys.None, the shortcut was unbounded and we store Keys.None as the customized shortcut.
            this.CustomizedShortcut = ShortcutService.GetCustomizedShortcuts(this.Category, this.Name, DefaultShortcuts).FirstOrDefault();
        }

        public override CommandShortcutScope Scope => CommandShortcutScope.DaxEditor;
        /// <summary>
        /// Returns whatever Rebind reports for the single customized key.
        /// </summary>
        public override bool Apply() => DaxscillaShortcuts.Rebind((int)Command, CustomizedShortcut);
    }


    internal class TextEditorCommandShortcut : CommandShortcut
    {
        internal const string EditCategory = "Editor";
        public override bool SupportsMultipleShortcuts => true;
        public int CommandId { get; }
        public override CommandShortcutScope Scope => CommandShortcutScope.Editor;

        private readonly IList<Keys> customizedShortcutList;
        private readonly IImmutableList<Keys> defaultShortcutList;
        public override IEnumerable<Keys> CustomizedShortcuts => customizedShortcutList;
        public override IEnumerable<Keys> DefaultShortcuts => defaultShortcutList;
        /// <summary>
        /// Order does not matter: [Ctrl+A, Ctrl+B] against defaults [Ctrl+B, Ctrl+A] is not
        /// customized.
        /// </summary>
        public override bool IsCustomized => customizedShortcutList.Count != defaultShortcutList.Count || CustomizedShortcuts.Any(k => !DefaultShortcuts.Contains(k));

        internal TextEditorCommandShortcut(string name, int commandId, IEnumerable<Keys> defaultShortcuts, IEnumerable<Keys> customizedShortcuts) : base(EditCategory, name)
        {
            this.CommandId = commandId;
            // Defaults are frozen. Customizations go in a List<Keys>, which Reset depends on when
            // it casts to call AddRange.
            defaultShortcutList = defaultShortcuts.ToImmutableArray();
            customizedShortcutList = new List<Keys>(customizedShortcuts);
        }

        public override bool Apply() => SydeLor.Keyboard.Rebind(this.CommandId, this.CustomizedShortcuts);

        public override void Reset()
        {
            // Unlike the single-key Reset, this also resets the editor's live bindings at once
            // instead of waiting for Apply.
            customizedShortcutList.Clear();
            ((List<Keys>)customizedShortcutList).AddRange(defaultShortcutList);
            SydeLor.Keyboard.Reset(this.CommandId);
        }

        public override bool AddCustomizedShortcut(Keys shortcut)
        {
            // No change has been made with duplicate shortcut
            if (CustomizedShortcuts.Contains(shortcut))
            {
                return false;
            }

            // Shortcuts accumulate; existing ones are not replaced.
            customizedShortcutList.Add(shortcut);
            return true;
        }
    }
}
