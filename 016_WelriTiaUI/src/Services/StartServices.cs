using WelriTia.SemanticBridge;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

// The services the main form holds from its start. Each offers the members the program's code calls
// on it; those the main form only keeps for its later commands have none yet.
namespace WelriTia.UI.Services
{
    /// <summary>Imports a Databricks metric view (YAML) into the loaded model.</summary>
    internal interface IMetricViewImportService
    {
        WelriTia.SemanticBridge.Orchestration.TransformationResult<WelriTia.SemanticBridge.AbstractModel.Root?> Import(string metricViewYaml, string databricksHostName, string databricksHttpPath);
        /// <summary>The command: asks for the YAML file and the Databricks connection, imports, and reports the result.</summary>
        void ExecuteImport();
        bool CanExecuteImport();
    }
}

namespace WelriTia.UI
{
    /// <summary>Refreshes the state of the program's views and commands.</summary>
    internal interface IUiInvalidator { }
    internal class UiInvalidator : IUiInvalidator { }

    /// <summary>
    /// Writes a metric view into the loaded model through the semantic bridge, as one undo step
    /// ("Import Metric View"); the step is rolled back when nothing was written. The bridge is the one
    /// the initialization service created (it is absent while the feature is not enabled).
    /// </summary>
    internal class MetricViewImportService(IModelHandlerProvider modelHandlerProvider, ISemanticBridgeInitializationService semanticBridgeInit, Services.IMessageDialogService messageDialogService) : Services.IMetricViewImportService
    {
        public bool CanExecuteImport() => Services.MetricViewImportService.Logic.DetermineMenuState(modelHandlerProvider.IsModelLoaded).Enabled;

        /// <summary>
        /// Without a model or without the semantic bridge the user is told so. Otherwise the dialog asks
        /// for the file and the connection; the file's YAML is imported and the result shown, its
        /// diagnostics on request.
        /// </summary>
        public void ExecuteImport()
        {
            if (!modelHandlerProvider.IsModelLoaded)
            {
                messageDialogService.ShowWarning(Resources.Strings.MetricViewImportService_ExecuteImport_No_Model_Loaded, Resources.Strings.MetricViewImportService_ExecuteImport_Please_open_or_create_a_model_before_importing_);
                return;
            }
            if (semanticBridgeInit.Init is not ServiceInitializationResult.Success)
            {
                messageDialogService.ShowError(Resources.Strings.MetricViewImportService_ExecuteImport_Semantic_Bridge_Not_Available, Resources.Strings.MetricViewImportService_ExecuteImport_Semantic_Bridge_Not_Available);
                return;
            }
            using var dialog = new Dialogs.MetricViewImportDialog();
            if (Services.CustomDialogExtensions.ShowCustomDialog(messageDialogService, Resources.Strings.MetricViewImportService_DialogTitle_Import_from_Metric_View_YAML, dialog) != DialogResult.OK) return;

            WelriTia.SemanticBridge.Orchestration.TransformationResult<WelriTia.SemanticBridge.AbstractModel.Root?> result;
            try
            {
                var yaml = File.ReadAllText(dialog.YamlPath);
                result = Import(yaml, dialog.DatabricksHostName, dialog.DatabricksHttpPath);
            }
            catch (IOException ex)
            {
                messageDialogService.ShowError(Resources.Strings.MetricViewImportLogic_ImportResultTitleFailed_Failed_to_import_Metric_View, ex.Message);
                return;
            }
            var (title, message) = Services.MetricViewImportService.Logic.FormatImportResult(result);
            var ok = new Services.CustomButton(Resources.Strings.MetricViewImportService_OK_button, DialogResult.OK);
            if (result.Diagnostics is not { Count: > 0 } diagnostics)
            {
                messageDialogService.ShowCustomPrompt(title, message, [DialogResult.OK], [ok], result.Value is null ? SystemIcons.Error : SystemIcons.Information);
                return;
            }
            var view = new Services.CustomButton(Resources.Strings.MetricViewImportService_ViewDiagnosticsButtonText_View_Diagnostics, DialogResult.Yes);
            if (messageDialogService.ShowCustomPrompt(title, message, [DialogResult.OK, DialogResult.Yes], [ok, view], result.Value is null ? SystemIcons.Error : SystemIcons.Warning) == DialogResult.Yes)
                messageDialogService.ShowInformation(title, string.Join(Environment.NewLine, diagnostics));
        }

        public WelriTia.SemanticBridge.Orchestration.TransformationResult<WelriTia.SemanticBridge.AbstractModel.Root?> Import(string metricViewYaml, string databricksHostName, string databricksHttpPath)
        {
            if (semanticBridgeInit.Init is not ServiceInitializationResult.Success { Service: var semanticBridge })
                throw new InvalidOperationException("The semantic bridge is not available.");
            var handler = modelHandlerProvider.ModelHandler ?? throw new InvalidOperationException("No model is loaded.");
            handler.BeginUpdate("Import Metric View");
            var result = semanticBridge.ImportMetricView(metricViewYaml, handler.Model, databricksHostName, databricksHttpPath);
            handler.EndUpdate(rollback: result.Value is null);
            return result;
        }
    }
}
