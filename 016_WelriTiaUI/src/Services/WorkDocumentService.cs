using System.IO;
using WelriTia.Shared.Services.Documents;
using WelriTia.UI.Resources;
using WelriTia.UI.Views;
using IWorkDocumentView = WelriTia.Shared.Services.Documents.IWorkDocumentView;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Saves work documents (DAX queries, scripts, diagrams, pivot grids) to their files and asks about unsaved
    /// ones before they are closed.
    /// </summary>
    internal class WorkDocumentService(IFileDialogService fileDialogs, IMessageDialogService messageDialogs) : IWorkDocumentService
    {
        /// <summary>Writes the document to its file; one that has none yet is saved as a new file.</summary>
        public bool Save(IWorkDocumentView view)
        {
            if (view is ICustomSaveWorkDocumentView { UseCustomSave: true } custom) return custom.CustomSave();
            if (string.IsNullOrEmpty(view.FileName)) return SaveAs(view);
            File.WriteAllText(view.FileName, view.Content);
            view.SetSavePoint();
            Program.DI<IMruManager>()?.AddFile(view.FileName);
            return true;
        }

        /// <summary>Asks for a file (of the document's type) and saves the document there under the file's name.</summary>
        public bool SaveAs(IWorkDocumentView view)
        {
            var initialName = string.IsNullOrEmpty(view.FileName) ? view.Caption : Path.GetFileName(view.FileName);
            var result = fileDialogs.SaveAs(Strings.SaveFile, initialName, view.Type.GetDefaultExtension(), view.Type.GetFilters());
            if (result.Cancel) return false;
            view.FileName = result.Path;
            view.Caption = Path.GetFileName(result.Path);
            File.WriteAllText(view.FileName, view.Content);
            view.SetSavePoint();
            Program.DI<IMruManager>()?.AddFile(view.FileName);
            return true;
        }

        public bool UnsavedCheck(IList<IWorkDocumentView> views)
        {
            foreach (var view in views)
                if (!UnsavedCheck(view)) return false;
            return true;
        }

        /// <summary>
        /// A dirty document asks whether to save it: Yes saves (a cancelled save cancels), No discards, Cancel
        /// keeps it open.
        /// </summary>
        public bool UnsavedCheck(IWorkDocumentView view)
        {
            if (!view.IsDirty) return true;
            return messageDialogs.ShowPrompt(Strings.UnsavedChangesTitle, view.Caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) switch
            {
                DialogResult.Yes => Save(view),
                DialogResult.No => true,
                _ => false
            };
        }
    }
}
