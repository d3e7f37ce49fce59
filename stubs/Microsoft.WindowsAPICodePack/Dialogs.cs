// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (CommonFileDialog, CommonOpenFileDialog,
// CommonSaveFileDialog, CommonFileDialogFilter, CommonFileDialogResult): the dialogs are shown
// through the WinForms OpenFileDialog, SaveFileDialog and FolderBrowserDialog.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;
using Microsoft.WindowsAPICodePack.Shell;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
    }

    /// <summary>A named file type, such as "Key files" with "*.p8;*.pem".</summary>
    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string rawDisplayName, string extensionList)
        {
            DisplayName = rawDisplayName;
            Extensions = new Collection<string>(extensionList.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(e => e.Trim()).ToList());
        }

        public string DisplayName { get; }
        public Collection<string> Extensions { get; }
    }

    public abstract class CommonFileDialog : IDisposable
    {
        protected CommonFileDialog() { }

        protected CommonFileDialog(string title)
        {
            Title = title;
        }

        public string Title { get; set; }
        public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();
        public CommonFileDialogControlCollection<CommonFileDialogControl> Controls { get; } = new CommonFileDialogControlCollection<CommonFileDialogControl>();
        public string FileName { get; protected set; }
        /// <summary>The extension added to a file name typed without one.</summary>
        public string DefaultExtension { get; set; }

        public CommonFileDialogResult ShowDialog()
        {
            using var dialog = CreateDialog();
            var result = dialog.ShowDialog();
            if (result != DialogResult.OK)
                return CommonFileDialogResult.Cancel;
            FileName = dialog switch
            {
                FileDialog fileDialog => fileDialog.FileName,
                FolderBrowserDialog folderDialog => folderDialog.SelectedPath,
                _ => null,
            };
            return CommonFileDialogResult.Ok;
        }

        /// <summary>Makes the WinForms dialog that shows this one.</summary>
        internal abstract CommonDialog CreateDialog();

        internal void ApplyTo(FileDialog dialog)
        {
            if (Title != null) dialog.Title = Title;
            if (DefaultExtension != null) { dialog.DefaultExt = DefaultExtension; dialog.AddExtension = true; }
            if (Filters.Count > 0) dialog.Filter = FilterText.Build(Filters.Select(f => (f.DisplayName, (System.Collections.Generic.IEnumerable<string>)f.Extensions)));
        }

        /// <summary>
        /// Does nothing here, while the Code Pack dialog releases the native dialog it wraps.
        /// </summary>
        public void Dispose() { }
    }

    public class CommonOpenFileDialog : CommonFileDialog
    {
        public CommonOpenFileDialog() { }

        public CommonOpenFileDialog(string name) : base(name) { }

        /// <summary>Picks a folder instead of a file; the folder comes back in FileName.</summary>
        public bool IsFolderPicker { get; set; }

        public bool EnsureFileExists { get; set; }

        internal override CommonDialog CreateDialog()
        {
            // The folder picker here is the WinForms folder browser, which ignores Filters and
            // DefaultExtension and shows Title as its description, while the Code Pack picks
            // folders in the same Explorer-style dialog with Title as its caption.
            if (IsFolderPicker)
                return new FolderBrowserDialog { Description = Title, ShowNewFolderButton = true };

            var dialog = new OpenFileDialog { CheckFileExists = EnsureFileExists };
            ApplyTo(dialog);
            return dialog;
        }
    }

    public class CommonSaveFileDialog : CommonFileDialog
    {
        public CommonSaveFileDialog() { }

        public CommonSaveFileDialog(string name) : base(name) { }

        internal override CommonDialog CreateDialog()
        {
            var dialog = new SaveFileDialog();
            ApplyTo(dialog);
            return dialog;
        }
    }
}
