using WelriTia.SemanticBridge;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

// The services the main form holds from its start. Each offers the members the program's code calls
// on it; those the main form only keeps for its later commands have none yet.
namespace WelriTia.UI.Services
{
    /// <summary>The most recently used files of the File menu.</summary>
    internal interface IMruManager { }
    internal class MruManager : IMruManager { }

    /// <summary>The MCP server's state as the main form's status bar shows it.</summary>
    internal interface IMcpServerUiService { }
    internal class McpServerUiService : IMcpServerUiService { }

    /// <summary>The find and replace dialog of the Edit menu.</summary>
    public interface IFindReplaceDialogService { }
    internal class FindReplaceDialogService : IFindReplaceDialogService { }

    /// <summary>Imports a Databricks metric view (YAML) into the loaded model.</summary>
    internal interface IMetricViewImportService
    {
        WelriTia.SemanticBridge.Orchestration.TransformationResult<WelriTia.SemanticBridge.AbstractModel.Root?> Import(string metricViewYaml, string databricksHostName, string databricksHttpPath);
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
    internal class MetricViewImportService(IModelHandlerProvider modelHandlerProvider, ISemanticBridgeInitializationService semanticBridgeInit) : Services.IMetricViewImportService
    {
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
