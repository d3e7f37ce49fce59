/*
 * Converts WPF modifier flags to Windows Forms Keys, carrying over Alt, Control and Shift. Any
 * other flag, such as Windows, is dropped.
 */
using System.Windows.Input;


namespace WelriTia.UI.Views;

internal static class ModifiersExtension
{
    public static System.Windows.Forms.Keys ToKeys(this ModifierKeys modifierKeys)
    {
        // Starting from None means an empty modifier set returns Keys.None.
        var keys = System.Windows.Forms.Keys.None;

        if (modifierKeys.HasFlag(ModifierKeys.Alt))
            keys = keys | System.Windows.Forms.Keys.Alt;
        if (modifierKeys.HasFlag(ModifierKeys.Control))
            keys = keys | System.Windows.Forms.Keys.Control;
        if (modifierKeys.HasFlag(ModifierKeys.Shift))
            keys = keys | System.Windows.Forms.Keys.Shift;

        return keys;
    }
}
