/*
 * Browses and reads a data source for table import, with every step driven by a
 * TableImportSettings value. Catalogs are fetched first, then the tables and views inside a chosen
 * catalog, then a data object's columns or sample data; each call is asynchronous and takes a
 * cancellation token. The service also checks whether a model data source can be imported from,
 * converts between virtual data sources and import settings, and opens a database connection with
 * an optional database override.
 */
using Dax.Metadata.DirectLake;
using Microsoft.Fabric.Api.Core.Models;
using Microsoft.Identity.Client;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Services.Connectivity;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    internal interface ITableImportService
    {
        IAsyncSourceInfoProvider GetInfoProvider(M.Analyzer.ServerType serverType);

        Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken);

        Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken);

        /// <summary>
        /// Returns only a Task, so the results go into the SampleData object that the caller passes
        /// in.
        /// </summary>
        Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, SampleData sampleData, CancellationToken cancellationToken);

        Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken);

        bool CanImportFromSource(TOMWrapper.DataSource dataSource);

        TableImportSettings GetImportSettingsFromSource(VirtualDataSource dataSource);

        void UpdateSourceFromImportSettings(VirtualDataSource source, TableImportSettings settings);

        Task<IDbConnection> GetOpenConnectionAsync(TableImportSettings connectionSettings, string effectiveDatabase = null, CancellationToken cancellationToken = default);
    }
}
