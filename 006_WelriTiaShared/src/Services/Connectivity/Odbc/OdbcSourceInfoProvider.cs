/*
 * Reads metadata and sample rows from an ODBC source. Each public operation opens its own
 * OdbcConnection through GetOpenConnectionAsync and disposes it before returning. Catalogs, tables
 * and views first come from the driver's catalog functions, and fall back to GetSchema when that
 * call throws or returns nothing. Columns are read through FieldFinder, which accepts several
 * alternative result-column names. Opening connections is serialized by a semaphore shared across
 * all calls on one instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services.Connectivity.Odbc
{
    internal class OdbcSourceInfoProvider : IOdbcSourceInfoProvider, IAsyncSourceInfoProvider
    {
        /// <summary>
        /// Protected so derived providers can report through the same telemetry sink.
        /// </summary>
        protected readonly ITelemetry _telemetry;
        /// <summary>
        /// Initial and maximum count of 1 means only one connection open is in progress at a time
        /// per provider instance.
        /// </summary>
        private readonly SemaphoreSlim _connectionSemaphore = new(1, 1);

        public OdbcSourceInfoProvider(ITelemetry telemetry)
        {
            _telemetry = telemetry;
        }

        public virtual async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            // Passes a null database, so no database override is applied to the connection string.
            using (var con = await GetOpenConnectionAsync(settings, null, cancellationToken).ConfigureAwait(false))
            {
                con.AutoDetectOdbcSettings(settings);

                try
                {
                    // Under the ODBC SQLTables convention, "%" as the catalog with empty schema,
                    // table and type enumerates catalogs, so column 0 of each row is a catalog
                    // name.
                    using (var tableReader = await con.GetTablesAsync("%", "", "", "", cancellationToken))
                    {
                        var catalogs = new List<DataCatalog>();
                        while (tableReader.Read())
                        {
                            catalogs.Add(new DataCatalog(tableReader.GetString(0), DataCatalogType.Database));
                        }
                        return catalogs;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the catalog enumeration is logged and replaced by the
                    // GetSchema fallback rather than passed to the caller.
                    _telemetry.TrackException(ex, "OdbcSourceInfoProvider:GetCatalogsAsync:GetTablesFallback");
                    // Fallback for drivers that don't support specifying an empty catalog name (e.g. Snowflake; for default DB):
                    var tables = await con.GetSchemaAsync("tables", cancellationToken);
                    // Many tables share a catalog, so the set keeps one entry per catalog name.
                    var uniqueCatalogs = new HashSet<string>();
                    foreach (DataRow table in tables.Rows)
                    {
                        var tableCatalog = table["TABLE_CAT"]?.ToString();
                        uniqueCatalogs.Add(tableCatalog);
                    }
                    // The fallback result is sorted by name, while the primary path keeps the
                    // driver's row order.
                    return uniqueCatalogs.Select(n => new DataCatalog(n, DataCatalogType.Database)).OrderBy(n => n.Name).ToList();
                }
            }
        }

        public async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, string catalog, string schema, string name, CancellationToken cancellationToken)
        {
            using (var con = await GetOpenConnectionAsync(settings, catalog, cancellationToken).ConfigureAwait(false))
            {
                con.AutoDetectOdbcSettings(settings);

                // Unlike the DataObject overload, the connection here is also opened with the
                // catalog as its database override, and the catalog is passed as a filter as well.
                using (var columns = await con.GetColumnsAsync(catalog, schema, name, null, cancellationToken).ConfigureAwait(false))
                {
                    var result = new List<SourceColumnInfo>();
                    // Drivers name catalog-function result columns differently, hence the
                    // alternative names below. A null scale from GetInt becomes 0.
                    var fieldFinder = new FieldFinder(columns);
                    while (columns.Read())
                    {
                        result.Add(new SourceColumnInfo
                        {
                            Name = fieldFinder.GetString("COLUMN_NAME", "COLUMNNAME", "NAME"),
                            DataType = fieldFinder.GetString("DATA_TYPE_NAME", "TYPE_NAME", "DATATYPENAME", "TYPENAME"),
                            Description = fieldFinder.GetString("REMARKS", "DESCRIPTION"),
                            NumericScale = fieldFinder.GetInt("SCALE", "DIGITS", "DECIMAL_DIGITS", "NUMERIC_SCALE") ?? 0
                        });
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Uses dataObject.Catalog only as a filter for the columns call. A null Catalog passes a
        /// null catalog filter.
        /// </summary>
        public async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            // Opens without a database override.
            using (var con = await GetOpenConnectionAsync(settings, null, cancellationToken))
            {
                con.AutoDetectOdbcSettings(settings);

                using (var columns = await con.GetColumnsAsync(dataObject.Catalog?.Name, dataObject.Schema, dataObject.Name, null, cancellationToken).ConfigureAwait(false))
                {
                    var result = new List<SourceColumnInfo>();
                    var fieldFinder = new FieldFinder(columns);
                    while (columns.Read())
                    {
                        result.Add(new SourceColumnInfo
                        {
                            Name = fieldFinder.GetString("COLUMN_NAME", "COLUMNNAME", "NAME"),
                            DataType = fieldFinder.GetString("DATA_TYPE_NAME", "TYPE_NAME", "DATATYPENAME", "TYPENAME"),
                            Description = fieldFinder.GetString("REMARKS", "DESCRIPTION"),
                            NumericScale = fieldFinder.GetInt("SCALE", "DIGITS", "DECIMAL_DIGITS", "NUMERIC_SCALE") ?? 0
                        });
                    }
                    return result;
                }
            }
        }

        public async Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, SampleData sampleData, CancellationToken cancellationToken)
        {
            // Opens the connection on the object's own catalog so that the generated SQL runs
            // against that database.
            using (var connection = await GetOpenConnectionAsync(settings, dataObject.Catalog?.Name, cancellationToken).ConfigureAwait(false))
            {
                var command = connection.CreateCommand();
                // The 100 passed to GetSampleSql is the sample size requested from the SQL
                // builder.
                command.CommandText = settings.GetSampleSql(dataObject, 100);

                using DbDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
                // The reader is disposed when the using block ends, which happens before the
                // connection is disposed.
                await sampleData.LoadAsync(reader, cancellationToken).ConfigureAwait(false);
            }
        }

        public virtual async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            using (var con = await GetOpenConnectionAsync(settings, null, cancellationToken).ConfigureAwait(false))
            {
                // Give priority to using the ODBC driver's built-in method to get tables:
                using (var tableReader = await con.GetTablesAsync(catalog.Name, null, null, "TABLE,VIEW", cancellationToken).ConfigureAwait(false))
                {
                    var objects = new List<DataObject>();
                    while (tableReader.Read())
                    {
                        // Columns 1 to 3 follow the SQLTables layout of schema, table name and
                        // table type. A DBNull schema becomes null. The given catalog object is
                        // reused rather than reading column 0.
                        objects.Add(new DataObject(catalog, tableReader.IsDBNull(1) ? null : tableReader.GetString(1), tableReader.GetString(2), tableReader.GetString(3)));
                    }
                    // An empty result counts as unsupported and falls through to the GetSchema
                    // fallback.
                    if (objects.Count > 0)
                    {
                        return objects;
                    }
                }

                // Next, fallback on the GetSchema method:
                if (cancellationToken.IsCancellationRequested) throw new OperationCanceledException();
                // The fallback reads every table the driver reports and filters the rows locally
                // by catalog and type.
                using (var table = await con.GetSchemaAsync("Tables", cancellationToken))
                {
                    var objects = new List<DataObject>();
                    foreach (DataRow row in table.Rows)
                    {
                        var rowCatalog = row[0].ToString();
                        // Catalog matching is case-sensitive. For example, a row catalog "sales"
                        // is skipped when catalog.Name is "Sales".
                        if (!string.Equals(rowCatalog, catalog.Name, StringComparison.Ordinal)) continue;
                        var rowType = row[3].ToString();
                        // Table types are matched case-insensitively. For example, "view" is kept
                        // while "SYSTEM TABLE" is skipped.
                        if (!string.Equals(rowType, "TABLE", StringComparison.OrdinalIgnoreCase) && !string.Equals(rowType, "VIEW", StringComparison.OrdinalIgnoreCase)) continue;
                        // The schema comes through ToString here, so a missing schema does not
                        // become null as it does on the primary path.
                        objects.Add(new DataObject(catalog, row[1].ToString(), row[2].ToString(), row[3].ToString()));
                    }
                    return objects;
                }
            }
        }

        /// <summary>
        /// Explicit interface implementation that returns the same opened OdbcConnection typed as
        /// IDbConnection.
        /// </summary>
        async Task<IDbConnection> IAsyncSourceInfoProvider.GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabaseName, CancellationToken cancellationToken)
        {
            return await GetOpenConnectionAsync(settings, effectiveDatabaseName, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds an unopened connection from the same connection-string arguments. The caller must
        /// open and dispose it.
        /// </summary>
        protected virtual OdbcConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            return new(settings.GetOdbcConnectionString(false, effectiveDatabase, true));
        }

        public virtual async Task<OdbcConnection> GetOpenConnectionAsync(TableImportSettings settings, string effectiveDatabaseName, CancellationToken cancellationToken)
        {
            // The wait happens before the try block, so a cancelled wait throws without calling
            // Release on a slot it never acquired.
            await _connectionSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);

            try
            {
                var connectionString = settings.GetOdbcConnectionString(false, effectiveDatabaseName, true);
                var connection = new OdbcConnection(connectionString);
                await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
                return connection;
            }
            finally
            {
                // The slot is released even when OpenAsync throws. Only the open is serialized:
                // returned connections may then be used concurrently.
                _connectionSemaphore.Release();
            }
        }
    }
}
