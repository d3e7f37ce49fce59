/*
 * Lists Snowflake databases, tables, views and columns, and loads sample rows, using SHOW
 * DATABASES and each database's information_schema views. Every method opens its own connection
 * through GetConnection and disposes it, so no state is kept between calls. Each asynchronous
 * method runs its synchronous counterpart on a thread-pool task. GetConnection turns the import
 * settings and their free-form options into a Snowflake connection string. Names placed in SQL
 * text go through QuoteIdentifier, while filter values are bound as command parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services
{
    internal class SnowflakeSourceInfoProvider : ISourceInfoProvider
    {
        /// <summary>
        /// Explicit interface member that returns the typed Snowflake connection as IDbConnection.
        /// </summary>
        IDbConnection ISourceInfoProvider.GetConnection(TableImportSettings settings, string effectiveDatabaseName) => GetConnection(settings, effectiveDatabaseName);

        public IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            using (var conn = GetConnection(settings))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandText = "SHOW DATABASES";
                using (var dataReader = cmd.ExecuteReader())
                {
                    var l = new List<DataCatalog>();
                    while (dataReader.Read()) {
                        // The column is looked up by name rather than position, so the column
                        // order of the SHOW DATABASES output does not matter. It is resolved again
                        // on every row.
                        var ordinal = dataReader.GetOrdinal("name");
                        l.Add(new DataCatalog(dataReader.GetString(ordinal), DataCatalogType.Database));
                    }
                    return l;
                }
            }
        }

        public async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            // Runs GetCatalogs on a thread-pool task, so the blocking connection and query stay
            // off the caller's thread.
            return await Task.Run(() => GetCatalogs(settings)).ConfigureAwait(false);
        }

        public IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            using (var conn = GetConnection(settings))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                // The catalog name is placed in the SQL text as a quoted identifier.
                cmd.CommandText = $"SELECT table_schema, table_name, table_type FROM {QuoteIdentifier(catalog.Name)}.information_Schema.tables";
                using (var dataReader = cmd.ExecuteReader())
                {
                    var l = new List<DataObject>();
                    while (dataReader.Read())
                    {
                        // Fields are read by position in SELECT order: schema, name, type. There
                        // is no filter on table_type, so every row of the tables view is listed.
                        l.Add(new DataObject(catalog, dataReader.GetString(0), dataReader.GetString(1), dataReader.GetString(2)));
                    }
                    return l;
                }
            }
        }

        public async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            return await Task.Run(() => GetTablesAndViews(settings, catalog)).ConfigureAwait(false);
        }

        public IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
        {
            using (var conn = GetConnection(settings))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                // The database is part of the view path, so it has to be quoted into the text.
                // Schema and table name are bound to the two positional ? markers.
                cmd.CommandText = $"SELECT COLUMN_NAME, DATA_TYPE, COMMENT, NUMERIC_SCALE FROM {QuoteIdentifier(dataObject.Catalog.Name)}.information_Schema.columns WHERE TABLE_SCHEMA = ? AND TABLE_NAME = ?";
                // Parameters are added in the order of the ? markers and are named by their
                // position.
                AddParameter(cmd, "1", dataObject.Schema);
                AddParameter(cmd, "2", dataObject.Name);
                using (var dataReader = cmd.ExecuteReader())
                {
                    var l = new List<SourceColumnInfo>();
                    while (dataReader.Read())
                    {
                        // Comment and numeric scale may be null. A missing comment becomes null,
                        // and a missing scale becomes 0, so columns whose scale is null report 0.
                        l.Add(new SourceColumnInfo {
                            Name = dataReader.GetString(0), 
                            DataType = dataReader.GetString(1), 
                            Description = dataReader.IsDBNull(2) ? null : dataReader.GetString(2),
                            NumericScale = dataReader.IsDBNull(3) ? 0 : dataReader.GetInt32(3)
                        });
                    }
                    return l;
                }
            }
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles any embedded quote, so a"b becomes "a""b".
        /// The result is read as one identifier with its exact case.
        /// </summary>
        private static string QuoteIdentifier(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        private static void AddParameter(IDbCommand cmd, string name, string value)
        {
            var parameter = cmd.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = DbType.String;
            // A null string is bound as DBNull.Value, the ADO.NET form of SQL NULL.
            parameter.Value = (object)value ?? DBNull.Value;
            cmd.Parameters.Add(parameter);
        }

        public async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            return await Task.Run(() => GetColumns(settings, dataObject)).ConfigureAwait(false);
        }

        public Snowflake.Data.Client.SnowflakeDbConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            var conn = new Snowflake.Data.Client.SnowflakeDbConnection();

            // The authenticator option picks the form of the connection string. When it is absent,
            // the default Snowflake authenticator is assumed.
            var authAuthenticator = settings.Options.TryGetValue("authenticator", out var v) ? v.ToEnum() : SnowflakeAuthenticator.Snowflake;

            // Every option, authenticator included, is passed through as key=value and joined with
            // semicolons. An equals sign inside a value is doubled, so key k with value a=b
            // becomes k=a==b.
            var remainingOptions = string.Join(";", settings.Options.Select(kvp => kvp.Key + "="+kvp.Value.Replace("=", "==")));

            // For OAuth the UserId field is sent as the token, while Browser and any other
            // authenticator send it as user. Server is sent as host in every case.
            var baseConnString = authAuthenticator switch
            {
                SnowflakeAuthenticator.OAuth => $"host={settings.Server};token={settings.UserId};{remainingOptions}",
                SnowflakeAuthenticator.Browser => $"host={settings.Server};user={settings.UserId};{remainingOptions}",
                _ => $"host={settings.Server};user={settings.UserId};{remainingOptions}",
            };

            var connString = baseConnString;

            // A dotted server name also yields an account from its first label, so
            // acct1.eu-west-1.snowflakecomputing.com adds account=acct1 at the front. A name
            // without a dot sends only host.
            if (settings.Server.Contains("."))
                connString = $"account={settings.Server.Split('.')[0]};{connString}";

            // The password is appended in quotes with embedded quotes doubled, so semicolons or
            // equals signs inside it stay part of the value. An empty password is left out.
            if(!string.IsNullOrEmpty(settings.Password))
                connString = $"{connString};password=\"" + settings.Password.Replace("\"", "\"\"") + "\"";

            // An explicit effective database takes precedence over the one in the settings. With
            // neither, no db key is set.
            if (!String.IsNullOrEmpty(effectiveDatabase))
                connString = $"{connString};db=" + effectiveDatabase;
            else if (!string.IsNullOrEmpty(settings.Database))
                connString = $"{connString};db=" + settings.Database;

            conn.ConnectionString = connString;   
            return conn;
        }

        public void GetSampleData(TableImportSettings settings, DataObject dataObject, DataTable dataTable)
        {
            using (var conn = GetConnection(settings))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                // Names are joined as quoted identifiers.
                cmd.CommandText = $"select * from {QuoteIdentifier(dataObject.Catalog.Name)}.{QuoteIdentifier(dataObject.Schema)}.{QuoteIdentifier(dataObject.Name)} limit 100";
                using (var dataReader = cmd.ExecuteReader())
                {
                    // Reset removes columns as well as rows, so the table matches this object's
                    // columns before Load fills it.
                    dataTable.Reset();
                    dataTable.Load(dataReader);
                }
            }
        }

        public async Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, DataTable dataTable, CancellationToken cancellationToken)
        {
            // Runs GetSampleData on a thread-pool task. The DataTable is filled on that thread, so
            // the caller should not use it until the task completes.
            await Task.Run(() => GetSampleData(settings, dataObject, dataTable)).ConfigureAwait(false);
        }
    }
}
