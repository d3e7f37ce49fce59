/*
 * Asynchronous browsing of a data source, going from its catalogs to the tables and views in one
 * catalog, and then to one object's columns or sample rows. Every call takes the import settings
 * and a cancellation token.
 */
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services.Connectivity;

internal interface IAsyncSourceInfoProvider
{
    Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken);

    Task<IList<DataObject>> GetTablesAndViewsAsync(
        TableImportSettings settings,
        DataCatalog catalog,
        CancellationToken cancellationToken);

    /// <summary>
    /// Returns a bare Task, so any rows it reads must reach the caller through the SampleData
    /// passed in.
    /// </summary>
    Task GetSampleDataAsync(
        TableImportSettings settings,
        DataObject dataObject,
        SampleData sampleData,
        CancellationToken cancellationToken);

    Task<IList<SourceColumnInfo>> GetColumnsAsync(
        TableImportSettings settings,
        DataObject dataObject,
        CancellationToken cancellationToken);

    Task<IDbConnection> GetOpenConnectionAsync(
        TableImportSettings settings,
        string effectiveDatabaseName,
        CancellationToken cancellationToken);
}
