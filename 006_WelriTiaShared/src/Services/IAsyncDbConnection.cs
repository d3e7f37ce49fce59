/*
 * Declares async contracts for data sources. IAsyncDbConnection adds OpenAsync to IDbConnection.
 * IAsyncSourceInfoProvider adds opening a connection asynchronously to a source provider.
 * IDataflowsConnection builds on the async connection to list Power BI dataflows, their entities
 * and entity columns for a settable workspace and access token. IOdbcSourceInfoProvider adds a
 * column lookup by plain catalog, schema and name strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.PowerBI.Api.Models;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Services
{
    internal interface IAsyncDbConnection: IDbConnection
    {
        Task OpenAsync(CancellationToken cancellationToken);
    }

    internal interface IAsyncSourceInfoProvider : ISourceInfoProvider
    {
        /// <summary>
        /// SqlSourceInfoProvider returns an already opened SqlConnection here, targeting
        /// effectiveDatabaseName.
        /// </summary>
        Task<IDbConnection> GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabaseName, CancellationToken cancellationToken);
    }
}

namespace WelriTia.Shared.Connectivity
{
    internal interface IDataflowsConnection : IAsyncDbConnection
    {
        string AccessToken { get; set; }
        Guid WorkspaceId { get; set; }

        IList<Dataflow> GetDataflows();
        Task<IList<Dataflow>> GetDataflowsAsync(CancellationToken cancellationToken = default);

        IList<Entity> GetEntitiesByDataflow(Guid dataflowId);
        Task<IList<Entity>> GetEntitiesByDataflowAsync(Guid dataflowId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Columns are found by dataflow id together with the entity name.
        /// </summary>
        IList<SourceColumnInfo> GetColumnsByDataflow(Guid dataflowId, string entityName);
        Task<IList<SourceColumnInfo>> GetColumnsByDataflowAsync(Guid dataflowId, string entityName, CancellationToken cancellationToken = default);
    }

    internal interface IOdbcSourceInfoProvider : ISourceInfoProvider
    {
        /// <summary>
        /// Takes catalog, schema and name as strings, without needing a DataObject.
        /// </summary>
        IList<SourceColumnInfo> GetColumns(TableImportSettings settings, string catalog, string schema, string name);
    }
}
