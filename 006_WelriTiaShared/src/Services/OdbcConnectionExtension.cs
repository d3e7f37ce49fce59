/*
 * Adds table and column catalog queries to OdbcConnection by invoking a non-public OdbcCommand
 * method through reflection. Each query passes four restriction strings and a constant that
 * selects the catalog function to run.
 */
using System.Data.Odbc;
using System.Reflection;

namespace WelriTia.Shared.Services
{
    internal static class OdbcConnectionExtension
    {
        private const ushort ODBC_SQLTABLES = 54;
        private const ushort ODBC_SQLCOLUMNS = 40;

        public static OdbcDataReader GetTables(this OdbcConnection connection, string catalogRestriction = null, string schemaRestriction = null, string nameRestriction = null, string typeRestriction = null)
        {
            // The method is looked up by name on every call; if it does not exist, GetMethod
            // returns null and Invoke throws.
            MethodInfo executeReader = typeof(OdbcCommand).GetMethod("ExecuteReaderFromSQLMethod", BindingFlags.Instance | BindingFlags.NonPublic);

            using (var command = connection.CreateCommand())
            {
                // Restrictions go in catalog, schema, name, type order, and a null restriction is
                // passed as-is. The result is cast with as, so an unexpected return type gives
                // null instead of an exception.
                return executeReader.Invoke(command, new object[] { new object[] { catalogRestriction, schemaRestriction, nameRestriction, typeRestriction }, ODBC_SQLTABLES }) as OdbcDataReader;
            }
        }

        public static OdbcDataReader GetColumns(this OdbcConnection connection, string catalogRestriction = null, string schemaRestriction = null, string tableRestriction = null, string columnRestriction = null)
        {
            MethodInfo executeReader = typeof(OdbcCommand).GetMethod("ExecuteReaderFromSQLMethod", BindingFlags.Instance | BindingFlags.NonPublic);

            using (var command = connection.CreateCommand())
            {
                // Same call as GetTables, with the column restriction in the fourth slot and the
                // column constant selecting the function.
                return executeReader.Invoke(command, new object[] { new object[] { catalogRestriction, schemaRestriction, tableRestriction, columnRestriction }, ODBC_SQLCOLUMNS }) as OdbcDataReader;
            }
        }
    }
}
