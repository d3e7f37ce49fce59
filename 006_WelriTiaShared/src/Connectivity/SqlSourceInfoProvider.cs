/*
 * Reads SQL Server metadata and samples for table import: user databases, tables and views from
 * INFORMATION_SCHEMA, and column lists from the sys catalog views, either for one object with
 * parameters or for many objects in one batched query. It also fills sample rows through a
 * SqlDataAdapter. Every method opens its own connection to the catalog's database and disposes it
 * at the end. The first GetConnection on an instance registers an interactive Azure AD
 * authentication provider. Async opens pass through a one-slot semaphore, which is held only while
 * a connection opens, not while its queries run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using WelriTia.Shared.Infrastructure;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Connectivity
{
    internal class SqlSourceInfoProvider : IAsyncSourceInfoProvider
    {
        /// <summary>
        /// Set by InitAuthProvider, so the provider is registered only on the first GetConnection
        /// of this instance.
        /// </summary>
        private bool authProviderInitialized;

        /// <summary>
        /// Ends in "where ", so the caller must append the object filter and the ordering. Built-in
        /// types report their own name. Type id 240, or a column with no matching type, reports
        /// 'udt'. Any other alias type reports the name of the system type it is based on. The
        /// description comes from the column's MS_Description extended property.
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
        /// A single-object version that takes schema and object name as parameters. It adds the
        /// column scale, which the multi-object query lacks.
        /// </summary>
        private const string GetColumnsSql = @"select
    c.name [COLUMN_NAME],
    case when (t.is_user_defined = 0 and t.name is not null) then t.name when (c.system_type_id = 240 or t.name is null) then 'udt' else t_system.name end [DATA_TYPE],
    cast(e.value as nvarchar(max)) [DESCRIPTION],
    c.scale [NUMERIC_SCALE]
from sys.objects o
join sys.schemas s on s.schema_id = o.schema_id
join sys.columns c on o.object_id = c.object_id
left join sys.types t on c.user_type_id = t.user_type_id
left join sys.types t_system on t.system_type_id = t_system.user_type_id
left join sys.default_constraints d on d.object_id = c.default_object_id
left join sys.computed_columns cc on c.object_id = cc.object_id and c.column_id = cc.column_id
left join sys.extended_properties e on o.object_id = e.major_id and c.column_id = e.minor_id and e.class = 1 and e.name = 'MS_Description'
where s.name = @SCHEMA_NAME and o.name = @OBJECT_NAME";

        IDbConnection ISourceInfoProvider.GetConnection(TableImportSettings settings, string effectiveDatabaseName) => GetConnection(settings, effectiveDatabaseName);

        private void InitAuthProvider()
        {
            if (authProviderInitialized) return;

            Microsoft.Data.SqlClient.ActiveDirectoryAuthenticationProvider authProvider = new();
#pragma warning disable CS0618
            authProvider.SetAcquireAuthorizationCodeAsyncCallback(MsalHelper.AcquireAuthorizationCodeAsync);
#pragma warning restore CS0618
            // SetProvider is static, so this registration applies process-wide to
            // ActiveDirectoryInteractive, not just to this instance.
            SqlAuthenticationProvider.SetProvider(SqlAuthenticationMethod.ActiveDirectoryInteractive, authProvider);

            authProviderInitialized = true;
        }

        public SqlConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            InitAuthProvider();
            // The connection string comes from settings.GetSqlConnectionString, given the
            // effective database. The connection is returned unopened.
            return new SqlConnection(settings.GetSqlConnectionString(effectiveDatabase));
        }

        private SqlConnection GetOpenConnection(TableImportSettings settings, string effectiveDatabase = null, CancellationToken cancellationToken = default)
        {
            var conn = GetConnection(settings, effectiveDatabase);
            conn.Open();
            return conn;
        }

        async Task<IDbConnection> IAsyncSourceInfoProvider.GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabaseName, CancellationToken cancellationToken)
            => await GetOpenConnectionAsync(settings, effectiveDatabaseName, cancellationToken).ConfigureAwait(false);

        public async Task<SqlConnection> GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabase = null, CancellationToken cancellationToken = default)
        {
            // If waiting is cancelled, the exception is thrown before the try, so no slot is
            // released that was never taken. Once the slot is acquired, the finally releases it
            // even when OpenAsync throws or is cancelled.
            await _connectionSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                var conn = GetConnection(settings, effectiveDatabase);
                await conn.OpenAsync(cancellationToken).ConfigureAwait(false);
                return conn;
            }
            finally
            {
                _connectionSemaphore.Release();
            }
        }

        public IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            using (var conn = GetOpenConnection(settings))
            {
                var result = new List<DataCatalog>();
                var cmd = conn.CreateCommand();
                // The four system databases are filtered out, so only user databases are listed.
                cmd.CommandText = "SELECT [name] FROM sys.databases WHERE NOT [name] IN ('master','msdb','model','tempdb')";
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                    {
                        result.Add(new DataCatalog(reader.GetString(0), DataCatalogType.Database));
                    }
                return result;
            }
        }

        public async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            using (var conn = await GetOpenConnectionAsync(settings, null, cancellationToken).ConfigureAwait(false))
            {
                var result = new List<DataCatalog>();
                var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT [name] FROM sys.databases WHERE NOT [name] IN ('master','msdb','model','tempdb')";
                using (var reader = await cmd.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
                    while (reader.Read())
                    {
                        result.Add(new DataCatalog(reader.GetString(0), DataCatalogType.Database));
                    }
                return result;
            }
        }

        /// <summary>
        /// Fetches columns for many objects in one round trip. An empty objects sequence leaves
        /// nothing after "where", so the statement fails on the server.
        /// </summary>
        public IList<SourceObjectInfo> GetColumns(TableImportSettings settings, DataCatalog objectCatalog, IEnumerable<DataObject> objects)
        {
            var result = new List<SourceObjectInfo>();
            SourceObjectInfo sObjectInfo = null;
            using (var conn = GetOpenConnection(settings, objectCatalog.Name))
            {
                var cmd = conn.CreateCommand();
                // Each object adds a predicate with single quotes doubled. For example, dbo.A and
                // x.B give (s.name = 'dbo' and o.name = 'A') or (s.name = 'x' and o.name = 'B').
                // The ORDER BY keeps each object's rows adjacent, which the grouping below relies
                // on.
                cmd.CommandText = GetColumnsSqlMulti + string.Join(" or ", objects.Select(o => $"(s.name = '{o.Schema.Replace("'", "''")}' and o.name = '{o.Name.Replace("'", "''")}')")) + " order by [SCHEMA_NAME], [OBJECT_NAME]";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string shName = reader.GetString(0), obName = reader.GetString(1);
                        // A new SourceObjectInfo starts only when schema or name differs from the
                        // previous row. Rows (dbo,A,c1), (dbo,A,c2), (dbo,B,c1) therefore give two
                        // entries. Objects with no rows get no entry, and NumericScale is left
                        // unset here.
                        if (sObjectInfo == null || sObjectInfo.Schema != shName || sObjectInfo.Name != obName)
                        {
                            sObjectInfo = new SourceObjectInfo();
                            sObjectInfo.Schema = shName;
                            sObjectInfo.Name = obName;
                            result.Add(sObjectInfo);
                        }

                        sObjectInfo.Columns.Add(new SourceColumnInfo()
                        {
                            Name = reader.GetString(2),
                            DataType = reader.GetString(3),
                            Description = reader.IsDBNull(4) ? null : reader.GetString(4),
                        });
                    }
                }
                return result;
            }
        }

        private static SqlCommand GetColumnsCommand(SqlConnection connection, DataObject dataObject)
        {
            var cmd = connection.CreateCommand();
            cmd.CommandText = GetColumnsSql;
            // Parameters carry schema and name, so no quoting is needed as in the batched query.
            cmd.Parameters.AddWithValue("@SCHEMA_NAME", dataObject.Schema);
            cmd.Parameters.AddWithValue("@OBJECT_NAME", dataObject.Name);
            return cmd;
        }

        /// <summary>
        /// Reads columns by position in the order of GetColumnsSql. A null scale becomes -1.
        /// Convert.ToInt32 is used because sys.columns.scale is tinyint, not int.
        /// </summary>
        private static IList<SourceColumnInfo> GetColumnsFromReader(SqlDataReader reader)
        {
            var result = new List<SourceColumnInfo>();
            while (reader.Read())
            {
                result.Add(new SourceColumnInfo()
                {
                    Name = reader.GetString(0),
                    DataType = reader.GetString(1),
                    Description = reader.IsDBNull(2) ? null : reader.GetString(2),
                    NumericScale = reader.IsDBNull(3) ? -1 : Convert.ToInt32(reader.GetValue(3)),
                });
            }
            return result;
        }

        public IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
        {
            using (var conn = GetOpenConnection(settings, dataObject.Catalog.Name))
            {
                using (var reader = GetColumnsCommand(conn, dataObject).ExecuteReader())
                {
                    return GetColumnsFromReader(reader);
                }
            }
        }

        public async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            using (var conn = await GetOpenConnectionAsync(settings, dataObject.Catalog.Name, cancellationToken).ConfigureAwait(false))
            {
                using (var reader = await GetColumnsCommand(conn, dataObject).ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
                {
                    return GetColumnsFromReader(reader);
                }
            }
        }

        public void GetSampleData(TableImportSettings settings, DataObject dataObject, SampleData sampleData)
        {
            using (var conn = GetOpenConnection(settings, dataObject.Catalog.Name))
            {
                var cmd = conn.CreateCommand();
                // GetSampleSql from settings builds the query, with 100 passed as the row limit.
                cmd.CommandText = settings.GetSampleSql(dataObject.Schema, dataObject.Name, 100);

                using (var adapter = new SqlDataAdapter(cmd))
                {
                    // Reset clears earlier contents so this Fill starts fresh instead of adding to
                    // a previous sample.
                    sampleData.Data.Reset();
                    // Filled values use the SqlClient SqlTypes, such as SqlInt32, instead of plain
                    // CLR types.
                    adapter.ReturnProviderSpecificTypes = true;
                    adapter.Fill(sampleData.Data);
                }
            }
        }

        public async Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, SampleData sampleData, CancellationToken cancellationToken)
        {
            using (var conn = await GetOpenConnectionAsync(settings, dataObject.Catalog.Name).ConfigureAwait(false))
            {
                var cmd = conn.CreateCommand();
                cmd.CommandText = settings.GetSampleSql(dataObject.Schema, dataObject.Name, 100);

                // Fill is synchronous, so it runs on the thread pool. It is awaited inside the
                // using, so the connection stays open until Fill finishes.
                await Task.Run(() =>
                {
                    using (var adapter = new SqlDataAdapter(cmd))
                    {
                        sampleData.Data.Reset();
                        adapter.ReturnProviderSpecificTypes = true;
                        adapter.Fill(sampleData.Data);
                    }
                }).ConfigureAwait(false);
            }
        }
        public IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            using (var conn = GetOpenConnection(settings, catalog.Name))
            {
                var result = new List<DataObject>();
                var cmd = conn.CreateCommand();
                // The connection targets catalog.Name, so this lists the tables and views of that
                // database only.
                cmd.CommandText = "SELECT TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES";
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                    {
                        result.Add(new DataObject(catalog, reader.GetString(0), reader.GetString(1), reader.GetString(2)));
                    }
                return result;
            }
        }

        public async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            using (var conn = await GetOpenConnectionAsync(settings, catalog.Name).ConfigureAwait(false))
            {
                var result = new List<DataObject>();
                var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES";
                using (var reader = await cmd.ExecuteReaderAsync().ConfigureAwait(false))
                    while (reader.Read())
                    {
                        result.Add(new DataObject(catalog, reader.GetString(0), reader.GetString(1), reader.GetString(2)));
                    }
                return result;
            }
        }

        /// <summary>
        /// One slot: only one async connection open runs at a time per instance.
        /// </summary>
        private readonly SemaphoreSlim _connectionSemaphore = new SemaphoreSlim(1, 1);
    }
}
