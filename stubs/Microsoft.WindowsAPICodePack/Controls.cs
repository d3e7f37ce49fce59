// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.Controls (CommonFileDialogCheckBox and the
// dialog's control collection). The WinForms dialogs that show the common dialogs here cannot host
// extra controls, so a check box keeps the state its owner gives it, and the owner reads it back.
using System.Collections.ObjectModel;

namespace Microsoft.WindowsAPICodePack.Dialogs.Controls
{
    public abstract class CommonFileDialogControl
    {
        public string Text { get; set; }
    }

    public class CommonFileDialogCheckBox : CommonFileDialogControl
    {
        public bool IsChecked { get; set; }
    }

    public class CommonFileDialogControlCollection<T> : Collection<T> where T : CommonFileDialogControl
    {
    }
}
