/*
 * Lists the dataflows in a Power BI workspace as catalogs, a dataflow's entities as tables, and an
 * entity's attributes as columns, behind the ISourceInfoProvider interface. Each listing method
 * builds a DataflowsConnection from the settings, opens it, queries it, and disposes it. The
 * connection keeps a workspace GUID and an access token, and it holds a PowerBIClient only between
 * Open and Close, so Open must come before any query. Entities and attributes come from the
 * dataflow definition JSON, which is deserialized into the small Dataflow, Entity and
 * EntityAttribute classes at the end.
 */
using Microsoft.PowerBI.Api;
using Microsoft.PowerBI.Api.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Immutable;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services
{
    internal class DataflowsInfoProvider : ISourceInfoProvider
    {

        /// <summary>
        /// Each API dataflow becomes a DataflowCatalog that keeps its ObjectId, so later calls can
        /// address the dataflow by GUID rather than by name.
        /// </summary>
        public System.Collections.Generic.IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            using var conn = GetConnection(settings);

            // Open creates the PowerBIClient, and every connection query calls through that
            // client.
            conn.Open();

            return conn.GetDataflows().Select(df => (DataCatalog)new DataflowCatalog(df.Name, df.ObjectId)).ToImmutableArray();
        }

        public async Task<System.Collections.Generic.IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            using var conn = GetConnection(settings);

            conn.Open();

            return (await conn.GetDataflowsAsync(cancellationToken).ConfigureAwait(false)).Select(df => (DataCatalog)new DataflowCatalog(df.Name, df.ObjectId)).ToImmutableArray();
        }

        public System.Collections.Generic.IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
        {
            using var conn = GetConnection(settings);
            conn.Open();

            // The catalog is read as the DataflowCatalog made by GetCatalogs to obtain the
            // dataflow Id, and an entity name that matches nothing yields an empty list.
            return conn.GetColumnsByDataflow((dataObject.Catalog as DataflowCatalog).Id, dataObject.Name);
        }

        public async Task<System.Collections.Generic.IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            using var conn = GetConnection(settings);
            conn.Open();

            return await conn.GetColumnsByDataflowAsync((dataObject.Catalog as DataflowCatalog).Id, dataObject.Name, cancellationToken);
        }

        /// <summary>
        /// The interface overload applies effectiveDatabaseName through WithDatabase and returns an
        /// unopened connection, so the caller must still call Open.
        /// </summary>
        IDbConnection ISourceInfoProvider.GetConnection(TableImportSettings settings, string effectiveDatabaseName)
            => GetConnection(settings.WithDatabase(effectiveDatabaseName));

        /// <summary>
        /// Construction parses the settings' workspace id with new Guid, so a malformed id throws a
        /// FormatException here, before any request is made.
        /// </summary>
        public DataflowsConnection GetConnection(TableImportSettings settings)
            => new DataflowsConnection(settings);

        public void GetSampleData(TableImportSettings settings, DataObject dataObject, DataTable dataTable)
        {
            throw new NotImplementedException();
        }

        public Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, DataTable dataTable, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            throw new NotImplementedException();
        }

        public async Task<System.Collections.Generic.IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            using var conn = GetConnection(settings);
            conn.Open();

            // Each entity becomes a DataObject bound to the given catalog and carrying only the
            // entity name.
            return (await conn.GetEntitiesByDataflowAsync((catalog as DataflowCatalog).Id, cancellationToken)).Select(e => new DataObject(catalog, e.Name)).ToImmutableArray();
        }
    }


    /// <summary>
    /// Carries the dataflow's GUID alongside its display name, because the entity lookups in
    /// DataflowsConnection take the GUID.
    /// </summary>
    internal class DataflowCatalog : DataCatalog
    {
        public Guid Id { get; }

        public DataflowCatalog(string name, Guid id) : base(name, DataCatalogType.Dataflow)
        {
            Id = id;
        }
    }


    /// <summary>
    /// Adapts PowerBIClient to IDbConnection so dataflows fit the same provider interface as
    /// database sources, and it throws NotSupportedException for commands and transactions.
    /// </summary>
    internal  class DataflowsConnection : IDbConnection
    {
        /// <summary>
        /// Null until Open is called, and set back to null by Close.
        /// </summary>
        PowerBIClient _client;

        public string AccessToken { get; set; }

        public DataflowsConnection(IPowerBIImportSettings settings)
        {
            AccessToken = settings.AccessToken;
            WorkspaceId = new Guid(settings.WorkspaceId);

        }

        public System.Collections.Generic.IList<SourceColumnInfo> GetColumnsByDataflow(Guid dataflowId, string entityName)
        {
            // The entity is matched with ordinal, case-sensitive ==, and the first match wins.
            var entity = GetEntitiesByDataflow(dataflowId).FirstOrDefault(e => e.Name == entityName);

            if (entity == null) return ImmutableArray<SourceColumnInfo>.Empty;

            return entity.Attributes.Select(a => a.ToSourceColumn()).ToImmutableArray();
        }

        public async Task<System.Collections.Generic.IList<SourceColumnInfo>> GetColumnsByDataflowAsync(Guid dataflowId, string entityName, CancellationToken cancellationToken = default)
        {
            var entity = (await GetEntitiesByDataflowAsync(dataflowId, cancellationToken)).FirstOrDefault(e => e.Name == entityName);

            if (entity == null) return ImmutableArray<SourceColumnInfo>.Empty;

            return entity.Attributes.Select(a => a.ToSourceColumn()).ToImmutableArray();
        }

        public System.Collections.Generic.IList<Microsoft.PowerBI.Api.Models.Dataflow> GetDataflows()
        {
            return _client.Dataflows.GetDataflows(WorkspaceId).Value;
        }

        public async Task<System.Collections.Generic.IList<Microsoft.PowerBI.Api.Models.Dataflow>> GetDataflowsAsync(CancellationToken cancellationToken = default)
        {
            return (await _client.Dataflows.GetDataflowsAsync(WorkspaceId, cancellationToken).ConfigureAwait(false)).Value;
        }

        public System.Collections.Generic.IList<Entity> GetEntitiesByDataflow(Guid dataflowId)
        {
            // The stream holds the dataflow definition JSON and is read to the end before
            // deserializing. Dataflow here binds to the class in this namespace, because that
            // class takes precedence over the imported model of the same name, which is why the
            // methods above spell out the model type.
            using var dfStream = _client.Dataflows.GetDataflow(WorkspaceId, dataflowId);
            using var sr = new StreamReader(dfStream);
            var text = sr.ReadToEnd();
            var df = JsonConvert.DeserializeObject<Dataflow>(text);
            return df.Entities;
        }

        public async Task<System.Collections.Generic.IList<Entity>> GetEntitiesByDataflowAsync(Guid dataflowId, CancellationToken cancellationToken = default)
        {
            using var dfStream = await _client.Dataflows.GetDataflowAsync(WorkspaceId, dataflowId, cancellationToken).ConfigureAwait(false);

            using var sr = new StreamReader(dfStream);
            var text = sr.ReadToEnd();
            var df = JsonConvert.DeserializeObject<Dataflow>(text);
            return df.Entities;
        }

        public Guid WorkspaceId { get; set; }

        public string ConnectionString { 
            // The connection string is just the workspace GUID in "D" form, for example
            // 00000000-0000-0000-0000-000000000000, and setting it parses the value back.
            get => WorkspaceId.ToString("D"); 
            set => WorkspaceId = new Guid(value); 
        }

        public int ConnectionTimeout { get; }
        /// <summary>
        /// The database name is the same workspace GUID text.
        /// </summary>
        string IDbConnection.Database => WorkspaceId.ToString("D");

        public ConnectionState State { get; private set; }

        public IDbTransaction BeginTransaction() { throw new System.NotSupportedException(); }
       
        public IDbTransaction BeginTransaction(IsolationLevel il) { throw new System.NotSupportedException(); }

        /// <summary>
        /// This does nothing, because the workspace is chosen by WorkspaceId.
        /// </summary>
        public void ChangeDatabase(string databaseName) { }
       
        /// <summary>
        /// Close disposes the client and clears it, and Dispose also routes here.
        /// </summary>
        public void Close()
        {
            _client.Dispose();
            _client = null;
        }
        
        public IDbCommand CreateCommand() { throw new System.NotSupportedException(); }
        
        public void Dispose() => Close();

        /// <summary>
        /// The access token is wrapped as TokenCredentials, and each Open creates a new client.
        /// </summary>
        public void Open()
        {
            var creds = new Microsoft.Rest.TokenCredentials(AccessToken);
            _client = new PowerBIClient(creds);
        }
    }

    /// <summary>
    /// Mirrors only the parts of the definition JSON that are read. Newtonsoft matches property
    /// names case-insensitively and ignores any other members.
    /// </summary>
    internal class Dataflow
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public System.Collections.Generic.IList<Entity> Entities { get; set; }
    }

    internal class Entity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public System.Collections.Generic.IList<EntityAttribute> Attributes { get; set; }
    }

    internal class EntityAttribute
    {
        public string Name { get; set; }
        public string DataType { get; set; }

        /// <summary>
        /// The data type text passes through unchanged. Only an exact "decimal" gets NumericScale
        /// 4, so "Decimal" or "int" get 0.
        /// </summary>
        public SourceColumnInfo ToSourceColumn()
        {
            var sourceColumn = new SourceColumnInfo
            {
                Name = Name,
                DataType = DataType,
                NumericScale = DataType == "decimal" ? 4 : 0,
            };

            return sourceColumn;
        }
    }
}
