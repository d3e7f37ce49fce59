/*
 * Implements the source-info provider for Power BI dataflows: each dataflow in the workspace is
 * treated as a catalog, each entity in its definition as a table and each entity attribute as a
 * column. Every query creates its own DataflowsConnection, opens it and disposes it when the call
 * returns. The async open path writes the token it ended up with back into the settings, so a
 * later call with the same settings object skips the interactive sign-in. Sample data and the
 * synchronous table listing throw NotSupportedException, so tables are listed only through the
 * async method.
 */
using Microsoft.PowerBI.Api.Models;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Infrastructure;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Connectivity
{
    internal class DataflowsInfoProvider : IAsyncSourceInfoProvider
    {
        public IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            using var connection = GetConnection(settings);
            connection.Open();
            // Unlike the async variant, this keeps dataflows with an empty name, and the token
            // obtained by Open is not written back to the settings.
            return connection.GetDataflows().Select(df => new DataflowCatalog(df.Name, df.ObjectId)).ToImmutableArray<DataCatalog>();
        }

        public async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            using var connection = await GetOpenConnectionAsync(settings, null, cancellationToken);
            // Dataflows with a null or empty name are dropped before they become catalogs.
            return (await connection.GetDataflowsAsync(cancellationToken).ConfigureAwait(false))
                .Where(df => !string.IsNullOrEmpty(df.Name))
                .Select(df => new DataflowCatalog(df.Name, df.ObjectId)).ToImmutableArray<DataCatalog>();
        }

        public IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
        {
            using var connection = GetConnection(settings);
            connection.Open();
            // The data object's catalog must be a DataflowCatalog; any other catalog type makes
            // the cast yield null and the Id access throw.
            return connection.GetColumnsByDataflow((dataObject.Catalog as DataflowCatalog).Id, dataObject.Name);
        }

        public async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            using var connection = await GetOpenConnectionAsync(settings, null, cancellationToken);
            return await connection.GetColumnsByDataflowAsync((dataObject.Catalog as DataflowCatalog).Id, dataObject.Name, cancellationToken);
        }

        /// <summary>
        /// The effective database name is ignored because a connection always targets the workspace
        /// from the settings.
        /// </summary>
        IDbConnection ISourceInfoProvider.GetConnection(TableImportSettings settings, string effectiveDatabaseName) => GetConnection(settings);

        public IDataflowsConnection GetConnection(TableImportSettings settings)
        {
            return new DataflowsConnection(settings);
        }

        async Task<IDbConnection> IAsyncSourceInfoProvider.GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabaseName, CancellationToken cancellationToken) => await GetOpenConnectionAsync(settings, effectiveDatabaseName, cancellationToken);

        public async Task<IDataflowsConnection> GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabaseName, CancellationToken cancellationToken)
        {
            var connection = new DataflowsConnection(settings);
            await connection.OpenAsync(cancellationToken);
            // Only settings that implement IPowerBIImportSettings can store the token; for any
            // other settings, each call may prompt for sign-in again.
            if(settings is IPowerBIImportSettings pSettings) pSettings.AccessToken = connection.AccessToken;
            return connection;
        }

        public void GetSampleData(TableImportSettings settings, DataObject dataObject, SampleData sampleData)
        {
            throw new NotSupportedException();
        }

        public Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, SampleData sampleData, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            throw new NotSupportedException();
        }

        public async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            using var connection = await GetOpenConnectionAsync(settings, null, cancellationToken);
            // Each entity becomes a DataObject named after it and tied to the given catalog, which
            // must be a DataflowCatalog.
            return (await connection.GetEntitiesByDataflowAsync((catalog as DataflowCatalog).Id, cancellationToken)).Select(e => new DataObject(catalog, e.Name)).ToImmutableArray();
        }
    }

    /// <summary>
    /// Id keeps the dataflow's object id, which entity and column lookups pass to the Power BI API;
    /// the base class holds the name and the Dataflow catalog type.
    /// </summary>
    internal class DataflowCatalog : DataCatalog
    {
        public DataflowCatalog(string name, Guid id) : base(name, DataCatalogType.Dataflow)
        {
            Id = id;
        }

        public Guid Id { get; }
    }
}
