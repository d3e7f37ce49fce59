/*
 * Reuses every OLE DB schema and sample operation and changes only the connection string, which
 * comes from the settings' Oracle builder.
 */
using System.Data.OleDb;

namespace WelriTia.Shared.Services
{

    internal class OracleSourceInfoProvider : OleDbSourceInfoProvider
    {
        public override OleDbConnection GetConnection(TableImportSettings settings, string effectiveDatabase = null)
        {
            var conn = new OleDbConnection(settings.GetOracleConnectionString(effectiveDatabase));
            return conn;
        }
    }
}
