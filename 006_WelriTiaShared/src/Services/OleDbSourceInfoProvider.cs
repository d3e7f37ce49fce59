/*
 * Reads metadata and sample rows from an OLE DB source for table import. Catalogs, tables and
 * views come from the provider's schema rowsets, and sample rows come from a query built by the
 * settings. Every method opens its own connection through GetConnection and disposes it before
 * returning, so calls share no state and can be made in any order. The asynchronous variants
 * either run the same blocking logic on a thread-pool task or use the connection's async open and
 * reader. GetConnection is virtual, so a subclass can supply a different connection string and
 * reuse all of the schema and sample logic.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services
{

    /// <summary>
    /// Implements ISourceInfoProvider over System.Data.OleDb and holds no fields, so one instance
    /// can serve any number of settings.
    /// </summary>
    internal class OleDbSourceInfoProvider : ISourceInfoProvider
    {
        /// <summary>
        /// Explicit interface member that returns the typed OleDbConnection as IDbConnection and
        /// passes the database name through to the connection string builder.
        /// </summary>
        IDbConnection ISourceInfoProvider.GetConnection(TableImportSettings settings, string effectiveDatabaseName) => GetConnection(settings, effectiveDatabaseName);

        public IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            using (var conn = GetConnection(settings))
            {
                conn.Open();
                // A single null restriction on the Catalogs rowset means no filtering, so every
                // catalog the provider reports is returned.
                using (var schema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Catalogs, new string[] { null }))
                {
                    var l = new List<DataCatalog>();
                    foreach (DataRow dr in schema.Rows)
                    {
                        // Column 0 of the Catalogs rowset is the catalog name, and every entry is
                        // typed as a database.
                        l.Add(new DataCatalog(dr[0].ToString(), DataCatalogType.Database));
                    }
                    return l;
                }
            }
        }

        public async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        { 
            // Runs the same query as GetCatalogs on a thread-pool task, so the blocking Open and
            // schema read stay off the caller's thread.
            return await Task.Run(() =>
            {
                using (var conn = GetConnection(settings))
                {
                    conn.Open();
                    using (var schema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Catalogs, new string[] { null }))
                    {
                        var l = new List<DataCatalog>();
                        foreach (DataRow dr in schema.Rows)
                        {
                            l.Add(new DataCatalog(dr[0].ToString(), DataCatalogType.Database));
                        }
                        return l;
                    }
                }
            }).ConfigureAwait(false);
        }

        public IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            using (var conn = GetConnection(settings))
            {
                conn.Open();
                // Restrictions are catalog, schema, table and type; the type is left open and the
                // rows are narrowed to tables and views below.
                using (var schema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new string[] { catalog.Name, null, null, null }))
                {
                    var l = new List<DataObject>();
                    foreach (DataRow dr in schema.Rows)
                    {
                        // Column 3 of the Tables rowset is the table type. The comparison is exact
                        // and case-sensitive, so rows typed SYSTEM TABLE, ALIAS or SYSTEM VIEW are
                        // skipped.
                        var type = dr[3].ToString();
                        if (type != "TABLE" && type != "VIEW")
                            continue;
                        // Columns 1 and 2 are the schema and table name. The type string is kept
                        // so callers can tell tables from views.
                        l.Add(new DataObject(catalog, dr[1].ToString(), dr[2].ToString(), dr[3].ToString()));
                    }
                    return l;
                }
            }
        }

        public async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            return await Task.Run(() =>
            {
                using (var conn = GetConnection(settings))
                {
                    conn.Open();
                    // Unlike the synchronous version, the rows are not narrowed by type here, so
                    // system tables and other object types are also listed.
                    using (var schema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new string[] { catalog.Name, null, null, null }))
                    {
                        var l = new List<DataObject>();
                        foreach (DataRow dr in schema.Rows)
                        {
                            l.Add(new DataObject(catalog, dr[1].ToString(), dr[2].ToString(), dr[3].ToString()));
                        }
                        return l;
                    }
                }
            }).ConfigureAwait(false);
        }

        public IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
        {
            using (var conn = GetConnection(settings))
            {
                conn.Open();
                using (var schema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new string[] { dataObject.Catalog.Name, dataObject.Schema, dataObject.Name, null }))
                {
                    throw new NotSupportedException();
                }
            }
        }

        public async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            using (var conn = GetConnection(settings))
            {
                await conn.OpenAsync().ConfigureAwait(false);
                using (var schema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new string[] { dataObject.Catalog.Name, dataObject.Schema, dataObject.Name, null }))
                {
                    throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Builds the connection but does not open it, so callers must open it and dispose it. A
        /// null effectiveDatabase leaves the choice of database to the settings' connection string
        /// builder.
        /// </summary>
        public virtual OleDbConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            var conn = new OleDbConnection(settings.GetOleDbConnectionString(effectiveDatabase));
            return conn;
        }

        public void GetSampleData(TableImportSettings settings, DataObject dataObject, DataTable dataTable)
        {
            using (var conn = GetConnection(settings))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                // The settings build the sample query for this object with 100 as the sample size,
                // so the row-limiting syntax is decided there rather than here.
                cmd.CommandText = settings.GetSampleSql(dataObject, 100);
                using (var dataReader = cmd.ExecuteReader())
                {
                    // Reset removes columns as well as rows, so the table takes the shape of this
                    // result instead of keeping columns from an earlier sample. Load then builds
                    // the columns from the reader.
                    dataTable.Reset();
                    dataTable.Load(dataReader);
                }
            }
        }

        public async Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, DataTable dataTable, CancellationToken cancellationToken)
        {
            using (var conn = GetConnection(settings))
            {
                // Uses the connection's async open and reader with the token instead of a
                // thread-pool task. Load still reads the rows synchronously.
                await conn.OpenAsync(cancellationToken).ConfigureAwait(false);
                var cmd = conn.CreateCommand();
                cmd.CommandText = settings.GetSampleSql(dataObject, 100);
                using (var dataReader = await cmd.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
                {
                    dataTable.Reset();
                    dataTable.Load(dataReader);
                }
            }
        }
    }
}
