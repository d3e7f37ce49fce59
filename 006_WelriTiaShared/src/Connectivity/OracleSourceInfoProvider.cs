/*
 * Adapts the OLE DB metadata reader to Oracle, which is reached through its own connection string.
 * The server from the settings is reported as the only catalog. Tables and views come from a query
 * over all_objects that leaves out a fixed list of owners, and columns are read from the result
 * schema of the sample query instead of a schema rowset. The inherited sample-data methods call
 * the overridden GetConnection, so they use the Oracle connection too.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Connectivity
{
    internal class OracleSourceInfoProvider : OleDbSourceInfoProvider
    {
        /// <summary>
        /// Every owner outside the excluded list contributes its tables and views. OWNER,
        /// OBJECT_NAME and OBJECT_TYPE fill the schema, name and type positions that GetDataObjects
        /// reads.
        /// </summary>
        private const string TableAndViewMetadataQuery = @"select OWNER, OBJECT_NAME, OBJECT_TYPE from all_objects 
where OBJECT_TYPE in ('TABLE', 'VIEW') and OWNER not in ('SYS', 'CTXSYS', 'MDSYS', 'ORDDATA', 'ORDSYS', 'OLAPSYS', 'OUTLN', 'SYSTEM', 'WMSYS', 'XDB')";

        public override OleDbConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            return new OleDbConnection(settings.GetOracleConnectionString(effectiveDatabase));
        }

        /// <summary>
        /// The catalog list always has exactly one entry, named after settings.Server.
        /// </summary>
        private IList<DataCatalog> GetCatalogsFromSettings(TableImportSettings settings)
        {
            return new[] { new DataCatalog(settings.Server, DataCatalogType.Database) };
        }

        public override IList<DataCatalog> GetCatalogs(TableImportSettings settings)
        {
            // Hack to avoid snooping through user schemas when probing for connection string structure:
            using (var connection = GetConnection(settings))
            {
                // Opening and then disposing the connection makes bad settings or an unreachable
                // server throw here; nothing is read from the connection.
                connection.Open();
            }

            return GetCatalogsFromSettings(settings);
        }

        public override async Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, CancellationToken cancellationToken)
        {
            using (var connection = GetConnection(settings))
            {
                await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
            }

            return GetCatalogsFromSettings(settings);
        }

        /// <summary>
        /// The catalog argument is not part of the query: every visible table and view is attached
        /// to it, whatever its owner.
        /// </summary>
        public override IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog)
        {
            using (var connection = GetConnection(settings))
            {
                connection.Open();
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = TableAndViewMetadataQuery;

                    using (var reader = cmd.ExecuteReader())
                    {
                        return GetDataObjects(catalog, reader);
                    }
                }
            }
        }

        public override async Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, CancellationToken cancellationToken)
        {
            using (var connection = GetConnection(settings))
            {
                await connection.OpenAsync().ConfigureAwait(false);
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = TableAndViewMetadataQuery;

                    using (var reader = await cmd.ExecuteReaderAsync().ConfigureAwait(false))
                    {
                        return GetDataObjects(catalog, reader);
                    }
                }
            }
        }

        /// <summary>
        /// Both table listings share this reader loop. It reads positions 0 to 2 with GetString in
        /// query order, so the select list of TableAndViewMetadataQuery must stay OWNER,
        /// OBJECT_NAME, OBJECT_TYPE.
        /// </summary>
        private static List<DataObject> GetDataObjects(DataCatalog catalog, IDataReader reader)
        {
            List<DataObject> result = new List<DataObject>();
            while (reader.Read())
            {
                var table = new DataObject(catalog, reader.GetString(0), reader.GetString(1), reader.GetString(2));
                result.Add(table);
            }

            return result;
        }

        /// <summary>
        /// Column metadata comes from running the sample query with SchemaOnly, which returns
        /// result column information without rows. FromSchemaRow converts each schema row as an
        /// OleDb source, so an object whose sample query fails raises an exception instead of
        /// returning a column list.
        /// </summary>
        public override IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject)
        {
            using (var connection = GetConnection(settings))
            {
                connection.Open();

                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = settings.GetSampleSql(dataObject, 100);

                    using (var reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly))
                    {
                        return reader.GetSchemaTable().Rows.OfType<DataRow>().Select(r => SourceColumnInfo.FromSchemaRow(r, SourceType.OleDb)).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as GetColumns, with the token passed to the open, the execution
        /// and the schema read.
        /// </summary>
        public override async Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, CancellationToken cancellationToken)
        {
            using (var connection = GetConnection(settings))
            {
                await connection.OpenAsync(cancellationToken).ConfigureAwait(false);

                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = settings.GetSampleSql(dataObject, 100);

                    using (var reader = await cmd.ExecuteReaderAsync(CommandBehavior.SchemaOnly, cancellationToken).ConfigureAwait(false))
                    {
                        return (await reader.GetSchemaTableAsync(cancellationToken).ConfigureAwait(false)).Rows.OfType<DataRow>().Select(r => SourceColumnInfo.FromSchemaRow(r, SourceType.OleDb)).ToList();
                    }
                }
            }
        }
    }
}
