using System.Windows.Forms;

namespace WelriTia.UI.Services
{
    internal static class CommandShortcutExtensions
    {
        /// <summary>
        /// Gets an enumerable of shortcut conversions (e.g. `Shift+T`) for the given command.
        /// </summary>
        public static IEnumerable<string> GetShortcutStrings(this CommandShortcut item)
        {
            KeysConverter kc = new KeysConverter();
            // Sorted by display text, so the order does not depend on how the shortcuts were
            // added.
            return item.CustomizedShortcuts.Select(s => kc.ConvertToString(s)).OrderBy(n => n);
        }
    }
}
