/*
 * Declares the backend of the table import wizard. It lists, creates and updates virtual data
 * sources and reports the supported server types. It also browses a source step by step: settings
 * from GetTableImportSettings feed GetCatalogNodesAsync, a CatalogNode feeds
 * GetSourceObjectsAsync, and a SourceObjectNode feeds GetColumnsAsync and GetSampleDataAsync.
 * Every browsing call takes a CancellationToken.
 */
#region --- Imports ---

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.TableImport;
using WelriTia.TOMWrapper;

#endregion

namespace WelriTia.UI.Services
{
  interface ITableImportWizardService
  {
    bool CanShow(DataSource dataSource);
    /// <summary>
    /// Fills the SampleData it is given instead of returning a result.
    /// </summary>
    Task GetSampleDataAsync(TableImportSettings settings, SourceObjectNode sourceObjectNode, SampleData sampleData, CancellationToken cancellationToken);
    Task<IList<SourceObjectNode>> GetSourceObjectsAsync(TableImportSettings settings, CatalogNode catalogNode, CancellationToken cancellationToken);
    /// <summary>
    /// dataSource defaults to null, so the wizard can be shown without a source argument.
    /// </summary>
    Task ShowAsync(DataSource dataSource = null);
    bool SourceUsesSchema(DataSourceNode dataSource);

    IList<VirtualDataSource> GetExistingDataSources();
    VirtualDataSourceType GetSupportedDataSourceTypes();
    IEnumerable<DetailedServerType> GetSupportedDataSources(VirtualDataSourceType sourceType);
    TableImportSettings GetTableImportSettings(VirtualDataSource dataSource);
    Task<IList<CatalogNode>> GetCatalogNodesAsync(TableImportSettings settings, CancellationToken cancellationToken);
    Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, SourceObjectNode sourceObjectNode, CancellationToken cancellationToken);
    /// <summary>
    /// explicitDataSourceName is optional and defaults to null.
    /// </summary>
    VirtualDataSource CreateNewSource(VirtualDataSourceType virtualDataSourceType, DetailedServerType connectionMode, ImpersonationType impersonationType, string explicitDataSourceName = null);
    void UpdateSource(VirtualDataSource source, TableImportSettings settings);
    string GetUniqueDataSourceName();
    bool CheckDataSourceSupport(M.Analyzer.ServerType serverType);
    bool IsDirectQuerySupported { get; }
    DirectLakeSupport GetDirectLakeSupport();
  }
}
