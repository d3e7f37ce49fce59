/*
 * Reads catalog, table, column and sample-data metadata from an ODBC source behind the
 * ISourceInfoProvider interface. Each method builds a fresh OdbcConnection from the settings' ODBC
 * connection string, opens it, and disposes it when done. The catalog and column lookups call
 * AutoDetectOdbcSettings on the open connection before reading metadata readers. Async variants
 * either run the blocking work inside Task.Run or use OpenAsync and ExecuteReaderAsync. Table
 * listing falls back to the "Tables" schema collection when the reader yields no rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services
{
    internal class OdbcSourceInfoProvider : ISourceInfoProvider
    {
        /// <summary>
        /// The interface overload forwards effectiveDatabaseName so it is built into the connection
        /// string.
        /// </summary>
        IDbConnection ISourceInfoProvider.GetConnection(TableImportSettings settings, string effectiveDatabaseName)
            => GetConnection(settings, effectiveDatabaseName);

        public System.Collections.Generic.IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            using var conn = GetConnection(settings);
            conn.Open();

            // This runs on the open connection before the metadata query, so the detected settings
            // apply to this connection.
            settings.AutoDetectOdbcSettings(conn);

            // A "%" catalog with an empty schema, table and type follows the ODBC convention for
            // listing catalogs, one row each, and column 0 holds the name.
            using var rdr = conn.GetTables("%", "", "", "");
            var catalogs = new List<DataCatalog>();
            while (rdr.Read())
            {
                catalogs.Add(new DataCatalog(rdr.GetString(0), DataCatalogType.Database));
            }
            return catalogs;
        }

        public async Task<System.Collections.Generic.IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            // Task.Run moves the blocking ODBC open and read onto the thread pool.
            return await Task.Run(() =>
            {
                using var conn = GetConnection(settings);
                conn.Open();

                settings.AutoDetectOdbcSettings(conn);

                using var rdr = conn.GetTables("%", "", "", "");
                var catalogs = new List<DataCatalog>();
                while (rdr.Read())
                {
                    catalogs.Add(new DataCatalog(rdr.GetString(0), DataCatalogType.Database));
                }
                return catalogs;

            }).ConfigureAwait(false);
        }

        public System.Collections.Generic.IList<SourceColumnInfo> GetColumns(TableImportSettings settings, string catalog, string schema, string name)
        {
            using var conn = GetConnection(settings);
            conn.Open();

            settings.AutoDetectOdbcSettings(conn);

            using var rdr = conn.GetColumns(catalog, schema, name, null);
            var columns = new List<SourceColumnInfo>();

            // Each field is requested from FieldFinder under several candidate result-column
            // names. For example, the name is requested as COLUMN_NAME, COLUMNNAME or NAME, to
            // cover differing driver column names.
            var colFinder = new FieldFinder(rdr);
            while (rdr.Read())
            {
                columns.Add(new SourceColumnInfo()
                {
                    Name = colFinder.GetString("COLUMN_NAME", "COLUMNNAME", "NAME"),
                    DataType = colFinder.GetString("DATA_TYPE_NAME", "TYPE_NAME", "DATATYPENAME", "TYPENAME"),
                    Description = colFinder.GetString("REMARKS", "DESCRIPTION")
                });
            }
            return columns;
        }

        public System.Collections.Generic.IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
            => GetColumns(settings, dataObject.Catalog?.Name, dataObject.Schema, dataObject.Name);

        public async Task<System.Collections.Generic.IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            using var conn = GetConnection(settings);
            
            await conn.OpenAsync()
                .ConfigureAwait(false);

            settings.AutoDetectOdbcSettings(conn);

            // Using return await keeps the using-scoped connection open until the reader work
            // inside Task.Run has finished.
            return await Task.Run(
                () =>
                {
                    using var rdr = conn.GetColumns(dataObject.Catalog?.Name, dataObject.Schema, dataObject.Name, null);
                    var columns = new List<SourceColumnInfo>();

                    var colFinder = new FieldFinder(rdr);
                    while (rdr.Read())
                    {
                        columns.Add(new SourceColumnInfo()
                        {
                            Name = colFinder.GetString("COLUMN_NAME", "COLUMNNAME", "NAME"),
                            DataType = colFinder.GetString("DATA_TYPE_NAME", "TYPE_NAME", "DATATYPENAME", "TYPENAME"),
                            Description = colFinder.GetString("REMARKS", "DESCRIPTION")
                        });
                    }
                    return columns;

                }).ConfigureAwait(false);
        }

        public OdbcConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
            => new OdbcConnection(settings.GetOdbcConnectionString(true, effectiveDatabase));

        public void GetSampleData(TableImportSettings settings, DataObject dataObject, DataTable dataTable)
        {
            // The connection targets the object's catalog, so the sample SQL runs in that
            // database.
            using var conn = GetConnection(settings, dataObject.Catalog?.Name);
            conn.Open();
            var cmd = conn.CreateCommand();
            cmd.CommandText = settings.GetSampleSql(dataObject, 100);
            using var rdr = cmd.ExecuteReader();
            // Reset drops the table's earlier columns and rows, so Load rebuilds the schema from
            // this result.
            dataTable.Reset();
            dataTable.Load(rdr);
        }

        public async Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, DataTable dataTable, CancellationToken cancellationToken)
        {
            using var conn = GetConnection(settings, dataObject.Catalog?.Name);
            await conn.OpenAsync(cancellationToken).ConfigureAwait(false);

            var cmd = conn.CreateCommand();
            cmd.CommandText = settings.GetSampleSql(dataObject, 100);
            using var rdr = await cmd.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            dataTable.Reset();
            dataTable.Load(rdr);
        }

        public System.Collections.Generic.IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            using var conn = GetConnection(settings);
            conn.Open();

            // The type filter asks for tables and views. Columns 1 to 3 are the schema, the name
            // and the type, and the schema can be DBNull for sources without schemas, which
            // becomes null.
            using var rdr = conn.GetTables(catalog.Name, null, null, "TABLE,VIEW");
            var tables = new List<DataObject>();
            while (rdr.Read())
            {
                tables.Add(new DataObject(catalog, rdr.IsDBNull(1) ? null : rdr.GetString(1), rdr.GetString(2), rdr.GetString(3)));
            }
            return tables;
        }

        public async Task<System.Collections.Generic.IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            return await Task.Run(
                () =>
                {
                    using var conn = GetConnection(settings);
                    conn.Open();
                    using (var rdr = conn.GetTables(catalog.Name, null, null, "TABLE,VIEW"))
                    {
                        var tables = new List<DataObject>();
                        while (rdr.Read())
                        {
                            tables.Add(new DataObject(catalog, rdr.IsDBNull(1) ? null : rdr.GetString(1), rdr.GetString(2), rdr.GetString(3)));
                        }
                        // Only a non-empty result returns here, and otherwise the same open
                        // connection is reused for the schema fallback.
                        if (tables.Count > 0) return tables;
                    }

                    // If no tables added, try using the Tables schema:
                    using var tablesSchema = conn.GetSchema("Tables");
                    {
                        var tables = new List<DataObject>();
                        foreach (DataRow row in tablesSchema.Rows)
                        {
                            // This fallback keeps only the tables and views of the requested catalog and
                            // takes columns 1 to 3 in the same order as above.
                            if (!string.Equals(row[0].ToString(), catalog.Name, StringComparison.Ordinal)) continue;
                            var rowType = row[3].ToString();
                            if (!string.Equals(rowType, "TABLE", StringComparison.OrdinalIgnoreCase) && !string.Equals(rowType, "VIEW", StringComparison.OrdinalIgnoreCase)) continue;
                            // Unlike the reader path, a DBNull schema becomes an empty string
                            // here, because DBNull.ToString returns "".
                            tables.Add(new DataObject(catalog, row[1].ToString(), row[2].ToString(), row[3].ToString()));
                        }
                        // This can still return an empty list when no row matches the catalog and
                        // type.
                        return tables;
                    }
                })
                .ConfigureAwait(false);
        }
    }
}
