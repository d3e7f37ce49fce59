using System.IO;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services
{
    /// <summary>Exports the open model as a deployment build: the model as a .bim file in a folder the user picks.</summary>
    internal interface IBuildExporter
    {
        /// <summary>Asks for the folder and writes the build; false when the user cancels.</summary>
        bool ExportBuild();
    }

    internal class BuildExporter(IModelHandlerProvider modelHandlerProvider, IFileDialogService fileDialogService, IMessageDialogService messageDialogService) : IBuildExporter
    {
        public bool ExportBuild()
        {
            var handler = modelHandlerProvider.ModelHandler as TabularModelHandler;
            if (handler == null) return false;
            var folder = fileDialogService.SaveAsFolder(Strings.ExportBuildChooseFolderCaption);
            if (folder.Cancel) return false;
            var path = Path.Combine(folder.Path, "Model.bim");
            if (File.Exists(path) && messageDialogService.ShowPrompt(Strings.ExportBuildConfirmOverwriteCaption, Strings.ExportBuildConfirmOverwrite,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return false;
            File.WriteAllText(path, Microsoft.AnalysisServices.Tabular.JsonSerializer.SerializeDatabase(handler.Database));
            messageDialogService.ShowInformation(Strings.ExportBuildChooseFolderCaption, Strings.ExportBuildSuccess);
            return true;
        }
    }
}
