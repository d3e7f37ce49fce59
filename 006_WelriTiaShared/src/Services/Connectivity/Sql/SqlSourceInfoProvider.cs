/*
 * Serves SQL Server catalogs, tables, views, columns and sample data. Each call opens a fresh
 * SqlConnection through GetOpenConnectionAsync, hands it to the matching SqlConnectionExtensions
 * method, and disposes it afterwards. Connections for interactive Azure AD logins carry an access
 * token fetched from the token provider, in place of credentials in the connection string. A
 * single-slot semaphore makes connection setup one at a time per instance, and any failure while
 * opening is sent to telemetry before it is rethrown.
 */
namespace WelriTia.Shared.Services.Connectivity.Sql
{
    using Azure.Core;
    using Microsoft.Data.SqlClient;
    using WelriTia.Shared.Infrastructure;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading;
    using System.Threading.Tasks;

    internal class SqlSourceInfoProvider : IAsyncSourceInfoProvider
    {
        private readonly ITelemetry _telemetry;
        private readonly IAzureTokenProvider _tokenProvider;
        /// <summary>
        /// The initial and maximum counts of 1 let only one caller at a time get a token and open a
        /// connection on this instance. Queries that run after the open are not covered by the
        /// semaphore.
        /// </summary>
        private readonly SemaphoreSlim _connectionSemaphore = new SemaphoreSlim(1, 1);

        public SqlSourceInfoProvider(IPreferencesProvider preferences, ITelemetry telemetry, IAzureTokenProvider tokenProvider)
        {
            _telemetry = telemetry;
            _tokenProvider = tokenProvider;
        }

        /// <summary>
        /// The explicit interface method forwards to the public method, which returns the concrete
        /// SqlConnection, and hands it back as IDbConnection. The caller disposes it.
        /// </summary>
        async Task<IDbConnection> IAsyncSourceInfoProvider.GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabaseName, CancellationToken cancellationToken)
            => await GetOpenConnectionAsync(settings, effectiveDatabaseName, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// Opens with no effective database, so the connection uses whatever database the settings
        /// name. It then lists every database except master, msdb, model and tempdb.
        /// </summary>
        public async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            using var sqlConnection = await GetOpenConnectionAsync(settings, null, cancellationToken).ConfigureAwait(false);

            var result = new List<DataCatalog>();
            var cmd = sqlConnection.CreateCommand();
            cmd.CommandText = "SELECT [name] FROM sys.databases WHERE NOT [name] IN ('master','msdb','model','tempdb')";
            using var reader = await cmd.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            while (reader.Read())
            {
                result.Add(new DataCatalog(reader.GetString(0), DataCatalogType.Database));
            }
            return result;
        }
        /// <summary>
        /// Opens the connection on the object's own catalog, because the column query in the
        /// extension method resolves schema and name only inside the current database.
        /// </summary>
        public async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            using var sqlConnection = await GetOpenConnectionAsync(settings, dataObject.Catalog.Name, cancellationToken).ConfigureAwait(false);
            return await sqlConnection.GetColumnsAsync(dataObject, cancellationToken).ConfigureAwait(false);
        }
        public async Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, SampleData sampleData, CancellationToken cancellationToken)
        {
            using var sqlConnection = await GetOpenConnectionAsync(settings, dataObject.Catalog.Name, cancellationToken).ConfigureAwait(false);
            await sqlConnection.GetSampleDataAsync(dataObject, sampleData, cancellationToken).ConfigureAwait(false);
        }
        public async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            using var sqlConnection = await GetOpenConnectionAsync(settings, catalog.Name, cancellationToken).ConfigureAwait(false);
            return await sqlConnection.GetTablesAndViewsAsync(catalog, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// For AadInteractive, a token is fetched for UserId. Authentication, User ID and Password
        /// are then stripped from the builder, because SqlClient rejects an access token that is
        /// combined with those keywords. Every other auth mode uses the settings' connection string
        /// as it is.
        /// </summary>
        private async Task<SqlConnection> GetConnectionAsync(TableImportSettings settings, string effectiveDatabase = null, CancellationToken cancellationToken = default)
        {
            if (settings.Authentication == AuthMode.AadInteractive)
            {
                var token = await _tokenProvider.GetSqlEndpointTokenAsync(settings.UserId, cancellationToken).ConfigureAwait(false);
                var builder = settings.GetSqlConnectionStringBuilder(effectiveDatabase);
                // Remove the authentication and user settings from the connection string
                builder.Remove("Authentication");
                builder.Remove("User ID");
                builder.Remove("Password");

                return new SqlConnection(builder.ConnectionString) { AccessToken = token.Token };
            }
            else
                return new SqlConnection(settings.GetSqlConnectionString(effectiveDatabase));
        }

        /// <summary>
        /// The release is in finally, so a failed token fetch, a failed open or a cancellation
        /// still frees the slot for the next caller. A cancelled WaitAsync throws before the try
        /// block and takes no slot.
        /// </summary>
        public async Task<SqlConnection> GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabase = null, CancellationToken cancellationToken = default)
        {
            await _connectionSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                var connection = await GetConnectionAsync(settings, effectiveDatabase, cancellationToken).ConfigureAwait(false);
                await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
                return connection;
            }
            catch (Exception ex)
            {
                // The exception is tagged with the auth mode, and then throw; rethrows it with its
                // stack trace intact, so the caller still sees the failure.
                _telemetry.TrackException(ex, $"SqlSourceInfoProvider:GetOpenConnectionAsync", new Dictionary<string, string>
                {
                    ["AuthMode"] = settings.Authentication.ToString()
                });
                throw;
            }
            finally
            {
                _connectionSemaphore.Release();
            }
        }
    }
}
