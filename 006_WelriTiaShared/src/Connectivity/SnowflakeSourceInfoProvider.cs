/*
 * Reads metadata and sample rows from Snowflake for table import: databases via SHOW DATABASES,
 * tables and views via information_schema, and columns and up to 100 sample rows for one object.
 * Every query method builds a connection string with GetConnection, opens the connection itself,
 * runs one command and disposes the connection, so no connection or state is shared between calls.
 * Each async variant runs its synchronous counterpart on the thread pool, and the cancellation
 * token is not passed into that work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using Snowflake.Data.Client;
using System.Threading;
using System.Data.Common;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Connectivity
{
    internal class SnowflakeSourceInfoProvider : ISourceInfoProvider
    {
        /// <summary>
        /// Interface callers get the same SnowflakeDbConnection that the public GetConnection
        /// builds, typed as IDbConnection.
        /// </summary>
        IDbConnection ISourceInfoProvider.GetConnection(TableImportSettings settings, string effectiveDatabaseName) => GetConnection(settings, effectiveDatabaseName);

        // Fetch Snowflake databases:
        public IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            // No effective database is given here, so the connection string gets a db entry only
            // when settings.Database is set.
            using (var conn = GetConnection(settings))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandText = "SHOW DATABASES";
                using (var reader = cmd.ExecuteReader())
                {
                    var result = new List<DataCatalog>();
                    while (reader.Read())
                    {
                        // The column is found by name rather than position, because only the
                        // "name" column of the SHOW DATABASES output is used.
                        int nameIx = reader.GetOrdinal("name");
                        result.Add(new DataCatalog(reader.GetString(nameIx), DataCatalogType.Database));
                    }
                    return result;
                }
            }
        }
        public async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            return await Task.Run(() => GetCatalogs(settings)).ConfigureAwait(false);
        }

        // Fetch tables and views in a Snowflake database:
        public IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            using (var conn = GetConnection(settings))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                // The database name is spliced into the SQL as a quoted identifier.
                cmd.CommandText = $"SELECT table_schema, table_name, table_type FROM {QuoteIdentifier(catalog.Name)}.information_Schema.tables";
                using (var reader = cmd.ExecuteReader())
                {
                    var result = new List<DataObject>();
                    while (reader.Read())
                    {
                        // Columns are read by position, so the order must match the SELECT list:
                        // schema, name, then table type.
                        result.Add(new DataObject(catalog, reader.GetString(0), reader.GetString(1), reader.GetString(2)));
                    }
                    return result;
                }
            }
        }
        public async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            return await Task.Run(() => GetTablesAndViews(settings, catalog)).ConfigureAwait(false);
        }

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside a single-quoted literal,
        /// e.g. O'Brien\x becomes O''Brien\\x; a null value stays null.
        /// </summary>
        private static string EscapeLiteral(string value) => value?.Replace("\\", "\\\\").Replace("'", "''");

        /// <summary>
        /// Wraps the name in double quotes and doubles any embedded double quote, so my"db becomes
        /// "my""db"; a null name throws.
        /// </summary>
        private static string QuoteIdentifier(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        public IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
        {
            using (var conn = GetConnection(settings))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                // Schema and table name go in as escaped string literals, while the database name
                // is spliced in as a quoted identifier.
                cmd.CommandText = $"SELECT COLUMN_NAME, DATA_TYPE, COMMENT, NUMERIC_SCALE FROM {QuoteIdentifier(dataObject.Catalog.Name)}.information_Schema.columns WHERE TABLE_SCHEMA = '{EscapeLiteral(dataObject.Schema)}' AND TABLE_NAME = '{EscapeLiteral(dataObject.Name)}'";
                using (var reader = cmd.ExecuteReader())
                {
                    var result = new List<SourceColumnInfo>();
                    while (reader.Read())
                    {
                        result.Add(new SourceColumnInfo()
                        {
                            Name = reader.GetString(0),
                            DataType = reader.GetString(1),
                            Description = reader.IsDBNull(2) ? null : reader.GetString(2),
                            NumericScale = reader.IsDBNull(3) ? 0 : reader.GetInt32(3)
                        });
                    }
                    return result;
                }
            }
        }

        public async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            return await Task.Run(()=>GetColumns(settings, dataObject)).ConfigureAwait(false);
        }

        public SnowflakeDbConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            var conn = new SnowflakeDbConnection();

            // Without an "authenticator" option the default authenticator is used.
            var authenticator = settings.Options.TryGetValue("authenticator", out var auth) ? auth.ToEnum() : SnowflakeAuthenticator.Default;
            // Every option, including authenticator, is appended as key=value, joined by ';'. An
            // '=' inside a value is doubled, so a value of a=b is written as a==b; keys are
            // written as they are.
            var optionsString = string.Join(";", settings.Options.Select(kvp => kvp.Key + "=" + kvp.Value.Replace("=", "==")));
            // Browser and the default case give the same string; only OAuth puts UserId into the
            // token entry instead of user.
            string authDetailsString = authenticator switch
            {
                SnowflakeAuthenticator.Browser => $"host={settings.Server};user={settings.UserId};{optionsString}",
                SnowflakeAuthenticator.OAuth => $"host={settings.Server};token={settings.UserId};{optionsString}",
                _ => $"host={settings.Server};user={settings.UserId};{optionsString}",
            };
            var connectionString = authDetailsString;
            // A server name containing a dot also yields an account entry from its first label, so
            // abc.def.ghi gives account=abc placed before the host entry.
            if (settings.Server.Contains(".")) connectionString = $"account={settings.Server.Split('.')[0]};" + connectionString;
            // The password is wrapped in double quotes with embedded double quotes doubled, so a
            // ';' inside it does not end the entry.
            if (!string.IsNullOrEmpty(settings.Password)) connectionString += ";password=\"" + settings.Password.Replace("\"", "\"\"") + "\"";
            // An effective database passed in takes priority over settings.Database. If both are
            // empty, no db entry is added.
            if (!string.IsNullOrEmpty(effectiveDatabase)) connectionString += ";db=" + effectiveDatabase;
            else if (!string.IsNullOrEmpty(settings.Database)) connectionString += ";db=" + settings.Database;

            // The connection is returned unopened, so the caller must open and dispose it.
            conn.ConnectionString = connectionString;
            return conn;
        }

        public void GetSampleData(TableImportSettings settings, DataObject dataObject, SampleData sampleData)
        {
            using (var conn = GetConnection(settings))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                // The identifiers are spliced in quoted, and the limit of 100 caps the size of
                // the sample.
                cmd.CommandText = $"select * from {QuoteIdentifier(dataObject.Catalog.Name)}.{QuoteIdentifier(dataObject.Schema)}.{QuoteIdentifier(dataObject.Name)} limit 100";
                using (var reader = cmd.ExecuteReader())
                {
                    // The reader is handed to SampleData while the connection is still open; both
                    // are disposed once Load returns.
                    sampleData.Load(reader);
                }
            }
        }

        public async Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, SampleData sampleData, CancellationToken cancellationToken)
        {
            await Task.Run(() => GetSampleData(settings, dataObject, sampleData)).ConfigureAwait(false);
        }
    }
}
