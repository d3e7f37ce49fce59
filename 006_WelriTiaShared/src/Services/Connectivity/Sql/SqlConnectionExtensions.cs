/*
 * Holds SQL Server metadata and sampling queries as extension methods on an already open
 * SqlConnection. The caller picks the database when it opens the connection, because the catalog
 * passed in here is only attached to the results. Column metadata comes from a parameterized
 * catalog-view query and is read row by row into SourceColumnInfo. Sample rows are fetched with a
 * generated TOP query. Whether that query uses NOLOCK is chosen from the host name in the
 * connection string.
 */
namespace WelriTia.Shared.Services.Connectivity.Sql
{
    using Microsoft.Data.SqlClient;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading;
    using System.Threading.Tasks;

    internal static class SqlConnectionExtensions
    {
        // For SQL Server and synapse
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
    /// The DATA_TYPE case returns the plain type name for built-in types. It returns udt for type
    /// id 240 or when no type row matches. For any other user-defined type, it returns the name of
    /// the underlying system type. Rows are ordered by column_id, which is the order the columns
    /// were declared in.
    /// </summary>
    internal const string GetColumnsSql = @"select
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
where s.name = @SCHEMA_NAME and o.name = @OBJECT_NAME
order by c.column_id";

        /// <summary>
        /// INFORMATION_SCHEMA.TABLES is read in the connection's current database, so the
        /// connection must already be pointed at catalog. Each row gives schema, name and type, in
        /// that positional order.
        /// </summary>
        public static async Task<IList<DataObject>> GetTablesAndViewsAsync(this SqlConnection sqlConnection, DataCatalog catalog, CancellationToken cancellationToken = default)
        {
            var result = new List<DataObject>();
            var cmd = sqlConnection.CreateCommand();
            cmd.CommandText = "SELECT TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES";
            using var reader = await cmd.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            while (await reader.ReadAsync(cancellationToken))
            {
                result.Add(new DataObject(catalog, reader.GetString(0), reader.GetString(1), reader.GetString(2)));
            }
            return result;
        }

        /// <summary>
        /// Builds the parameterized column query for the object's schema and name, then maps its
        /// rows. No rows gives an empty list.
        /// </summary>
        public static async Task<IList<SourceColumnInfo>> GetColumnsAsync(this SqlConnection sqlConnection, DataObject dataObject, CancellationToken cancellationToken = default)
        {
            var cmd = GetColumnsCommand(sqlConnection, dataObject);
            using var reader = await cmd.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            return GetColumnsFromReader(reader);
        }

        private static SqlCommand GetColumnsCommand(SqlConnection connection, DataObject dataObject)
        {
            var cmd = connection.CreateCommand();
            cmd.CommandText = GetColumnsSql;
            cmd.Parameters.AddWithValue("@SCHEMA_NAME", dataObject.Schema);
            cmd.Parameters.AddWithValue("@OBJECT_NAME", dataObject.Name);
            return cmd;
        }

        /// <summary>
        /// A NULL scale gives -1, unlike the 0 used on the Snowflake path. Convert.ToInt32 over
        /// GetValue takes whatever integer width the scale column comes back as.
        /// </summary>
        private static IList<SourceColumnInfo> GetColumnsFromReader(SqlDataReader reader)
        {
            var columns = new List<SourceColumnInfo>();
            while (reader.Read())
            {
                columns.Add(new SourceColumnInfo
                {
                    Name = reader.GetString(0),
                    DataType = reader.GetString(1),
                    Description = reader.IsDBNull(2) ? null : reader.GetString(2),
                    NumericScale = reader.IsDBNull(3) ? -1 : System.Convert.ToInt32(reader.GetValue(3))
                });
            }
            return columns;
        }
        /// <summary>
        /// The DataSource of the connection's own connection string decides the row-limit style.
        /// The command is built before Task.Run. The token passed to Task.Run can only stop the
        /// work before it starts, not a Fill that is already running. Data is reset before Fill, so
        /// rows from an earlier sample do not mix with these.
        /// </summary>
        public static async Task GetSampleDataAsync(this SqlConnection connection, DataObject dataObject, SampleData sampleData, CancellationToken cancellationToken)
        {
            var cmd = connection.CreateCommand();
            var connStringBuilder = new SqlConnectionStringBuilder(connection.ConnectionString);
            cmd.CommandText = GetSampleSql(connStringBuilder.DataSource, dataObject.Schema, dataObject.Name);
            // We do this wrapped in a Task.Run, as using DataAdapter.Fill blocks the UI/main thread otherwise
            await Task.Run(() =>
            {
                using var da = new SqlDataAdapter(cmd);
                sampleData.Data.Reset();

                // Make sure we don't convert null values to DBNull.Value:
                da.ReturnProviderSpecificTypes = true;
                da.Fill(sampleData.Data);
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Judged by host name alone: a name containing "synapse", or ending in either warehouse
        /// suffix, gets TOP without NOLOCK, and every other name gets TOP with NOLOCK.
        /// </summary>
        private static string GetSampleSql(string serverName, string schemaName, string objectName, int maxRecords = 100)
        {
            // For example, a data source of prod-synapse-01 contains the word synapse and gets
            // TopWithoutNolock, while sqlhost01 gets Top. A null serverName would throw here.
            var style = serverName.Contains("synapse", System.StringComparison.OrdinalIgnoreCase) ||
                serverName.EndsWith(".datawarehouse.pbidedicated.windows.net", System.StringComparison.OrdinalIgnoreCase) ||
                serverName.EndsWith(".datawarehouse.fabric.microsoft.com", System.StringComparison.OrdinalIgnoreCase)
                ? RowLimitClause.TopWithoutNolock : RowLimitClause.Top;

            // The schema and object name are quoted in square-bracket style.
            // SqlHelper.GetSampleSql then combines them with the chosen style and the row cap,
            // which is 100 unless a caller passes another value.
            var preamble = SqlHelper.QuoteIdentifier(IdentifierQuoting.SquareBracket, schemaName, objectName);
            return SqlHelper.GetSampleSql(style, preamble, maxRecords);
        }
    }
}
