using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DaxLib.Client;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Snowflake.Data.Client;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Holds a sample of source rows together with the reader's schema table and the reader's
    /// source type. Only the members marked JsonProperty are serialized.
    /// </summary>
    class SampleData
    {
        public SampleData(DataTable dataTable)
        {
            Data = dataTable;
        }

        [JsonProperty]
        public DataTable Data { get; private set; }

        [JsonProperty]
        public DataTable Schema { get; private set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public SourceType Type { get; private set; }

        /// <summary>
        /// Copies references, not contents, so afterwards both instances share the same DataTable
        /// objects.
        /// </summary>
        public void Assign(SampleData other)
        {
            Data = other.Data;
            Schema = other.Schema;
            Type = other.Type;
        }

        void SetType(DbDataReader reader)
        {
            // Any other reader type becomes Unknown. GetImportColumns passes this value on to
            // FromSchemaRow.
            Type = reader switch
            {
                OdbcDataReader => SourceType.Odbc,
                SqlDataReader => SourceType.Sql,
                OleDbDataReader => SourceType.OleDb,
                SnowflakeDbDataReader => SourceType.Snowflake,
                _ => SourceType.Unknown
            };
        }

        /// <summary>
        /// Returns per-column import metadata. When the reader provided a schema table, the metadata is taken
        /// from its rows. Otherwise falls back to the simpler runtime DataColumn information already in <see cref="Data"/>.
        /// </summary>
        public IEnumerable<SourceColumnInfo> GetImportColumns()
        {
            // An empty schema table is treated the same as a null one, and the columns of Data are
            // used instead.
            if (Schema is not null && Schema.Rows.Count > 0)
            {
                return Schema.Rows
                    .OfType<DataRow>()
                    .Select(r => SourceColumnInfo.FromSchemaRow(r, Type));
            }

            return Data.Columns.OfType<DataColumn>().Select(c => new SourceColumnInfo(c));
        }

        public void Load(DbDataReader reader)
        {
            SetType(reader);
            Data.Reset(); // Resets all columns created and removes all rows.

            // The schema table can be null in some providers (esp. ODBC drivers that don't implement GetSchemaTable properly)
            try
            {
                // The schema must be read before Data.Load, because Data.Load consumes the reader.
                Schema = reader.GetSchemaTable();
            }
            catch
            {
                // Clearing the schema also drops one left over from an earlier load, so stale
                // metadata never pairs with new rows.
                Schema = null;
            }

            Data.Load(reader);
        }

        public async Task LoadAsync(DbDataReader reader, CancellationToken cancellationToken = default)
        {
            SetType(reader);
            Data.Reset(); // Resets all columns created and removes all rows.

            // Not all providers implement the schema table, so fall back to null on failure.
            try
            {
                Schema = await reader.GetSchemaTableAsync(cancellationToken).ConfigureAwait(false);
            }
            catch
            {
                Schema = null;
            }

            // Data.Load has no async form, so the rows are read synchronously. This may run on a
            // thread-pool thread because of ConfigureAwait(false).
            Data.Load(reader);
        }
    }
}
