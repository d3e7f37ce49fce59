/*
 * Picks a source-info provider by server type and forwards catalog, table, sample-data, column and
 * connection requests to it. It also turns a model's data source into TableImportSettings. A
 * provider connection string is parsed and split into SQL, Oracle or OLE DB settings. A structured
 * tds source becomes SQL settings. An implicit source copies its server type, connection, database
 * and options. UpdateSourceFromImportSettings works the other way, rewriting a provider data
 * source's connection string from the settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using M.Analyzer;
using Microsoft.Data.SqlClient;
using WelriTia.Shared.Infrastructure;
using WelriTia.Shared.Services.Connectivity;
using WelriTia.Shared.Services.Connectivity.Databricks;
using WelriTia.Shared.Services.Connectivity.Dataflows;
using WelriTia.Shared.Services.Connectivity.Odbc;
using WelriTia.Shared.Services.Connectivity.OleDb;
using WelriTia.Shared.Services.Connectivity.Oracle;
using WelriTia.Shared.Services.Connectivity.Snowflake;
using WelriTia.Shared.Services.Connectivity.Sql;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Reads a source through the provider of its server type, and turns the model's data sources
    /// into import settings and back.
    /// </summary>
    internal class TableImportService : ITableImportService
    {
        private readonly IPreferencesProvider preferences;
        private readonly ITelemetry telemetry;
        private readonly IAzureTokenProvider tokenProvider;

        /// <summary>
        /// The three dependencies are kept only to hand to providers. SQL/OneLake and Databricks
        /// take all three, Dataflow takes the preferences and token provider, and Odbc takes
        /// telemetry.
        /// </summary>
        public TableImportService(IPreferencesProvider preferences, ITelemetry telemetry, IAzureTokenProvider tokenProvider)
        {
            this.preferences = preferences;
            this.telemetry = telemetry;
            this.tokenProvider = tokenProvider;
        }

        /// <summary>
        /// A OneLake item (lakehouse or warehouse) is read through its SQL endpoint.
        /// </summary>
        public IAsyncSourceInfoProvider GetInfoProvider(ServerType serverType) => serverType switch
        {
            ServerType.Sql or ServerType.OneLake => new SqlSourceInfoProvider(preferences, telemetry, tokenProvider),
            ServerType.OleDb => new OleDbSourceInfoProvider(),
            ServerType.Oracle => new OracleSourceInfoProvider(),
            ServerType.Snowflake => new SnowflakeSourceInfoProvider(),
            ServerType.Odbc => new OdbcSourceInfoProvider(telemetry),
            ServerType.Databricks => new DatabricksInfoProvider(preferences, telemetry, tokenProvider),
            ServerType.Dataflow => new DataflowsInfoProvider(preferences, tokenProvider),
            _ => throw new NotSupportedException($"Tables cannot be imported from {serverType} sources.")
        };

        /// <summary>
        /// Each forwarding call builds a new provider from settings.ServerType, so no provider
        /// instance is shared between calls. A server type with no provider throws
        /// NotSupportedException before any work is done.
        /// </summary>
        public Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken) =>
            GetInfoProvider(settings.ServerType).GetCatalogsAsync(settings, cancellationToken);

        public Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken) =>
            GetInfoProvider(settings.ServerType).GetTablesAndViewsAsync(settings, catalog, cancellationToken);

        public Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, SampleData sampleData, CancellationToken cancellationToken) =>
            GetInfoProvider(settings.ServerType).GetSampleDataAsync(settings, dataObject, sampleData, cancellationToken);

        public Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken) =>
            GetInfoProvider(settings.ServerType).GetColumnsAsync(settings, dataObject, cancellationToken);

        public Task<IDbConnection> GetOpenConnectionAsync(TableImportSettings connectionSettings, string effectiveDatabase = null, CancellationToken cancellationToken = default) =>
            GetInfoProvider(connectionSettings.ServerType).GetOpenConnectionAsync(connectionSettings, effectiveDatabase, cancellationToken);

        /// <summary>
        /// A provider data source with a connection string, or a structured one that names a SQL
        /// Server (tds) address.
        /// </summary>
        public bool CanImportFromSource(DataSource dataSource) => dataSource switch
        {
            ProviderDataSource p => !string.IsNullOrEmpty(p.ConnectionString),
            StructuredDataSource s => s.Protocol == "tds" && !string.IsNullOrEmpty(s.Server),
            _ => false
        };

        public TableImportSettings GetImportSettingsFromSource(VirtualDataSource dataSource)
        {
            // Only an explicit source that passes CanImportFromSource yields settings, or an
            // implicit source when there is no explicit one. Anything else gives null, including
            // an explicit provider source with an empty connection string. Implicit options are
            // copied into a new case-insensitive dictionary, and a source without options gets an
            // empty one.
            var settings = dataSource.ExplicitDataSource switch
            {
                ProviderDataSource p when CanImportFromSource(p) => FromProviderConnectionString(p.ConnectionString, p.Provider),
                StructuredDataSource s when CanImportFromSource(s) => new TableImportSettings { ServerType = ServerType.Sql, Server = s.Server, Database = s.Database },
                null when dataSource.ImplicitDataSource is { } implicitSource => new TableImportSettings
                {
                    ServerType = implicitSource.ServerType,
                    Server = implicitSource.Connection,
                    Database = implicitSource.Database,
                    Options = new(implicitSource.Options?.GetProviderOptions() ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase)
                },
                _ => null
            };
            // The settings keep a reference to the source they were made from; this step is
            // skipped when no settings were made.
            if (settings != null) settings.VirtualDataSource = dataSource;
            return settings;
        }

        /// <summary>
        /// SQL Server providers (SQL Native Client, MSOLEDBSQL, SqlClient) give SQL settings, the
        /// Oracle provider Oracle settings, and any other provider OLE DB settings.
        /// </summary>
        private static TableImportSettings FromProviderConnectionString(string connectionString, string provider)
        {
            // DbConnectionStringBuilder matches keys case-insensitively, so a key written as
            // provider or PROVIDER is found by the lookups below.
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            // A Provider key inside the connection string wins over the data source's Provider
            // property. When neither is present, the empty string sends the source down the SQL
            // path.
            provider = builder.Get("Provider") ?? provider ?? string.Empty;
            // Removing Provider keeps it out of the SqlConnectionStringBuilder, which rejects
            // keywords it does not support, and out of the OLE DB options.
            builder.Remove("Provider");

            // Example: Provider=MSOLEDBSQL.1 contains MSOLEDBSQL and takes the SQL path.
            // Provider=OraOLEDB.Oracle matches none of these and becomes Oracle settings below,
            // while any other provider becomes OLE DB settings.
            if (provider.Length == 0 || provider.IndexOf("SQLNCLI", StringComparison.OrdinalIgnoreCase) >= 0
                || provider.IndexOf("MSOLEDBSQL", StringComparison.OrdinalIgnoreCase) >= 0 || provider.IndexOf("SqlClient", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // The existing Integrated Security entry is replaced with the value true before
                // the string is parsed as a SQL connection string.
                if (builder.UsesIntegratedSecurity()) { builder.Remove("Integrated Security"); builder["Integrated Security"] = true; }
                return new SqlConnectionStringBuilder(builder.ConnectionString).GetTableImportSettings();
            }

            var settings = new TableImportSettings
            {
                ServerType = provider.IndexOf("OraOLEDB", StringComparison.OrdinalIgnoreCase) >= 0 ? ServerType.Oracle : ServerType.OleDb,
                Provider = provider,
                Server = builder.Get("Data Source"),
                Database = builder.Get("Initial Catalog"),
                UserId = builder.Get("User ID"),
                Password = builder.Get("Password")
            };
            // The four keys already copied into named members are dropped, so only the remaining
            // keys, such as Persist Security Info, land in Options.
            foreach (var key in new[] { "Data Source", "Initial Catalog", "User ID", "Password" }) builder.Remove(key);
            foreach (string key in builder.Keys) settings.Options[key] = builder.Get(key);
            return settings;
        }

        /// <summary>
        /// Writes the connection of the settings to a provider data source. Structured and implicit
        /// sources keep their connection in M, so their settings are only kept with the user options.
        /// </summary>
        public void UpdateSourceFromImportSettings(VirtualDataSource source, TableImportSettings settings)
        {
            // Only provider data sources are rewritten; structured and implicit sources are
            // returned from unchanged.
            if (source.ExplicitDataSource is not ProviderDataSource provider) return;
            // A SQL source keeps its own provider, or MSOLEDBSQL when it has none, so an empty
            // provider gives a string that starts with Provider=MSOLEDBSQL; followed by the SQL
            // connection string. Oracle and every other server type use their own string builders.
            provider.ConnectionString = settings.ServerType switch
            {
                ServerType.Sql => "Provider=" + (string.IsNullOrEmpty(provider.Provider) ? "MSOLEDBSQL" : provider.Provider) + ";" + settings.GetSqlConnectionString(),
                ServerType.Oracle => settings.GetOracleConnectionString(),
                _ => settings.GetOleDbConnectionString()
            };
        }
    }
}
