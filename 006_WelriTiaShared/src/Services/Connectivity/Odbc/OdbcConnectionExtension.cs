/*
 * Provides ODBC catalog queries that list tables and columns by calling a non-public OdbcCommand
 * method through reflection. That method takes an array of four restriction strings plus a numeric
 * function selector, and it returns an OdbcDataReader. The async variants run the synchronous
 * calls on the thread pool. When the connection has a positive ConnectionTimeout, they also stop
 * waiting after that many seconds.
 */
using System;
using System.Data.Odbc;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services.Connectivity.Odbc
{
    internal static class OdbcConnectionExtension
    {
        /// <summary>
        /// Function selectors passed to the reflected method: 54 requests a table listing and 40 a
        /// column listing, matching the ODBC SQLTables and SQLColumns function identifiers.
        /// </summary>
        const ushort ODBC_SQLTABLES = 54;
        const ushort ODBC_SQLCOLUMNS = 40;

        public static OdbcDataReader GetTables(this OdbcConnection connection, string catalogRestriction = null,
            string schemaRestriction = null, string nameRestriction = null, string typeRestriction = null)
        {
            // The method is looked up by name on every call, so a runtime whose OdbcCommand lacks
            // this private member fails here.
            var method = typeof(OdbcCommand).GetMethod("ExecuteReaderFromSQLMethod",
                BindingFlags.Instance | BindingFlags.NonPublic)!;

            // The command is disposed when this method returns. The returned reader belongs to the
            // caller.
            using var command = connection.CreateCommand();
            // The restriction array is the first argument and the selector the second. A null
            // restriction leaves that level unfiltered. `as` yields null if the result is not an
            // OdbcDataReader.
            return method.Invoke(command,
                new object[] { new object[] { catalogRestriction, schemaRestriction, nameRestriction, typeRestriction }, ODBC_SQLTABLES }) as
                OdbcDataReader;
        }

        public static OdbcDataReader GetColumns(this OdbcConnection connection, string catalogRestriction = null,
            string schemaRestriction = null, string tableRestriction = null, string columnRestriction = null)
        {
            var method = typeof(OdbcCommand).GetMethod("ExecuteReaderFromSQLMethod",
                BindingFlags.Instance | BindingFlags.NonPublic)!;

            using var command = connection.CreateCommand();
            return method.Invoke(command,
                new object[] { new object[] { catalogRestriction, schemaRestriction, tableRestriction, columnRestriction }, ODBC_SQLCOLUMNS }) as
                OdbcDataReader;
        }

        /// <summary>
        /// The third and fourth arguments go to GetTables as its name and type restrictions, in
        /// that order.
        /// </summary>
        public static async Task<OdbcDataReader> GetTablesAsync(this OdbcConnection connection, string catalogRestriction = null,
            string schemaRestriction = null, string tableRestriction = null, string columnRestriction = null, CancellationToken cancellationToken = default)
        {
            // With ConnectionTimeout 15, WaitAsync throws TimeoutException after 15 seconds, but
            // the background GetTables call keeps running. A timeout of 0 or less waits without a
            // bound.
            if (connection.ConnectionTimeout > 0)
            {
                return await Task.Run(() => connection.GetTables(catalogRestriction, schemaRestriction, tableRestriction,
                        columnRestriction)
                    , cancellationToken).WaitAsync(TimeSpan.FromSeconds(connection.ConnectionTimeout), cancellationToken);
            }

            return await Task.Run(() => connection.GetTables(catalogRestriction, schemaRestriction, tableRestriction, columnRestriction), cancellationToken).ConfigureAwait(false);
        }

        public static async Task<OdbcDataReader> GetColumnsAsync(this OdbcConnection connection, string catalogRestriction = null,
            string schemaRestriction = null, string tableRestriction = null, string columnRestriction = null, CancellationToken cancellationToken = default)
        {
            // Same timeout rule as GetTablesAsync. With a positive timeout the caller stops
            // waiting, but the column query itself is not stopped.
            if (connection.ConnectionTimeout > 0)
            {
                return await Task.Run(() => connection.GetColumns(catalogRestriction, schemaRestriction, tableRestriction,
                        columnRestriction)
                    , cancellationToken).WaitAsync(TimeSpan.FromSeconds(connection.ConnectionTimeout), cancellationToken);
            }

            return await Task.Run(() => connection.GetColumns(catalogRestriction, schemaRestriction, tableRestriction, columnRestriction), cancellationToken).ConfigureAwait(false);
        }
    }
}
