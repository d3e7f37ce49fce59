/*
 * Reads the structure of an ODBC data source for table import: its databases, the tables and views
 * in one database, the columns of one object, and a sample of its rows. Every method builds its
 * own OdbcConnection from the import settings through GetConnection, opens it and disposes it
 * before returning, so no connection is shared between calls. The catalog and column lookups pass
 * the open connection to settings.AutoDetectOdbcSettings before they query anything. The async
 * variants either run the blocking driver calls on the thread pool or use the async open and
 * reader APIs directly.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Services;
using WelriTia.Utils;

namespace WelriTia.Shared.Connectivity
{
    internal class OdbcSourceInfoProvider : IOdbcSourceInfoProvider
    {
        /// <summary>
        /// Satisfies the interface's IDbConnection-typed member by forwarding to the public
        /// GetConnection, which the methods of this class use to get the concrete OdbcConnection.
        /// </summary>
        IDbConnection ISourceInfoProvider.GetConnection(TableImportSettings settings, string effectiveDatabaseName) => GetConnection(settings, effectiveDatabaseName);

        public IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            using (var connection = GetConnection(settings))
            {
                connection.Open();
                // AutoDetectOdbcSettings gets the open connection before the listing query, so
                // whatever it takes from the driver is in place before any metadata is read.
                settings.AutoDetectOdbcSettings(connection);
                // Only the pattern "%" is passed, and the first field of each returned row is
                // taken as a database name; an empty result gives an empty list.
                using (var cmd = connection.GetTables("%"))
                {
                    var result = new List<DataCatalog>();
                    while (cmd.Read())
                    {
                        var catalog = new DataCatalog(cmd.GetString(0), DataCatalogType.Database);
                        result.Add(catalog);
                    }
                    return result;
                }

            }
        }

        public async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            // Does the same blocking work as GetCatalogs on a thread-pool thread, opening and
            // disposing the connection entirely inside the delegate.
            return await Task.Run(() =>
            {
                using (var connection = GetConnection(settings))
                {
                    connection.Open();
                    settings.AutoDetectOdbcSettings(connection);
                    using (var cmd = connection.GetTables("%"))
                    {
                        var result = new List<DataCatalog>();
                        while (cmd.Read())
                        {
                            var catalog = new DataCatalog(cmd.GetString(0), DataCatalogType.Database);
                            result.Add(catalog);
                        }
                        return result;
                    }

                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Catalog, schema and name narrow the driver's column listing, and a null in any of them
        /// is passed straight through to GetColumns on the connection.
        /// </summary>
        public IList<SourceColumnInfo> GetColumns(TableImportSettings settings, string catalog, string schema, string name)
        {
            using (var connection = GetConnection(settings))
            {
                connection.Open();
                settings.AutoDetectOdbcSettings(connection);

                using (var reader = connection.GetColumns(catalog, schema, name))
                {
                    var result = new List<SourceColumnInfo>();

                    // Each value is requested under several candidate column names, for example
                    // COLUMN_NAME, COLUMNNAME or NAME for the name. Drivers that label their
                    // metadata columns differently therefore map onto the same three properties.
                    var columnFields = new FieldFinder(reader);
                    while (reader.Read())
                    {
                        result.Add(new SourceColumnInfo()
                        {
                            Name = columnFields.GetString("COLUMN_NAME", "COLUMNNAME", "NAME"),
                            DataType = columnFields.GetString("DATA_TYPE_NAME", "TYPE_NAME", "DATATYPENAME", "TYPENAME"),
                            Description = columnFields.GetString("REMARKS", "DESCRIPTION")
                        });
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// A DataObject without a Catalog passes a null catalog instead of failing.
        /// </summary>
        public IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
            => GetColumns(settings, dataObject.Catalog?.Name, dataObject.Schema, dataObject.Name);
        public async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            using (var odbcConnection = GetConnection(settings))
            {
                // The open is awaited, and only the blocking reader loop moves to the thread pool.
                // The connection stays alive until that task finishes, because the task is awaited
                // inside the using block.
                await odbcConnection.OpenAsync().ConfigureAwait(false);
                settings.AutoDetectOdbcSettings(odbcConnection);

                return await Task.Run(() =>
                {
                    using (var reader = odbcConnection.GetColumns(dataObject.Catalog?.Name, dataObject.Schema, dataObject.Name))
                    {
                        var result = new List<SourceColumnInfo>();

                        var columnFields = new FieldFinder(reader);
                        while (reader.Read())
                        {
                            result.Add(new SourceColumnInfo()
                            {
                                Name = columnFields.GetString("COLUMN_NAME", "COLUMNNAME", "NAME"),
                                DataType = columnFields.GetString("DATA_TYPE_NAME", "TYPE_NAME", "DATATYPENAME", "TYPENAME"),
                                Description = columnFields.GetString("REMARKS", "DESCRIPTION")
                            });
                        }

                        return result;
                    }
                }).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Builds the connection but does not open it; callers own and dispose the result. A null
        /// effectiveDatabase gives the same connection string as calling with settings alone.
        /// </summary>
        public OdbcConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            return new OdbcConnection(settings.GetOdbcConnectionString(true, effectiveDatabase));
        }

        public void GetSampleData(TableImportSettings settings, DataObject dataObject, SampleData sampleData)
        {
            // The object's catalog name is passed as the effective database, so the sample query
            // connects to the database the object was listed under; a null Catalog gives the same
            // connection as passing no database.
            using (var connection = GetConnection(settings, dataObject.Catalog?.Name))
            {
                connection.Open();
                var cmd = connection.CreateCommand();
                // The SQL text comes entirely from settings.GetSampleSql for this object.
                // sampleData consumes the reader before the reader and the connection are
                // disposed.
                cmd.CommandText = settings.GetSampleSql(dataObject, 100);
                using (var reader = cmd.ExecuteReader())
                {
                    sampleData.Load(reader);
                }
            }
        }

        public async Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, SampleData sampleData, CancellationToken cancellationToken)
        {
            using (var connection = GetConnection(settings, dataObject.Catalog?.Name))
            {
                // The token reaches the open, the reader execution and the load, so cancellation
                // can stop any of these three awaited steps.
                await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
                var cmd = connection.CreateCommand();
                cmd.CommandText = settings.GetSampleSql(dataObject, 100);
                using (var reader = await cmd.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
                {
                    await sampleData.LoadAsync(reader, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        public IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            using (var connection = GetConnection(settings))
            {
                connection.Open();
                // Only objects typed TABLE or VIEW in the given catalog are requested; reader
                // positions 1, 2 and 3 supply the three values that follow the catalog.
                using(var cmd = connection.GetTables(catalog.Name, null, null, "TABLE,VIEW"))
                {
                    var result = new List<DataObject>();
                    while(cmd.Read())
                    {
                        // Position 1 may be DBNull and is then stored as null; positions 2 and 3
                        // are read with GetString directly.
                        var table = new DataObject(catalog, cmd.IsDBNull(1) ? null : cmd.GetString(1), cmd.GetString(2), cmd.GetString(3));
                        result.Add(table);
                    }
                    return result;
                }
            }
        }

        public async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            return await Task.Run(() =>
            {
                using (var connection = GetConnection(settings))
                {
                    connection.Open();
                    using (var cmd = connection.GetTables(catalog.Name, null, null, "TABLE,VIEW"))
                    {
                        var result = new List<DataObject>();
                        while (cmd.Read())
                        {
                            var table = new DataObject(catalog, cmd.IsDBNull(1) ? null : cmd.GetString(1), cmd.GetString(2), cmd.GetString(3));
                            result.Add(table);
                        }
                        // Unlike GetTablesAndViews, an empty listing does not end the call here:
                        // the connection stays open and the method falls back to the driver's
                        // Tables schema collection.
                        if (result.Count > 0)
                            return result;
                    }

                    using(var schemaTable = connection.GetSchema("Tables"))
                    {
                        var result = new List<DataObject>();
                        foreach(DataRow row in schemaTable.Rows)
                        {
                            // The fallback reads the same positions 1 to 3 and keeps only the
                            // tables and views of the requested catalog.
                            if (!string.Equals(row[0].ToString(), catalog.Name, System.StringComparison.Ordinal)) continue;
                            var rowType = row[3].ToString();
                            // The catalog match is ordinal and case-sensitive, while the type
                            // match ignores case. For a requested catalog Sales, a row with
                            // catalog sales and type view is skipped, and a row with catalog Sales
                            // and type view is kept.
                            if (!string.Equals(rowType, "TABLE", System.StringComparison.OrdinalIgnoreCase) && !string.Equals(rowType, "VIEW", System.StringComparison.OrdinalIgnoreCase)) continue;
                            // A DBNull schema becomes an empty string through ToString here, not
                            // null as in the primary path.
                            var table = new DataObject(catalog, row[1].ToString(), row[2].ToString(), row[3].ToString());
                            result.Add(table);
                        }
                        // If the fallback also finds nothing, the result is an empty list.
                        return result;
                    }
                }
            }).ConfigureAwait(false);
        }
    }
}
