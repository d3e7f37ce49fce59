/*
 * Lists the catalogs, tables and views, and column schemas of an Oracle source over OLE DB,
 * filling in the hooks of the OLE DB provider base class. Each sync and async method opens its own
 * short-lived connection, built by GetConnection from the import settings, and disposes it before
 * returning. Oracle is exposed as one catalog named after the server. Tables and views come from a
 * dictionary query over all_objects. Columns come from the schema of a schema-only run of the
 * settings' sample SQL.
 */
namespace WelriTia.Shared.Services.Connectivity.Oracle
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using WelriTia.Shared.Services.Connectivity.OleDb;

    internal class OracleSourceInfoProvider : OleDbSourceInfoProvider
    {
        /// <summary>
        /// Lists tables and views across every owner except the named system owners. The three
        /// columns come back in the positional order GetDataObjects expects: owner, then name, then
        /// type.
        /// </summary>
        private const string TableAndViewMetadataQuery = 
@"select OWNER, OBJECT_NAME, OBJECT_TYPE from all_objects 
where OBJECT_TYPE in ('TABLE', 'VIEW') and OWNER not in ('SYS', 'CTXSYS', 'MDSYS', 'ORDDATA', 'ORDSYS', 'OLAPSYS', 'OUTLN', 'SYSTEM', 'WMSYS', 'XDB')";

        /// <summary>
        /// The base class calls this whenever it needs a connection. An effectiveDatabase value is
        /// passed on to the Oracle connection string builder in the settings.
        /// </summary>
        protected override OleDbConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            return new OleDbConnection(settings.GetOracleConnectionString(effectiveDatabase));
        }
        
        /// <summary>
        /// Oracle is shown as a single database-type catalog whose name is the server value from
        /// the settings, so the catalog list never has more than one entry.
        /// </summary>
        private IList<DataCatalog> GetCatalogsFromSettings(TableImportSettings settings)
        {
            return new[] { new DataCatalog(settings.Server, DataCatalogType.Database) };
        }

        /// <summary>
        /// The connection is opened and then thrown away so that an unreachable server or a failed
        /// login raises from Open, before the fixed catalog is returned.
        /// </summary>
        protected override IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            using var connection = GetConnection(settings);
            connection.Open();

            return GetCatalogsFromSettings(settings);
        }

        public async override Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            using var connection = GetConnection(settings);
            await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
            return GetCatalogsFromSettings(settings);
        }

        /// <summary>
        /// The catalog argument is only attached to each result. The query itself lists objects
        /// from every non-excluded owner that the login can see.
        /// </summary>
        protected override IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            using var connection = GetConnection(settings);
            connection.Open();
            var cmd = connection.CreateCommand();
            cmd.CommandText = TableAndViewMetadataQuery;
            using var reader = cmd.ExecuteReader();
            return GetDataObjects(catalog, reader);
        }

        public async override Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            using var connection = GetConnection(settings);
            await connection.OpenAsync().ConfigureAwait(false);
            var cmd = connection.CreateCommand();
            cmd.CommandText = TableAndViewMetadataQuery;
            using var reader = await cmd.ExecuteReaderAsync().ConfigureAwait(false);
            return GetDataObjects(catalog, reader);
        }

        /// <summary>
        /// Maps each row by ordinal: column 0, the owner, becomes the schema; column 1 is the
        /// object name; column 2 is TABLE or VIEW. An empty result gives an empty list. GetString
        /// on a NULL value would throw.
        /// </summary>
        private static List<DataObject> GetDataObjects(DataCatalog catalog, IDataReader reader)
        {
            var result = new List<DataObject>();
            while (reader.Read())
            {
                result.Add(new DataObject(catalog, reader.GetString(0), reader.GetString(1), reader.GetString(2)));
            }
            return result;
        }

        /// <summary>
        /// With CommandBehavior.SchemaOnly, only column metadata comes back, not rows. Each
        /// schema-table row becomes one SourceColumnInfo, tagged as OleDb, in the order the
        /// provider reports them.
        /// </summary>
        protected override IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
        {
            using var connection = GetConnection(settings);
            connection.Open();
            var cmd = connection.CreateCommand();
            cmd.CommandText = settings.GetSampleSql(dataObject);
            using var reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly);
            return reader.GetSchemaTable().Rows
                .OfType<DataRow>()
                .Select(r => SourceColumnInfo.FromSchemaRow(r, SourceType.OleDb))
                .ToList();
        }

        /// <summary>
        /// Async twin of GetColumns, with the same schema-only read and the same row mapping.
        /// </summary>
        public async override Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            using var connection = GetConnection(settings);
            await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
            var cmd = connection.CreateCommand();
            cmd.CommandText = settings.GetSampleSql(dataObject);
            using var reader = await cmd.ExecuteReaderAsync(CommandBehavior.SchemaOnly, cancellationToken).ConfigureAwait(false);
            var schema = await reader.GetSchemaTableAsync(cancellationToken).ConfigureAwait(false);
            return schema.Rows
                .OfType<DataRow>()
                .Select(r => SourceColumnInfo.FromSchemaRow(r, SourceType.OleDb))
                .ToList();
        }
    }
}
