/*
 * Serves the import tables wizard. It opens the wizard on the loaded model, forwards catalog,
 * object, column and sample-data requests to the table import service, and works out which kinds
 * of source and which server types the model can take. A new source is either implicit, which
 * leaves the model unchanged, or a wrapped TOM data source added to the model, named uniquely
 * unless a name is given. The data source service supplies the existing sources and each source's
 * settings. UpdateSource writes settings into a source and then persists them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using M.Analyzer;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Dialogs;
using DataSource = WelriTia.TOMWrapper.DataSource;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.UI.Services
{
    /// <summary>Whether the open model can take Direct Lake partitions.</summary>
    internal enum DirectLakeSupport
    {
        None,
        Supported
    }

    /// <summary>
    /// What the import tables wizard asks of the program: the model's sources, their connection
    /// settings, and the catalogs, objects, columns and sample rows that the table import service
    /// reads from a source.
    /// </summary>
    internal class TableImportWizardService : ITableImportWizardService
    {
        private readonly ITableImportService tableImportService;
        private readonly IVirtualDataSourceService virtualDataSourceService;
        private readonly IModelHandlerProvider modelHandlerProvider;

        public TableImportWizardService(ITableImportService tableImportService, IVirtualDataSourceService virtualDataSourceService, IModelHandlerProvider modelHandlerProvider)
        {
            this.tableImportService = tableImportService;
            this.virtualDataSourceService = virtualDataSourceService;
            this.modelHandlerProvider = modelHandlerProvider;
        }

        /// <summary>
        /// This is null when there is no model handler, so any member that reads Model needs a
        /// loaded model.
        /// </summary>
        private Model Model => modelHandlerProvider.ModelHandler?.Model;

        /// <summary>
        /// Without a preselected source, only a loaded model is needed; with one, the import
        /// service must also accept that source.
        /// </summary>
        public bool CanShow(DataSource dataSource) =>
            modelHandlerProvider.IsModelLoaded && (dataSource == null || tableImportService.CanImportFromSource(dataSource));

        public Task ShowAsync(DataSource dataSource = null)
        {
            // A given source is wrapped as an explicit VirtualDataSource, while null opens the
            // wizard without a source.
            ImportTablesDialog.ShowWizard(this, modelHandlerProvider.ModelHandler,
                dataSource == null ? null : new VirtualDataSource { ExplicitDataSource = dataSource });
            // ShowWizard has already returned by this point, so the returned task is already
            // complete.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each catalog from the import service gets its own node, in the order returned.
        /// </summary>
        public async Task<IList<CatalogNode>> GetCatalogNodesAsync(TableImportSettings settings, CancellationToken cancellationToken) =>
            (await tableImportService.GetCatalogsAsync(settings, cancellationToken)).Select(c => new CatalogNode(c)).ToList();

        /// <summary>
        /// An object whose Type is "View" in any casing becomes a view, and every other type, null
        /// included, becomes a table.
        /// </summary>
        public async Task<IList<SourceObjectNode>> GetSourceObjectsAsync(TableImportSettings settings, CatalogNode catalogNode, CancellationToken cancellationToken) =>
            (await tableImportService.GetTablesAndViewsAsync(settings, catalogNode.Catalog, cancellationToken))
                .Select(o => new SourceObjectNode(o, string.Equals(o.Type, "View", StringComparison.OrdinalIgnoreCase) ? SourceObjectType.View : SourceObjectType.Table))
                .ToList();

        public Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, SourceObjectNode sourceObjectNode, CancellationToken cancellationToken) =>
            tableImportService.GetColumnsAsync(settings, sourceObjectNode.DataObject, cancellationToken);

        /// <summary>
        /// Both this method and the column request pass the node's underlying data object. Here the
        /// SampleData instance is handed to the import service and nothing is returned.
        /// </summary>
        public Task GetSampleDataAsync(TableImportSettings settings, SourceObjectNode sourceObjectNode, SampleData sampleData, CancellationToken cancellationToken) =>
            tableImportService.GetSampleDataAsync(settings, sourceObjectNode.DataObject, sampleData, cancellationToken);

        /// <summary>Dataflows and Power BI workspaces list their entities without schemas.</summary>
        public bool SourceUsesSchema(DataSourceNode dataSource) =>
            GetTableImportSettings(dataSource.DataSource)?.ServerType is not (ServerType.Dataflow or ServerType.PowerBiWorkspace or ServerType.PowerPlatform or ServerType.PowerPlatformEnv);

        public IList<VirtualDataSource> GetExistingDataSources() => virtualDataSourceService.GetExistingDataSources();

        /// <summary>
        /// Power Query sources (structured and implicit) need compatibility level 1400; implicit sources
        /// are those of a model in Power BI mode (the model's sources list them only there).
        /// </summary>
        public VirtualDataSourceType GetSupportedDataSourceTypes() =>
            modelHandlerProvider.ModelHandler?.Database.CompatibilityLevel >= 1400
                ? VirtualDataSourceType.Provider | VirtualDataSourceType.Structured
                    | (Model.Database.CompatibilityMode == Microsoft.AnalysisServices.CompatibilityMode.PowerBI ? VirtualDataSourceType.Implicit : 0)
                : VirtualDataSourceType.Provider;

        /// <summary>
        /// Every server type is tested. Dataflow, FabricLakehouse and FabricMirroredDatabase are
        /// offered only when exactly the Implicit kind is asked for. Each remaining type is mapped
        /// to its ServerType through an ImplicitDataSource and kept only if CheckDataSourceSupport
        /// finds an info provider for it. So for Structured, those three are dropped even when a
        /// provider exists.
        /// </summary>
        public IEnumerable<DetailedServerType> GetSupportedDataSources(VirtualDataSourceType sourceType) =>
            Enum.GetValues(typeof(DetailedServerType)).Cast<DetailedServerType>()
                .Where(t => sourceType == VirtualDataSourceType.Implicit || t is not (DetailedServerType.Dataflow or DetailedServerType.FabricLakehouse or DetailedServerType.FabricMirroredDatabase))
                .Where(t => CheckDataSourceSupport(new ImplicitDataSource(t, null, null).ServerType));

        public TableImportSettings GetTableImportSettings(VirtualDataSource dataSource) => virtualDataSourceService.GetTableImportSettings(dataSource);

        /// <summary>
        /// An implicit source exists only in the M expressions of the tables imported from it; a
        /// structured or provider source is added to the model under the given or a unique name. The
        /// settings are kept under the source's name in the user options.
        /// </summary>
        public VirtualDataSource CreateNewSource(VirtualDataSourceType virtualDataSourceType, DetailedServerType connectionMode, ImpersonationType impersonationType, string explicitDataSourceName = null)
        {
            // An implicit source leaves the model unchanged and has no M object.
            if (virtualDataSourceType == VirtualDataSourceType.Implicit)
                return new VirtualDataSource { ImplicitDataSource = new ImplicitDataSource(connectionMode, null, null), MObject = null };
            // A given name is used as it stands, without a uniqueness check.
            var name = explicitDataSourceName ?? GetUniqueDataSourceName();
            // Only provider sources carry an impersonation mode, and any type the switch doesn't
            // name maps to ImpersonateServiceAccount. Structured sources ignore impersonationType.
            TOM.DataSource tom = virtualDataSourceType == VirtualDataSourceType.Structured
                ? new TOM.StructuredDataSource { Name = name }
                : new TOM.ProviderDataSource { Name = name, ImpersonationMode = impersonationType switch
                {
                    ImpersonationType.SpecificAccount => TOM.ImpersonationMode.ImpersonateAccount,
                    ImpersonationType.UnattendedAccount => TOM.ImpersonationMode.ImpersonateUnattendedAccount,
                    ImpersonationType.Anonymous => TOM.ImpersonationMode.ImpersonateAnonymous,
                    _ => TOM.ImpersonationMode.ImpersonateServiceAccount
                } };
            // The cast requires the handler to be a TabularModelHandler; with any other handler it
            // throws InvalidCastException.
            var dataSource = (DataSource)WrapperFactory.WrapLoose(tom, (TabularModelHandler)modelHandlerProvider.ModelHandler);
            Model.DataSources.Add(dataSource);
            return new VirtualDataSource { ExplicitDataSource = dataSource };
        }

        public void UpdateSource(VirtualDataSource source, TableImportSettings settings)
        {
            // The source is updated first and the settings persisted second, so an update that
            // throws leaves nothing persisted.
            tableImportService.UpdateSourceFromImportSettings(source, settings);
            virtualDataSourceService.PersistSettings(settings);
        }

        public string GetUniqueDataSourceName()
        {
            var names = new HashSet<string>(GetExistingDataSources().Select(d => d.Name), StringComparer.OrdinalIgnoreCase);
            var name = "New Data Source";
            // Names are compared ignoring case, and numbering starts at 1. For example, with "New
            // Data Source" and "new data source 1" taken, the loop tries "New Data Source 1" and
            // then returns "New Data Source 2".
            for (var i = 1; names.Contains(name); i++) name = $"New Data Source {i}";
            return name;
        }

        public bool CheckDataSourceSupport(ServerType serverType)
        {
            try
            {
                // A null provider and a NotSupportedException both mean the type is unsupported;
                // any other exception reaches the caller.
                return tableImportService.GetInfoProvider(serverType) != null;
            }
            catch (NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// DirectQuery needs nothing beyond a loaded model.
        /// </summary>
        public bool IsDirectQuerySupported => Model != null;

        /// <summary>Direct Lake needs compatibility level 1604.</summary>
        public DirectLakeSupport GetDirectLakeSupport() =>
            modelHandlerProvider.ModelHandler?.Database.CompatibilityLevel >= 1604 ? DirectLakeSupport.Supported : DirectLakeSupport.None;
    }
}
