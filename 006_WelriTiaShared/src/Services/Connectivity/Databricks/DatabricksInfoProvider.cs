using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Infrastructure;
using WelriTia.Shared.Services.Connectivity.Odbc;
using WelriTia.TOMWrapper.Extensions;

namespace WelriTia.Shared.Services.Connectivity.Databricks
{
    internal class DatabricksInfoProvider : OdbcSourceInfoProvider, IAsyncSourceInfoProvider
    {
        private readonly IAzureTokenProvider _tokenProvider;

        /// <summary>
        /// Allows one connection to open at a time. A token fetch, and the retry that clears and
        /// refills settings.Password, cannot interleave across concurrent calls on shared settings.
        /// </summary>
        private readonly SemaphoreSlim _connectionSemaphore = new(1, 1);

        public DatabricksInfoProvider(IPreferencesProvider preferences, ITelemetry telemetry, IAzureTokenProvider tokenProvider) : base(telemetry)
        {
            _tokenProvider = tokenProvider;
        }

        public override async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            // A configured Database skips discovery on the server and yields exactly one catalog.
            if (!string.IsNullOrEmpty(settings.Database))
            {
                return new List<DataCatalog>(1) { new DataCatalog(settings.Database, DataCatalogType.Database) };
            }
            // Regular behavior -> Call base class:
            return await base.GetCatalogsAsync(settings, cancellationToken).ConfigureAwait(false);
        }

        public override async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            // Every schema is still fetched from the server. The schema filter applies afterwards.
            var objects = await base.GetTablesAndViewsAsync(settings, catalog, cancellationToken).ConfigureAwait(false);
            // If the user has specified which schema to use, filter the results on schema name:
            if (!string.IsNullOrEmpty(settings.Schema))
            {
                return objects.Where(o => o.Schema.EqualsI(settings.Schema)).ToList();
            }
            return objects;
        }

        private static string GetConnectionString(IDatabricksTableImportSettings settings, string effectiveDatabaseName)
        {
            var csb = BuildConnectionString(settings.Host, settings.HttpPath, settings.Auth, settings.Password, settings.UserId);

            if (!string.IsNullOrEmpty(settings.Database))
            {
                csb["Catalog"] = settings.Database;
            }

            // This comes after the settings.Database assignment on purpose, so a non-empty
            // effectiveDatabaseName wins when both are set.
            if (!string.IsNullOrEmpty(effectiveDatabaseName))
            {
                csb["Catalog"] = effectiveDatabaseName;
            }

            if (!string.IsNullOrEmpty(settings.Schema))
            {
                csb["Schema"] = settings.Schema;
            }
            return csb.ToString();
        }

        /// <summary>
        /// This connection string overrides all other ODBC "drivers" on the system, including ODBC proxies.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="httpPath"></param>
        /// <param name="auth"></param>
        /// <param name="password"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [Localizable(false)]
        internal static OdbcConnectionStringBuilder BuildConnectionString(string host, string httpPath, DatabricksAuthMode auth, string password, string userId = null)
        {
            var builder = new OdbcConnectionStringBuilder
            {
                // Use the latest driver:
                Driver = OdbcHelper.AvailableDatabricksOdbcDriver,
            };

            builder["Host"] = host;
            builder["Port"] = 443;
            builder["HTTPPath"] = httpPath;

            // **UserAgentEntry** is included as "additional user agent content" in the User Agent string used by the Databricks ODBC driver.
            // This string, being the content is used by Databricks for worload differentiation. Including our applications product
            // name and version here allow us to be easily differentiated from the range of other applications using the Databricks ODBC driver.
            // See https://en.wikipedia.org/wiki/User-Agent_header for more information about User Agent strings.
            builder["SSL"] = 1;                     // Enable SSL
            builder["ThriftTransport"] = 2;         // Standard mode
            builder["UserAgentEntry"] = DatabricksUserAgent.UserAgentEntry;


            // The three token modes all use AuthMech 11 and differ in Auth_Flow. The password
            // argument carries a different secret in each: Auth_AccessToken for AzureAD, PWD for
            // OAuth, and the client secret for ServicePrincipal, where userId is the client id.
            if (auth == DatabricksAuthMode.AzureAD)
            {
                builder["AuthMech"] = 11;
                builder["Auth_Flow"] = 0;               // AzureAD
                builder["Auth_AccessToken"] = password; // Your Databricks Personal Access Token or AAD token
            }
            else if (auth == DatabricksAuthMode.OAuth)
            {
                builder["AuthMech"] = 11;
                builder["Auth_Flow"] = 2;
                builder["PWD"] = password;              // Database Access Token
            }
            else if (auth == DatabricksAuthMode.ServicePrincipal)
            {
                builder["AuthMech"] = 11;
                builder["Auth_Flow"] = 1;               // AAD authentication
                builder["Auth_Client_ID"] = userId;    // The Databricks application's client ID
                builder["Auth_Client_Secret"] = password; // The Databricks application's client secret
            }
            else if (auth == DatabricksAuthMode.AccessToken)
            {
                builder["AuthMech"] = 3;              // Username/password authentication
                builder["UID"] = "token";              // Databricks requires username be "token" for PAT
                builder["PWD"] = password;              // Database Access Token
            }
            else
            {
                // This is the fallback for any other mode. UID is set only when a userId is given,
                // but PWD is always set, even to null.
                if (userId != null) { builder["UID"] = userId; };   // Deprecated
                builder["PWD"] = password;
            }
            return builder;

        }

        protected override OdbcConnection GetConnection(TableImportSettings settings, string effectiveDatabaseName)
        {
            if (
                (settings as IDatabricksTableImportSettings).Auth == DatabricksAuthMode.AzureAD &&
                string.IsNullOrEmpty(settings.Password))
            {
                // The synchronous path blocks on the async token fetch. The token is stored in
                // settings.Password, so later connections reuse it until it is cleared.
                var at = _tokenProvider.GetDatabricksTokenAsync().GetAwaiter().GetResult();
                settings.Password = at.Token;
            }
            return CreateConnection(settings, effectiveDatabaseName);
        }

        private OdbcConnection CreateConnection(TableImportSettings settings, string effectiveDatabaseName)
        {
            // Create the database connection:
            var conn = new OdbcConnection(GetConnectionString(settings, effectiveDatabaseName));

            // Connection Timeout:
            if (settings.Options.TryGetValue("connection timeout", out var connTimeout) ||
                settings.Options.TryGetValue("connectiontimeout", out connTimeout) ||
                settings.Options.TryGetValue("timeout", out connTimeout))
            {
                if (int.TryParse(connTimeout, out var connectionTimeout))
                {
                    conn.ConnectionTimeout = connectionTimeout;
                }
            }
            return conn;
        }

        private async Task<OdbcConnection> GetConnectionAsync(TableImportSettings settings, string effectiveDatabaseName)
        {
            // The driver check runs first, so a missing driver fails before any token is
            // requested.
            if (!OdbcHelper.IsDatabricksOdbcAvailable()) { throw new InvalidOperationException("Unable to establish connection to Databricks SQL Endpoint when the Simba Spark ODBC Driver is not installed."); }

            if (
                (settings as IDatabricksTableImportSettings).Auth == DatabricksAuthMode.AzureAD &&
                string.IsNullOrEmpty(settings.Password))
            {
                var at = await _tokenProvider.GetDatabricksTokenAsync().ConfigureAwait(false);
                settings.Password = at.Token;
            }

            return CreateConnection(settings, effectiveDatabaseName);
        }

        public override async Task<OdbcConnection> GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabaseName, CancellationToken cancellationToken)
        {
            // WaitAsync sits outside the try. Cancellation while waiting throws without reaching
            // the Release in finally, which matches the semaphore never having been acquired.
            await _connectionSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {

                var connection = await GetConnectionAsync(settings, effectiveDatabaseName).ConfigureAwait(false);
                try
                {
                    await connection.OpenAsync(cancellationToken);
                }
                catch (Exception ex)
                {
                    // The retry happens only once, only for AzureAD, and only when the message
                    // mentions expiry. A failure on the second open propagates to the caller.
                    if ((settings as IDatabricksTableImportSettings).Auth == DatabricksAuthMode.AzureAD &&
                        ex.Message.Contains("expired", StringComparison.OrdinalIgnoreCase))
                    {
                        _telemetry.TrackException(ex, nameof(DatabricksInfoProvider) + ":" + nameof(GetOpenConnectionAsync) + ":TokenExpiredRetry");
                        // If the token expired, try to acquire a new token and retry
                        settings.Password = null;
                        // Password was cleared on the line above, so GetConnectionAsync requests a
                        // fresh token instead of reusing the expired one.
                        connection = await GetConnectionAsync(settings, effectiveDatabaseName).ConfigureAwait(false);
                        await connection.OpenAsync(cancellationToken);
                    }
                    else
                    {
                        throw;
                    }
                }

                return connection;
            }
            finally
            {
                _connectionSemaphore.Release();
            }
        }
    }

    [Localizable(false)]
    internal static class DatabricksUserAgent
    {
        private const string ProductIdentifier = "AlleLia_GarvoTix";

        // Databricks expects an "X.Y" version in the UserAgentEntry. For major version 3 the
        // minor and build numbers are used; otherwise the major and minor numbers.
        // See: https://learn.microsoft.com/en-us/azure/databricks/integrations/partners#databricks-odbc-driver
        //      https://learn.microsoft.com/en-us/azure/databricks/dev-tools/user-agent
        private static readonly string _userAgentEntry = Compose(typeof(DatabricksUserAgent).Assembly.GetName().Version);

        internal static string UserAgentEntry => _userAgentEntry;

        internal static string Compose(Version version)
        {
            ArgumentNullException.ThrowIfNull(version);

            var (major, minor) = version.Major == 3 ? (version.Minor, version.Build) : (version.Major, version.Minor);

            if (major < 0 || minor < 0)
            {
                return ProductIdentifier;
            }
            return $"{ProductIdentifier}/{major}.{minor}";
        }
    }
}
