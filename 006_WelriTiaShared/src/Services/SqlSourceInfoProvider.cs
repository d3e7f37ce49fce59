/*
 * Reads SQL Server metadata and sample rows for a table import. It lists user databases, the
 * tables and views in one database, their columns with type names and descriptions, and up to 100
 * sample rows. Each query opens a new SqlConnection built from the import settings for a given
 * database and disposes it when the query ends. Every connection first passes through
 * InitAuthProvider, which registers an interactive Active Directory provider behind a static flag.
 * Sync and async variants share the same SQL text, and async opens are serialized through one
 * semaphore per instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using WelriTia.PropertyGridUI;

namespace WelriTia.Shared.Services
{
    internal class SqlSourceInfoProvider : ISourceInfoProvider
    {
        /// <summary>
        /// Allows one async connection open at a time per provider instance. It is held only while
        /// OpenAsync runs, so queries on connections that are already open still run in parallel.
        /// </summary>
        private readonly SemaphoreSlim _connectionSemaphore = new SemaphoreSlim(1,1);
        /// <summary>
        /// Static, so the registration in InitAuthProvider is shared by every instance. It is set
        /// only after SetProvider returns, so a registration that throws is tried again on the next
        /// call.
        /// </summary>
        private static bool authProviderInitialized = false;

        /// <summary>
        /// Prefix of the multi-object column query; GetColumns appends the WHERE conditions and the
        /// ORDER BY. Each row carries schema and object name so rows can be grouped by object.
        /// DATA_TYPE is a built-in type's own name, 'udt' when the type row is missing or the
        /// column has the tested system type id, and otherwise the base system type of a
        /// user-defined alias type via the t_system join. DESCRIPTION comes from a left join on
        /// MS_Description and is null when the column has none.
        /// </summary>
        private const string GetColumnsSqlMulti = @"select
    s.name [SCHEMA_NAME],
    o.name [OBJECT_NAME],
    c.name [COLUMN_NAME],
    case when (t.is_user_defined = 0 and t.name is not null) then t.name when (c.system_type_id = 240 or t.name is null) then 'udt' else t_system.name end [DATA_TYPE],
    cast(e.value as nvarchar(max)) [DESCRIPTION]
from sys.objects o
join sys.schemas s on s.schema_id = o.schema_id
join sys.columns c on o.object_id = c.object_id
left join sys.types t on c.user_type_id = t.user_type_id
left join sys.types t_system on t.system_type_id = t_system.user_type_id
left join sys.default_constraints d on d.object_id = c.default_object_id
left join sys.computed_columns cc on c.object_id = cc.object_id and c.column_id = cc.column_id
left join sys.extended_properties e on o.object_id = e.major_id and c.column_id = e.minor_id and e.class = 1 and e.name = 'MS_Description'
where ";

        /// <summary>
        /// Single-object variant of the query above. It filters by parameters instead of inlined
        /// names, so it returns only column name, type and description.
        /// </summary>
        private const string GetColumnsSql = @"select
    c.name [COLUMN_NAME],
    case when (t.is_user_defined = 0 and t.name is not null) then t.name when (c.system_type_id = 240 or t.name is null) then 'udt' else t_system.name end [DATA_TYPE],
    cast(e.value as nvarchar(max)) [DESCRIPTION]
from sys.objects o
join sys.schemas s on s.schema_id = o.schema_id
join sys.columns c on o.object_id = c.object_id
left join sys.types t on c.user_type_id = t.user_type_id
left join sys.types t_system on t.system_type_id = t_system.user_type_id
left join sys.default_constraints d on d.object_id = c.default_object_id
left join sys.computed_columns cc on c.object_id = cc.object_id and c.column_id = cc.column_id
left join sys.extended_properties e on o.object_id = e.major_id and c.column_id = e.minor_id and e.class = 1 and e.name = 'MS_Description'
where s.name = @SCHEMA_NAME and o.name = @OBJECT_NAME";

        private const int CertificateChainNotTrustedErrorCode = -2146893019;

        public SqlSourceInfoProvider()
        {
        }

        /// <summary>
        /// Registers a custom Active Directory provider for ActiveDirectoryInteractive connections,
        /// with its authorization-code callback going to the custom web UI. GetConnection calls it
        /// before creating every connection, so the provider is in place before the first
        /// connection is opened.
        /// </summary>
        public static void InitAuthProvider()
        {
            if (authProviderInitialized) return;

            var activeDirectoryCustomAuthProvider = new ActiveDirectoryAuthenticationProvider();
            var customWebUi = AnalysisServicesExtensions.GetCustomWebUI();
            activeDirectoryCustomAuthProvider.SetAcquireAuthorizationCodeAsyncCallback(customWebUi.AcquireAuthorizationCodeAsync);

            SqlAuthenticationProvider.SetProvider(
                authenticationMethod: SqlAuthenticationMethod.ActiveDirectoryInteractive,
                provider: activeDirectoryCustomAuthProvider);

            authProviderInitialized = true;
        }

        /// <summary>
        /// Explicit interface member; it returns the same SqlConnection as the public overload,
        /// typed as IDbConnection.
        /// </summary>
        IDbConnection ISourceInfoProvider.GetConnection(TableImportSettings settings, string effectiveDatabaseName)
        {
            return GetConnection(settings, effectiveDatabaseName);
        }

        /// <summary>
        /// Returns a connection that is not yet open; the caller owns and disposes it.
        /// effectiveDatabase is passed unchanged to the settings' connection-string builder.
        /// </summary>
        public SqlConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            InitAuthProvider();
            return new SqlConnection(settings.GetSqlConnectionString(effectiveDatabase));
        }

        /// <summary>
        /// Opens synchronously without taking the semaphore. Callers wrap the result in using, so
        /// it closes after one query.
        /// </summary>
        private SqlConnection GetOpenConnection(TableImportSettings settings, string effectiveDatabase = null, CancellationToken cancellationToken = default)
        {
            var connection = GetConnection(settings, effectiveDatabase);
            connection.Open();
            return connection;
        }

        public async Task<SqlConnection> GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabase = null, CancellationToken cancellationToken = default)
        {
            // The wait comes before the try, so a cancelled wait never reaches the Release in
            // finally and the count stays at one.
            await _connectionSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                var connection = GetConnection(settings, effectiveDatabase);
                await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
                return connection;
            }
            finally
            {
                // Runs both when the open succeeds and when it throws, so a failed open does not
                // leave the semaphore held.
                _connectionSemaphore.Release();
            }
        }

        /// <summary>
        /// Lists databases on the server the settings point to, leaving out master, msdb, model and
        /// tempdb; each becomes a DataCatalog of type Database. No database name is passed, so the
        /// connection uses whatever the settings' connection string gives.
        /// </summary>
        public IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
        using (var connection = GetOpenConnection(settings))
            {
                var catalogs = new List<DataCatalog>();

                var cmd = connection.CreateCommand();
                cmd.CommandText = "SELECT [name] FROM sys.databases WHERE NOT [name] IN ('master','msdb','model','tempdb')";
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read()) catalogs.Add(new DataCatalog(reader.GetString(0), DataCatalogType.Database));

                return catalogs;
            }
        }

        /// <summary>
        /// Async form of GetCatalogs with the same filter; the connection is opened through the
        /// semaphore.
        /// </summary>
        public async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            using (var connection = await GetOpenConnectionAsync(settings).ConfigureAwait(false))
            {
                var result = new List<DataCatalog>();

                var cmd = connection.CreateCommand();
                cmd.CommandText = "SELECT [name] FROM sys.databases WHERE NOT [name] IN ('master','msdb','model','tempdb')";
                using (var reader = await cmd.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
                    while (reader.Read()) result.Add(new DataCatalog(reader.GetString(0), DataCatalogType.Database));

                return result;
            }
        }

        /// <summary>
        /// Loads columns for several objects in one catalog with a single query. Each object's
        /// schema and name is inlined with single quotes doubled, so O'Brien becomes 'O''Brien',
        /// and the conditions are joined with or. Objects that return no rows get no entry in the
        /// result.
        /// </summary>
        public IList<SourceObjectInfo> GetColumns(TableImportSettings settings, DataCatalog objectCatalog, IEnumerable<DataObject> objects)
        {
            var columns = new List<SourceObjectInfo>();

            // Holds the object whose columns are being read. Rows arrive sorted by schema, then
            // object name, so one object's rows come one after another.
            SourceObjectInfo currentObject = null;

            using (var connection = GetOpenConnection(settings, objectCatalog.Name))
            {
                var cmd = connection.CreateCommand();
                cmd.CommandText = GetColumnsSqlMulti + string.Join(" or ", objects.Select(o => $"(s.name = '{o.Schema.Replace("'", "''")}' and o.name = '{o.Name.Replace("'", "''")}')")) + " order by [SCHEMA_NAME], [OBJECT_NAME]";

                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                    {
                        var schema = reader.GetString(0);
                        var name = reader.GetString(1);

                        // A change in schema or name starts a new entry. For rows (dbo,A,x),
                        // (dbo,A,y), (dbo,B,z) this yields A with two columns and B with one.
                        if (currentObject == null || currentObject.Schema != schema || currentObject.Name != name)
                        {
                            currentObject = new SourceObjectInfo
                            {
                                Schema = schema,
                                Name = name
                            };
                            columns.Add(currentObject);
                        }

                        currentObject.Columns.Add(new SourceColumnInfo
                        {
                            Name = reader.GetString(2),
                            DataType = reader.GetString(3),
                            Description = reader.IsDBNull(4) ? null : reader.GetString(4)
                        });
                    }
                
                return columns;
            }
        }

        /// <summary>
        /// Reads the columns of one object in its catalog's database; schema and name go in as
        /// parameters.
        /// </summary>
        public IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
        {
            var columns = new List<SourceColumnInfo>();

            using (var connection = GetOpenConnection(settings, dataObject.Catalog.Name))
            {
                var cmd = connection.CreateCommand();
                cmd.CommandText = GetColumnsSql;
                cmd.Parameters.AddWithValue("@SCHEMA_NAME", dataObject.Schema);
                cmd.Parameters.AddWithValue("@OBJECT_NAME", dataObject.Name);

                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                    {
                        columns.Add(new SourceColumnInfo
                        {
                            Name = reader.GetString(0),
                            DataType = reader.GetString(1),
                            Description = reader.IsDBNull(2) ? null : reader.GetString(2)
                        });
                    }
                
                return columns;
            }
        }

        /// <summary>
        /// Async form of the single-object GetColumns, with the same query and row mapping.
        /// </summary>
        public async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            var columns = new List<SourceColumnInfo>();

            using (var connection = await GetOpenConnectionAsync(settings, dataObject.Catalog.Name, cancellationToken).ConfigureAwait(false))
            {
                var cmd = connection.CreateCommand();
                cmd.CommandText = GetColumnsSql;
                cmd.Parameters.AddWithValue("@SCHEMA_NAME", dataObject.Schema);
                cmd.Parameters.AddWithValue("@OBJECT_NAME", dataObject.Name);

                using (var reader = await cmd.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
                    while (reader.Read())
                    {
                        columns.Add(new SourceColumnInfo
                        {
                            Name = reader.GetString(0),
                            DataType = reader.GetString(1),
                            Description = reader.IsDBNull(2) ? null : reader.GetString(2)
                        });
                    }

                return columns;
            }
        }

        /// <summary>
        /// Fills dataTable with sample rows; 100 is the row limit passed to the settings' sample
        /// SQL builder.
        /// </summary>
        public void GetSampleData(TableImportSettings settings, DataObject dataObject, DataTable dataTable)
        {
            using (var connection = GetOpenConnection(settings, dataObject.Catalog.Name))
            {
                var cmd = connection.CreateCommand();
                cmd.CommandText = settings.GetSampleSql(dataObject.Schema, dataObject.Name, 100);

                using (var reader = cmd.ExecuteReader())
                {
                    // Reset drops the previous schema and rows so the table takes on the new
                    // object's columns; Load then builds the columns from the reader.
                    dataTable.Reset();
                    dataTable.Load(reader);
                }
            }
        }

        /// <summary>
        /// Async sample load; unlike GetSampleData, it fills the table through a SqlDataAdapter on
        /// a thread-pool task.
        /// </summary>
        public async Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, DataTable dataTable, CancellationToken cancellationToken)
        {
            using (var connection = await GetOpenConnectionAsync(settings, dataObject.Catalog.Name).ConfigureAwait(false))
            {
                var cmd = connection.CreateCommand();
                cmd.CommandText = settings.GetSampleSql(dataObject.Schema, dataObject.Name, 100);

                await Task.Run(() =>
                {
                    using (var da = new SqlDataAdapter(cmd))
                    {
                        dataTable.Reset();
                        // Columns get provider-specific SqlTypes such as SqlInt32 instead of plain
                        // CLR types, so the table's column types differ from the sync path.
                        da.ReturnProviderSpecificTypes = true;
                        da.Fill(dataTable);
                    }
                })
                .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Lists the tables and views that INFORMATION_SCHEMA.TABLES shows for this login in the
        /// catalog's database. TABLE_TYPE is passed into each DataObject to tell them apart.
        /// </summary>
        public IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            using (var connection = GetOpenConnection(settings, catalog.Name))
            {
                var objects = new List<DataObject>();

                var cmd = connection.CreateCommand();
                cmd.CommandText = "SELECT TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES";
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                        objects.Add(new DataObject(catalog, reader.GetString(0), reader.GetString(1), reader.GetString(2)));

                return objects;
            }
        }
        /// <summary>
        /// Async form of GetTablesAndViews, with the same query.
        /// </summary>
        public async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            using (var connection = await GetOpenConnectionAsync(settings, catalog.Name).ConfigureAwait(false))
            {
                var result = new List<DataObject>();

                var cmd = connection.CreateCommand();
                cmd.CommandText = "SELECT TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES";
                using (var reader = await cmd.ExecuteReaderAsync().ConfigureAwait(false))
                    while (reader.Read()) result.Add(new DataObject(catalog, reader.GetString(0), reader.GetString(1), reader.GetString(2)));

                return result;
            }
        }
    }
}
