namespace WelriTia.UI.Services
{
    /// <summary>The outcome of a file or folder dialog: the chosen path, or Cancel when it was dismissed.</summary>
    public class FileDialogResult
    {
        public bool Cancel { get; set; }
        public string Path { get; set; }
        /// <summary>The one-based index of the filter the user picked (open dialogs).</summary>
        public int FilterIndex { get; set; }
        /// <summary>Whether the serialization settings stored in the model's annotations are to be used.</summary>
        public bool ReuseSettings { get; set; }
        public bool SaveAsPbit { get; set; }
    }

    /// <summary>The program's open and save dialogs for models, folders and other files.</summary>
    public interface IFileDialogService
    {
        FileDialogResult OpenModelFile();
        FileDialogResult OpenModelFolder();
        FileDialogResult Open(string caption, string defaultExt, string filter);
        FileDialogResult SaveAsFolder(bool showReuseSettingsCheckbox);
        FileDialogResult SaveAsFolder(string caption);
        FileDialogResult SaveAs(bool allowPbit, bool showReuseSettingsCheckbox);
        FileDialogResult SaveAs(string caption, string initialFileName, string defaultExt, string filter);
    }
}
