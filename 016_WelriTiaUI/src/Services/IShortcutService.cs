/*
 * Declares management of command keyboard shortcuts per scope, held in a bindable list. Assign and
 * remove edit single keys, and ApplyAndSave commits them. ShortcutsCustomized notifies listeners,
 * and Reset and HasCustomizations cover customized state.
 */
#region --- Imports ---

using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace WelriTia.UI.Services
{
  interface IShortcutService
  {
    bool IsKeyInUse(CommandShortcutScope scope, Keys key, out CommandShortcut commandShortcut);
    BindingList<CommandShortcut> Shortcuts { get; }
    event System.EventHandler ShortcutsCustomized;
    void ReloadShortcuts();
    bool RemoveShortcut(CommandShortcut command, Keys shortcut);
    bool AssignShortcut(CommandShortcut command, Keys shortcut);
    void ApplyAndSave();
    void InitCustomizations();
    bool HasCustomizations { get; }
    void Reset();
  }
}
