/*
 * Wraps a Power BI client scoped to one workspace in an IDbConnection-style object, so dataflow
 * listings and entity schemas can be read like a data source. The constructor takes the access
 * token and workspace id, and Open or OpenAsync then builds the client. Every query member reads
 * through that client, so queries must run after opening and before Close or Dispose, which drop
 * it. Entity and column queries fetch the dataflow definition as a JSON stream, deserialize it
 * into the local dataflow model and pick entities out of it by name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Azure.Core;
using Microsoft.PowerBI.Api;
using Microsoft.PowerBI.Api.Models;
using Newtonsoft.Json;
using WelriTia.Shared.Infrastructure;
using WelriTia.Shared.Services.Connectivity.Models;
using Dataflow = Microsoft.PowerBI.Api.Models.Dataflow;

namespace WelriTia.Shared.Services.Connectivity.Dataflows
{
    internal class DataflowsConnection : IDataflowsConnection
    {
        private readonly IPreferencesProvider preferences;

        public DataflowsConnection(IPowerBIImportSettings settings, IPreferencesProvider preferences)
        {
            AccessToken = settings.AccessToken;
            // Guid.Parse throws a FormatException when the settings hold no valid GUID, so a bad
            // workspace id fails here rather than at the first request.
            WorkspaceId = Guid.Parse(settings.WorkspaceId);
            this.preferences = preferences;
        }

        /// <summary>
        /// Null until Open or OpenAsync runs, and reset to null by Close and Dispose.
        /// </summary>
        private PowerBIClient _client;

        public string AccessToken { get; set; }

        public IList<SourceColumnInfo> GetColumnsByDataflow(Guid dataflowId, string entityName)
        {
            // The match on entity name is exact and case-sensitive, and with duplicate names the
            // first entity wins. A missing entity raises DataflowsException, while an entity
            // without attributes yields an empty list rather than null.
            var entity = GetEntitiesByDataflow(dataflowId).FirstOrDefault(e => e.Name == entityName);
            return
                entity == null
                ? throw new DataflowsException($"Entity '{entityName}' not found in Dataflow {dataflowId}")
                : (IList<SourceColumnInfo>)(
                    entity.Attributes == null
                    ? ImmutableArray<SourceColumnInfo>.Empty
                    : entity.Attributes.Select(a => a.ToSourceColumn()).ToImmutableArray()
                );
        }

        public async Task<IList<SourceColumnInfo>> GetColumnsByDataflowAsync(Guid dataflowId, string entityName, CancellationToken cancellationToken = default)
        {
            // Same lookup as the synchronous version, run over the asynchronously fetched
            // definition.
            var entity = (await GetEntitiesByDataflowAsync(dataflowId, cancellationToken)).FirstOrDefault(e => e.Name == entityName);
            return
                entity == null
                ? throw new DataflowsException($"Entity '{entityName}' not found in Dataflow {dataflowId}")
                : (IList<SourceColumnInfo>)(
                    entity.Attributes == null
                    ? ImmutableArray<SourceColumnInfo>.Empty
                    : entity.Attributes.Select(a => a.ToSourceColumn()).ToImmutableArray()
                );
        }

        public IReadOnlyList<Dataflow> GetDataflows() => _client.Dataflows.GetDataflows(WorkspaceId).Value.Value;
        public async Task<Group> GetWorkspaceAsync(CancellationToken cancellationToken = default) => (await this._client.Groups.GetGroupAsync(WorkspaceId, cancellationToken).ConfigureAwait(false));
        public async Task<IReadOnlyList<Dataflow>> GetDataflowsAsync(CancellationToken cancellationToken = default) => (await this._client.Dataflows.GetDataflowsAsync(WorkspaceId, cancellationToken).ConfigureAwait(false)).Value.Value;
        public IList<Entity> GetEntitiesByDataflow(Guid dataflowId)
        {
            // The response body is the dataflow definition document; the stream and its reader are
            // both disposed when the method returns.
            using var stream = _client.Dataflows.GetDataflow(WorkspaceId, dataflowId).Value;
            using var sr = new StreamReader(stream);
            return JsonConvert.DeserializeObject<Models.Dataflow>(sr.ReadToEnd()).Entities;
        }

        public async Task<IList<Entity>> GetEntitiesByDataflowAsync(Guid dataflowId, CancellationToken cancellationToken = default)
        {
            using var stream = (await _client.Dataflows.GetDataflowAsync(WorkspaceId, dataflowId, cancellationToken).ConfigureAwait(false)).Value;
            using var sr = new StreamReader(stream);
            // The JSON is read into the local Models.Dataflow type, not the Power BI API Dataflow
            // aliased in the usings.
            var entities = JsonConvert.DeserializeObject<Models.Dataflow>(await sr.ReadToEndAsync(cancellationToken).ConfigureAwait(false));
            return entities.Entities;
        }

        public Guid WorkspaceId { get; set; }

        /// <summary>
        /// The connection string is simply the workspace id in the 36-character hyphenated D
        /// format; setting a value that is not a GUID throws.
        /// </summary>
        public string ConnectionString { get => WorkspaceId.ToString("D"); set => WorkspaceId = Guid.Parse(value); }

        public int ConnectionTimeout { get; }

        string IDbConnection.Database => WorkspaceId.ToString("D");

        public ConnectionState State { get; private set; }

        public IDbTransaction BeginTransaction() => throw new NotSupportedException();

        public IDbTransaction BeginTransaction(IsolationLevel il) => throw new NotSupportedException();

        /// <summary>
        /// Does nothing; the workspace can only be changed through WorkspaceId or ConnectionString.
        /// </summary>
        public void ChangeDatabase(string databaseName) { }
        public void Close() => _client = null;
        public IDbCommand CreateCommand() => throw new NotSupportedException();
        public void Dispose() => Close();
        /// <summary>
        /// Requires a non-empty AccessToken; the client is built from that token and the
        /// preferences.
        /// </summary>
        public void Open()
        {
            if (string.IsNullOrEmpty(AccessToken))
            {
                throw new InvalidOperationException("AccessToken must be provided before opening the connection.");
            }
            _client = PowerBIClientHelper.GetClient(AccessToken, preferences);
        }
        /// <summary>
        /// Builds the client exactly as Open does; the awaited completed task means no asynchronous
        /// work happens here.
        /// </summary>
        public async Task OpenAsync(CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(AccessToken))
            {
                throw new InvalidOperationException("AccessToken must be provided before opening the connection.");
            }
            _client = PowerBIClientHelper.GetClient(AccessToken, preferences);
            await Task.CompletedTask;
        }
    }
}
