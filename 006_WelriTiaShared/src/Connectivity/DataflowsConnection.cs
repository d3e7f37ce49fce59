/*
 * Wraps the Power BI REST client as a connection to one workspace, exposing its dataflows, the
 * entities inside a dataflow's definition and the columns of an entity. The constructor takes a
 * token and a workspace id from settings. Open or OpenAsync must run before any query: it signs in
 * interactively when no token was supplied, then builds the client that every query method uses.
 * Entity lookups download the dataflow definition as a JSON stream and deserialize it into the
 * small Dataflow, Entity and EntityAttribute classes at the end of the file, which turn attributes
 * into SourceColumnInfo. Close and Dispose drop the client, so a closed instance must be reopened
 * before further queries.
 */
using Microsoft.PowerBI.Api;
using Microsoft.Rest;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Infrastructure;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Connectivity
{
    internal class DataflowsConnection : IDataflowsConnection
    {
        /// <summary>
        /// Null until Open or OpenAsync runs, and null again after Close; every query method
        /// dereferences it without a check.
        /// </summary>
        private PowerBIClient _client;

        public string AccessToken { get; set; }

        public DataflowsConnection(IPowerBIImportSettings settings)
        {
            AccessToken = settings.AccessToken;
            // The Guid constructor throws on a null or malformed workspace id, so bad settings
            // fail here rather than at the first request.
            WorkspaceId = new Guid(settings.WorkspaceId);
        }

        public IList<SourceColumnInfo> GetColumnsByDataflow(Guid dataflowId, string entityName)
        {
            // Entity names are matched with ordinal, case-sensitive equality, and the first match
            // wins when several entities share a name.
            var entity = GetEntitiesByDataflow(dataflowId).FirstOrDefault(e => e.Name == entityName);
            // A missing entity is not an error: callers get an empty, read-only list.
            if (entity is null) return ImmutableArray<SourceColumnInfo>.Empty;
            return entity.Attributes.Select(a => a.ToSourceColumn()).ToImmutableArray();
        }

        public async Task<IList<SourceColumnInfo>> GetColumnsByDataflowAsync(Guid dataflowId, string entityName,
            CancellationToken cancellationToken = default)
        {
            var entity = (await GetEntitiesByDataflowAsync(dataflowId, cancellationToken)).FirstOrDefault(e => e.Name == entityName);
            if (entity is null) return ImmutableArray<SourceColumnInfo>.Empty;
            return entity.Attributes.Select(a => a.ToSourceColumn()).ToImmutableArray();
        }

        /// <summary>
        /// Returns all Dataflows within the workspace.
        /// </summary>
        public IList<global::Microsoft.PowerBI.Api.Models.Dataflow> GetDataflows()
        {
            var result = _client.Dataflows.GetDataflows(WorkspaceId);
            return result.Value;
        }

        public async Task<IList<global::Microsoft.PowerBI.Api.Models.Dataflow>> GetDataflowsAsync(CancellationToken cancellationToken = default)
        {
            var result = await _client.Dataflows.GetDataflowsAsync(WorkspaceId, cancellationToken).ConfigureAwait(false);
            return result.Value;
        }

        public IList<Entity> GetEntitiesByDataflow(Guid dataflowId)
        {
            // GetDataflow returns the dataflow definition as a raw stream rather than a model, so
            // it is read to the end and parsed here; the stream and the reader are both disposed
            // on return.
            using var stream = _client.Dataflows.GetDataflow(WorkspaceId, dataflowId);
            using var reader = new StreamReader(stream);
            // Newtonsoft matches JSON property names to the classes below case-insensitively; if
            // the definition has no entities array, Entities is null.
            var df = JsonConvert.DeserializeObject<Dataflow>(reader.ReadToEnd());
            return df.Entities;
        }

        public async Task<IList<Entity>> GetEntitiesByDataflowAsync(Guid dataflowId, CancellationToken cancellationToken = default)
        {
            using var stream = await _client.Dataflows.GetDataflowAsync(WorkspaceId, dataflowId, cancellationToken).ConfigureAwait(false);
            using var reader = new StreamReader(stream);
            var df = JsonConvert.DeserializeObject<Dataflow>(reader.ReadToEnd());
            return df.Entities;
        }


        #region IDbConnection-ish members

        public Guid WorkspaceId { get; set; }
        public string ConnectionString
        {
            // Round-trips the workspace id as 32 hex digits in hyphen-separated groups; the setter
            // accepts any format the Guid constructor parses.
            get => WorkspaceId.ToString("D");
            set => WorkspaceId = new Guid(value);
        }
        public int ConnectionTimeout { get; } 
        string System.Data.IDbConnection.Database => WorkspaceId.ToString("D");
        public System.Data.ConnectionState State { get; private set; }

        public System.Data.IDbTransaction BeginTransaction()
            => throw new NotSupportedException();

        public System.Data.IDbTransaction BeginTransaction(System.Data.IsolationLevel il)
            => throw new NotSupportedException();

        /// <summary>
        /// Left empty: the workspace comes from WorkspaceId, and changing it goes through
        /// ConnectionString.
        /// </summary>
        public void ChangeDatabase(string databaseName)
        {
        }

        public void Close()
        {
            _client?.Dispose();
            _client = null;
        }

        public System.Data.IDbCommand CreateCommand()
            => throw new NotSupportedException();

        public void Dispose() => Close();

        public void Open()
        {
            // With no token, SafeSignIn runs an interactive sign-in for no particular user. A
            // cancelled sign-in and a failed one both surface as OperationCanceledException, and
            // the failure detail held in the result is not passed on.
            if (string.IsNullOrEmpty(AccessToken))
            {
                var result = PbiAuthenticationService.SafeSignIn(null);
                if (result.Success) AccessToken = PbiAuthenticationService.CurrentAccessToken;
                else throw new OperationCanceledException();
            }
            var credentials = new TokenCredentials(AccessToken);
            // The token is fixed into the client here, so changing AccessToken afterward has no
            // effect until the next Open.
            _client = new PowerBIClient(credentials);
        }

        public async Task OpenAsync(CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(AccessToken))
            {
                // Same steps as Open, but the sign-in is awaited and receives the caller's token,
                // so the caller can abandon it.
                var result = await PbiAuthenticationService.SafeSignInAsync(null, cancellationToken);
                if (result.Success) AccessToken = PbiAuthenticationService.CurrentAccessToken;
                else throw new OperationCanceledException();
            }
            var credentials = new TokenCredentials(AccessToken);
            _client = new PowerBIClient(credentials);
        }

        #endregion
    }

    /// <summary>
    /// Target shape for the deserialized dataflow definition; only these properties are read from
    /// the JSON and all others are ignored.
    /// </summary>
    internal class Dataflow
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public IList<Entity> Entities { get; set; }
    }

    internal class Entity
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public IList<EntityAttribute> Attributes { get; set; }
    }

    internal class EntityAttribute
    {
        public string Name { get; set; }

        public string DataType { get; set; }

        /// <summary>
        /// Only the exact lowercase string "decimal" gets scale 4: "decimal" maps to 4, while
        /// "Decimal" or "int64" map to 0.
        /// </summary>
        public SourceColumnInfo ToSourceColumn() => new SourceColumnInfo
        {
            Name = Name,
            DataType = DataType,
            NumericScale = DataType == "decimal" ? 4 : 0
        };
    }
}
