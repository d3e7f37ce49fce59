/*
 * Answers browsing requests for Power BI dataflows: catalogs are the dataflows of one workspace,
 * tables are their entities and columns are entity attributes. Every request opens its own
 * DataflowsConnection through GetOpenConnectionAsync and disposes it in a finally block, so no
 * client outlives a call. When the settings carry no Power BI access token, one is fetched from
 * the token provider and written back into the settings, where later requests then reuse it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.PowerBI.Api.Models;
using WelriTia.Shared.Infrastructure;
using WelriTia.Shared.Services.Connectivity.Models;

namespace WelriTia.Shared.Services.Connectivity.Dataflows
{
    internal class DataflowsInfoProvider : IAsyncSourceInfoProvider
    {
        private readonly IPreferencesProvider _preferences;
        private readonly IAzureTokenProvider _tokenProvider;

        public DataflowsInfoProvider(IPreferencesProvider preferences, IAzureTokenProvider tokenProvider)
        {
            _preferences = preferences;
            _tokenProvider = tokenProvider;
        }

        public async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            var connection = await GetOpenConnectionAsync(settings, null, cancellationToken);
            try
            {
                // The dataflow list and the workspace lookup are started together and awaited as a
                // pair; the workspace supplies only the name shared by all catalogs.
                var dataflowsTask = connection.GetDataflowsAsync(cancellationToken);
                var workspaceTask = connection.GetWorkspaceAsync(cancellationToken);

                await Task.WhenAll(dataflowsTask, workspaceTask).ConfigureAwait(false);
                // Dataflows with a null or empty name are skipped; each remaining one becomes a
                // catalog keyed by its ObjectId, which the later table and column lookups rely on.
                return dataflowsTask.Result
                    .Where(df => !string.IsNullOrEmpty(df.Name))
                    .Select(df => new DataflowCatalog(workspaceTask.Result.Name, df.Name, df.ObjectId))
                    .ToImmutableArray<DataCatalog>();
            }
            finally
            {
                (connection as IDisposable)?.Dispose();
            }
        }

        public async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            var connection = await GetOpenConnectionAsync(settings, null, cancellationToken);
            try
            {
                // The data object's catalog must be a DataflowCatalog as produced by
                // GetCatalogsAsync; any other type makes the cast yield null and the Id access
                // throw.
                return await connection.GetColumnsByDataflowAsync((dataObject.Catalog as DataflowCatalog).Id, dataObject.Name, cancellationToken);
            }
            finally
            {
                (connection as IDisposable)?.Dispose();
            }
        }

        async Task<IDbConnection> IAsyncSourceInfoProvider.GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabaseName, CancellationToken cancellationToken)
        {
            return await GetOpenConnectionAsync(settings, effectiveDatabaseName, cancellationToken);
        }

        public Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, SampleData sampleData, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            var connection = await GetOpenConnectionAsync(settings, null, cancellationToken);
            try
            {
                // Each entity becomes a data object named after it; the catalog must be a
                // DataflowCatalog, as for columns.
                return (await connection.GetEntitiesByDataflowAsync((catalog as DataflowCatalog).Id, cancellationToken))
                    .Select(e => new DataObject(catalog, e.Name))
                    .ToImmutableArray();
            }
            finally
            {
                (connection as IDisposable)?.Dispose();
            }
        }

        public async Task<IDataflowsConnection> GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabaseName, CancellationToken cancellationToken)
        {
            // Settings that are not IPowerBIImportSettings skip the token fetch. The fetched token
            // is stored on the settings object itself.
            if (settings is IPowerBIImportSettings pbiSettings && string.IsNullOrEmpty(pbiSettings.AccessToken))
            {
                var at = await _tokenProvider.GetPowerBiTokenAsync(null, cancellationToken: cancellationToken).ConfigureAwait(false);
                pbiSettings.AccessToken = at.Token;
            }
            // effectiveDatabaseName is not used; the workspace comes from the settings alone.
            var connection = new DataflowsConnection(settings, _preferences);
            await connection.OpenAsync(cancellationToken);
            return connection;
        }
    }
}
