/*
 * Reads OLE DB source metadata in three steps: catalogs, then the tables and views in one catalog,
 * then the columns of one table. Each step opens and disposes its own connection built from the
 * import settings. The async methods wrap the virtual synchronous ones in Task.Run, so subclasses
 * can change the schema queries by overriding them. GetOpenConnectionAsync is the exception: it
 * returns an open connection that the caller must dispose.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Utils;

namespace WelriTia.Shared.Services.Connectivity.OleDb
{
    internal class OleDbSourceInfoProvider : IAsyncSourceInfoProvider
    {
        public virtual async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            // The sync work runs on the thread pool so the caller's thread is not blocked by the
            // provider call.
            return await Task.Run(() => GetCatalogs(settings)).ConfigureAwait(false);
        }

        public virtual async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings,
            DataCatalog catalog, CancellationToken cancellationToken)
        {
            return await Task.Run(() => GetTablesAndViews(settings, catalog)).ConfigureAwait(false);
        }

        public virtual async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings,
            DataObject dataObject, CancellationToken cancellationToken)
        {
            return await Task.Run(() => GetColumns(settings, dataObject)).ConfigureAwait(false);
        }

        /// <summary>
        /// Opens a new connection for the query. The 100 passed to GetSampleSql is the row count
        /// argument. The reader is disposed before the connection because the using declarations
        /// unwind in reverse order.
        /// </summary>
        public async Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject,
            SampleData sampleData, CancellationToken cancellationToken)
        {
            using var connection = GetConnection(settings);
            await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
            var command = connection.CreateCommand();
            command.CommandText = settings.GetSampleSql(dataObject, 100);
            using var dataReader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false); 
            await sampleData.LoadAsync(dataReader, cancellationToken).ConfigureAwait(false);
        }

        public async Task<IDbConnection> GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabaseName,
            CancellationToken cancellationToken)
        {
            // effectiveDatabaseName overrides the database in the connection string; GetCatalogs
            // and the other readers pass none.
            var connection = GetConnection(settings, effectiveDatabaseName);
            await connection.OpenAsync().ConfigureAwait(false);
            return connection;
        }

        protected virtual IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            using var connection = GetConnection(settings);
            connection.Open();
            // A null restriction array returns every catalog. Column 0 of the catalogs rowset is
            // the catalog name.
            using var catalogSchema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Catalogs, null);

            var result = new List<DataCatalog>();
            foreach (DataRow row in catalogSchema.Rows)
            {
                result.Add(new DataCatalog(row[0].ToString(), DataCatalogType.Database));
            }

            return result;
        }

        protected virtual IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            using var connection = GetConnection(settings);
            connection.Open();
            // Only the first restriction, the catalog, is set, so every schema and table type in
            // that catalog is returned.
            var restrictions = new object[] { catalog.Name };
            using var tableSchema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions);

            var result = new List<DataObject>();
            foreach (DataRow row in tableSchema.Rows)
            {
                // In the tables rowset, columns 1 to 3 are schema, table name and table type. They
                // are passed to DataObject in that order.
                result.Add(new DataObject(catalog, row[1].ToString(), row[2].ToString(), row[3].ToString()));
            }

            return result;
        }

        protected virtual IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
        {
            using var connection = GetConnection(settings);
            connection.Open();
            // Catalog, schema and table restrict the rows, and the null column restriction returns
            // all columns of the table.
            var restrictions = new[] { dataObject.Catalog.Name, dataObject.Schema, dataObject.Name, null };
            using var catalogSchema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions);

            var result = new List<SourceColumnInfo>();

            // Providers name these columns differently, so candidates are matched with IsOneOf.
            // The first schema column that matches wins, so table column order decides, not the
            // candidate order.
            var nameColumn = catalogSchema.Columns.OfType<DataColumn>().FirstOrDefault(c => c.ColumnName.IsOneOf("COLUMN_NAME", "COLUMNNAME", "NAME"));
            var dataTypeColumn = catalogSchema.Columns.OfType<DataColumn>().FirstOrDefault(c => c.ColumnName.IsOneOf("DATA_TYPE_NAME", "TYPE_NAME", "DATATYPENAME", "TYPENAME", "DATA_TYPE", "DATATYPE", "TYPE"));
            var descriptionColumn = catalogSchema.Columns.OfType<DataColumn>().FirstOrDefault(c => c.ColumnName.IsOneOf("REMARKS", "DESCRIPTION"));
            
            // Only the name column is required. A missing type column gives "varchar", and a
            // missing description column gives null.
            if (nameColumn == null) throw new System.NotSupportedException("Unable to read column metadata from OleDB source.");

            foreach (DataRow row in catalogSchema.Rows)
            {
                result.Add(new SourceColumnInfo
                {
                    Name = row[nameColumn].ToString(),
                    DataType = dataTypeColumn == null ? "varchar" : row[dataTypeColumn].ToString(),
                    Description = descriptionColumn == null ? null : row[descriptionColumn].ToString(),
                });
            }

            return result;
        }

        /// <summary>
        /// A null effectiveDatabase keeps the database from the settings. The second argument to
        /// GetOleDbConnectionString is always true here.
        /// </summary>
        protected virtual OleDbConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            return new(settings.GetOleDbConnectionString(effectiveDatabase, true));
        }
    }
}
