/*
 * Reads database, table, view and column metadata from an OLE DB source through the provider's
 * schema rowsets, and sample rows through a generated query. Each method opens its own connection
 * from GetConnection and disposes it before returning. The metadata methods and GetConnection are
 * virtual, and each async metadata variant runs its synchronous counterpart on the thread pool. A
 * subclass that overrides only a synchronous method or GetConnection therefore changes the async
 * path as well.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Services;
using WelriTia.Utils;

namespace WelriTia.Shared.Connectivity
{
    internal class OleDbSourceInfoProvider : ISourceInfoProvider
    {
        /// <summary>
        /// Exposes the concrete OleDbConnection through the interface's IDbConnection-typed member.
        /// Because the target is virtual, a subclass's connection override applies here too.
        /// </summary>
        IDbConnection ISourceInfoProvider.GetConnection(TableImportSettings settings, string effectiveDatabaseName) => GetConnection(settings, effectiveDatabaseName);

        public virtual IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            using (var connection = GetConnection(settings))
            {
                connection.Open();
                // No restrictions are passed, so every catalog the provider reports is listed, and
                // the first field of each row is taken as its name.
                using (var cmd = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Catalogs, null))
                {
                    var result = new List<DataCatalog>();
                    foreach (DataRow row in cmd.Rows)
                    {
                        var catalog = new DataCatalog(row[0].ToString(), DataCatalogType.Database);
                        result.Add(catalog);
                    }
                    return result;
                }

            }
        }

        public virtual async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            return await Task.Run(() =>
            {
                return GetCatalogs(settings);

            }).ConfigureAwait(false);

        }

        public virtual IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            using (var connection = GetConnection(settings))
            {
                connection.Open();
                // The single restriction limits the Tables rowset to the requested catalog. No
                // table-type restriction is given, so every type the provider reports is returned;
                // positions 1 to 3 are the rowset's schema, name and type columns.
                using (var dt = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { catalog.Name }))
                {
                    var result = new List<DataObject>();
                    foreach (DataRow row in dt.Rows)
                    {
                        var table = new DataObject(catalog, row[1].ToString(), row[2].ToString(), row[3].ToString());
                        result.Add(table);
                    }
                    return result;
                }

            }
        }

        public virtual async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            return await Task.Run(() =>
            {
                return GetTablesAndViews(settings, catalog);

            }).ConfigureAwait(false);

        }

        public virtual IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
        {
            using (var connection = GetConnection(settings))
            {
                connection.Open();
                // dataObject.Catalog must be non-null here, because its Name is read directly. The
                // four restrictions are catalog, schema, table and column name, and the null last
                // entry returns every column of the object.
                using (var dt = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { dataObject.Catalog.Name, dataObject.Schema, dataObject.Name, null }))
                {
                    var result = new List<SourceColumnInfo>();

                    // Each metadata column is located once, as the first column whose name is one
                    // of the candidates. The type list also accepts DATA_TYPE, which in the
                    // standard Columns rowset holds a numeric type code, so DataType may be that
                    // number as text.
                    var nameCol = dt.Columns.OfType<DataColumn>().FirstOrDefault(c => c.ColumnName.IsOneOf("COLUMN_NAME", "COLUMNNAME", "NAME"));
                    var dataTypeCol = dt.Columns.OfType<DataColumn>().FirstOrDefault(c => c.ColumnName.IsOneOf("DATA_TYPE_NAME", "TYPE_NAME", "DATATYPENAME", "TYPENAME", "DATA_TYPE", "DATATYPE", "TYPE"));
                    var descriptionCol = dt.Columns.OfType<DataColumn>().FirstOrDefault(c => c.ColumnName.IsOneOf("REMARKS", "DESCRIPTION"));

                    // Without a name column no usable entry can be built, so the call fails
                    // instead of returning entries with empty names.
                    if (nameCol == null)
                        throw new System.NotSupportedException($"Unable to read column metadata from OleDB source.");

                    foreach (DataRow row in dt.Rows)
                    {
                        // A missing type column gives every entry the type varchar, and a missing
                        // description column gives null; a description column that holds DBNull
                        // yields an empty string.
                        result.Add(new SourceColumnInfo
                        {
                            Name = row[nameCol].ToString(),
                            DataType = dataTypeCol == null ? "varchar" : row[dataTypeCol].ToString(),
                            Description = descriptionCol == null ? null : row[descriptionCol].ToString()
                        });
                    }
                    return result;
                }

            }
        }

        public virtual async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            return await Task.Run(() =>
            {
                return GetColumns(settings, dataObject);

            }).ConfigureAwait(false);

        }

        public virtual OleDbConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            return new OleDbConnection(settings.GetOleDbConnectionString(effectiveDatabase));
        }

        public void GetSampleData(TableImportSettings settings, DataObject dataObject, SampleData sampleData)
        {
            // No effective database is passed, so the query runs on the same connection the
            // metadata methods use. A subclass's GetConnection override takes effect here as well.
            using (var connection = GetConnection(settings))
            {
                connection.Open();
                var cmd = connection.CreateCommand();
                cmd.CommandText = settings.GetSampleSql(dataObject, 100);
                using (var reader = cmd.ExecuteReader())
                {
                    sampleData.Load(reader);
                }
            }
        }

        public async Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, SampleData sampleData, CancellationToken cancellationToken)
        {
            using (var connection = GetConnection(settings))
            {
                // The token reaches the open, the reader execution and the load.
                await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
                var cmd = connection.CreateCommand();
                cmd.CommandText = settings.GetSampleSql(dataObject, 100);
                using (var reader = await cmd.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
                {
                    await sampleData.LoadAsync(reader, cancellationToken).ConfigureAwait(false);
                }
            }
        }
    }
}
