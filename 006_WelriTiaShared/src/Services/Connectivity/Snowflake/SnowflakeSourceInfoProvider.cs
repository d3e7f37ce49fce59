/*
 * Reads Snowflake catalogs, tables, views, columns and sample rows through the Snowflake .NET
 * client. Each async interface method wraps a synchronous worker in Task.Run. Each worker opens
 * its own connection from BuildConnectionString, runs one statement and disposes everything.
 * Object names are put into SQL text as double-quoted identifiers through QuoteIdentifier. Schema
 * and table names compared as string values go through EscapeLiteral. The one exception to this
 * pattern is GetOpenConnectionAsync, which hands an already open connection to the caller, who
 * must dispose it.
 */
namespace WelriTia.Shared.Services.Connectivity.Snowflake
{
    using global::Snowflake.Data.Client;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    internal class SnowflakeSourceInfoProvider : IAsyncSourceInfoProvider
    {
        // Snowflake ODBC driver documentation online: https://docs.snowflake.com/en/user-guide/odbc-configure#setting-connection-configuration-options
        public async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
            => await Task.Run(() => GetCatalogs(settings)).ConfigureAwait(false);
        public async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
            => await Task.Run(() => GetTablesAndViews(settings, catalog)).ConfigureAwait(false);
        public async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
            => await Task.Run(() => GetColumns(settings, dataObject)).ConfigureAwait(false);
        public async Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, SampleData sampleData, CancellationToken cancellationToken)
            => await Task.Run(() => GetSampleData(settings, dataObject, sampleData)).ConfigureAwait(false);
        /// <summary>
        /// The connection is returned open and is not disposed here, so the caller owns it.
        /// effectiveDatabaseName ends up as the db parameter when it is not empty.
        /// </summary>
        public async Task<IDbConnection> GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabaseName, CancellationToken cancellationToken)
        {
            var connection = GetConnection(settings, effectiveDatabaseName);
            await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
            return connection;
        }

        /// <summary>
        /// Runs SHOW DATABASES and takes the value of the column called name from each row. This
        /// gives one database-type catalog per database the login can see.
        /// </summary>
        private IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            using var connection = GetConnection(settings);
            connection.Open();
            using var cmd = connection.CreateCommand();
            cmd.CommandText = "SHOW DATABASES";
            using var reader = cmd.ExecuteReader();
            var result = new List<DataCatalog>();
            while (reader.Read())
            {
                var ordinal = reader.GetOrdinal("name");
                result.Add(new DataCatalog(reader.GetString(ordinal), DataCatalogType.Database));
            }
            return result;
        }

        /// <summary>
        /// The catalog is named in a three-part information_schema path, so this works even when
        /// the connection string names some other database, or none at all.
        /// </summary>
        private IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            using var connection = GetConnection(settings);
            connection.Open();
            using var cmd = connection.CreateCommand();
            cmd.CommandText = "SELECT table_schema, table_name, table_type FROM " + QuoteIdentifier(catalog.Name) + ".information_Schema.tables";
            using var reader = cmd.ExecuteReader();
            var result = new List<DataObject>();
            while (reader.Read())
            {
                result.Add(new DataObject(catalog, reader.GetString(0), reader.GetString(1), reader.GetString(2)));
            }
            return result;
        }

        /// <summary>
        /// Columns are filtered by schema and table name as string literals. A NULL comment becomes
        /// a null Description, and a NULL NUMERIC_SCALE becomes 0.
        /// </summary>
        private IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
        {
            using var connection = GetConnection(settings);
            connection.Open();
            using var cmd = connection.CreateCommand();
            cmd.CommandText = $"SELECT COLUMN_NAME, DATA_TYPE, COMMENT, NUMERIC_SCALE FROM {QuoteIdentifier(dataObject.Catalog.Name)}.information_Schema.columns WHERE TABLE_SCHEMA = '{EscapeLiteral(dataObject.Schema)}' AND TABLE_NAME = '{EscapeLiteral(dataObject.Name)}'";
            using var reader = cmd.ExecuteReader();
            var columns = new List<SourceColumnInfo>();
            while (reader.Read())
            {
                columns.Add(new SourceColumnInfo
                {
                    Name = reader.GetString(0),
                    DataType = reader.GetString(1),
                    Description = reader.IsDBNull(2) ? null : reader.GetString(2),
                    NumericScale = reader.IsDBNull(3) ? 0 : reader.GetInt32(3)
                });
            }
            return columns;
        }

        /// <summary>
        /// Doubles backslashes, then doubles single quotes. For example, O'Br\n becomes O''Br\\n. A
        /// null input stays null, because the ?. operator skips the whole chain.
        /// </summary>
        private static string EscapeLiteral(string value) => value?.Replace("\\", "\\\\").Replace("'", "''");

        /// <summary>
        /// Wraps the name in double quotes and doubles any inner double quote. For example, my"db
        /// becomes "my""db". A null name becomes the empty identifier "".
        /// </summary>
        private static string QuoteIdentifier(string name) => "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";

        private SnowflakeDbConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            return new SnowflakeDbConnection()
            {
                ConnectionString = BuildConnectionString(settings, effectiveDatabase)
            };
        }

        /// <summary>
        /// The authenticator option decides two keys. OAuth puts UserId under token instead of
        /// user. KeyPair puts Password under private_key_pwd instead of password. When the server
        /// value has a dot, account is set to its first label, so a.b.c gives account a, while host
        /// keeps the full value. Every option except private_key_file is then added raw as
        /// key=value, including authenticator itself. Last comes db, which is effectiveDatabase if
        /// it is not empty and otherwise settings.Database. Empty parts are dropped before the
        /// parts are joined with semicolons.
        /// </summary>
        internal static string BuildConnectionString(TableImportSettings settings, string effectiveDatabase = null)
        {
            var authenticator = settings.Options.TryGetValue("authenticator", out var auth) ? SnowflakeAuthenticatorExtension.ToEnum(auth) : SnowflakeAuthenticator.DefaultSnowflake;
            var snowflakeCsb = new DbConnectionStringBuilder();
            if (settings.Server is not null && settings.Server.Contains('.'))
            {
                // SQL-ODBC doesn't really want the full server name including account.snowflakecomputing.com, so we remove it here, if it's specified
                snowflakeCsb["account"] = settings.Server.Split('.')[0];
            }
            snowflakeCsb["host"] = settings.Server ?? string.Empty;
            snowflakeCsb[authenticator == SnowflakeAuthenticator.OAuth ? "token" : "user"] = settings.UserId ?? string.Empty;

            // Handle private_key_file separately - don't encode it, just set it directly
            if (settings.Options.TryGetValue("private_key_file", out string privateKeyFile) && !string.IsNullOrEmpty(privateKeyFile))
            {
                snowflakeCsb["private_key_file"] = privateKeyFile;
            }
            if (!string.IsNullOrEmpty(settings.Password))
            {
                snowflakeCsb[authenticator == SnowflakeAuthenticator.KeyPair ? "private_key_pwd" : "password"] = settings.Password;
            }

            var connParams = new List<string>() { snowflakeCsb.ConnectionString };
            connParams.AddRange(settings.Options.Where(kvp => kvp.Key != "private_key_file").Select(kvp => kvp.Key + "=" + kvp.Value));

            var catalog = string.IsNullOrEmpty(effectiveDatabase) ? settings.Database : effectiveDatabase;
            if (!string.IsNullOrEmpty(catalog)) connParams.Add("db=" + catalog);

            return string.Join(";", connParams.Where(p => !string.IsNullOrEmpty(p)));
        }
        /// <summary>
        /// Loads at most 100 rows of the object, named by its fully quoted catalog.schema.name,
        /// into sampleData through its Load method.
        /// </summary>
        private void GetSampleData(TableImportSettings settings, DataObject dataObject, SampleData sampleData)
        {
            using var connection = GetConnection(settings);
            connection.Open();
            using var cmd = connection.CreateCommand();
            cmd.CommandText = $"select * from {QuoteIdentifier(dataObject.Catalog.Name)}.{QuoteIdentifier(dataObject.Schema)}.{QuoteIdentifier(dataObject.Name)} limit 100";
            using var reader = cmd.ExecuteReader();
            sampleData.Load(reader);
        }
    }
}
