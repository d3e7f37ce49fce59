// Polyfill: DialogResult.Continue (value 11) is in WinForms from .NET 5 on; net48's DialogResult lacks it.
using System.Windows.Forms;

namespace WelriTia.UI.Utils
{
    internal static class DialogResultContinue
    {
        extension(DialogResult)
        {
            public static DialogResult Continue => (DialogResult)11;
        }
    }
}
