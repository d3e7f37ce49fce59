/*
 * Builds connection strings and sample-row queries from table import settings. SQL Server settings
 * go through a SqlConnectionStringBuilder, OLE DB settings through an OleDbConnectionStringBuilder
 * with configurable key names, and Oracle settings through the OraOLEDB provider with a
 * semicolon-separated option string. A database passed in as an argument takes precedence over the
 * one stored in the settings, and free-form options are applied last. Sample queries choose a
 * row-limit clause and identifier quoting, then hand the SQL text to SqlHelper.
 */
using Dax.Metadata;
using Dax.Model.Extractor;
using Microsoft.AnalysisServices.Tabular;
using Microsoft.Data.SqlClient;
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;

namespace WelriTia.Shared.Services
{
    internal static class SqlTableImportSettingsExtension
    {
        public const string SqlConnectionPropertyEncrypt = "Encrypt";
        /// <summary>
        /// GetSqlConnectionString uses this spelling when it rewrites the builder's spaced keyword.
        /// </summary>
        public const string SqlConnectionPropertyTrustServerCertificate = "TrustServerCertificate";

        public static string GetSqlConnectionString(this ISqlTableImportSettings settings, string database = null)
        {
            // The builder writes the keyword with spaces; normalize it to "TrustServerCertificate".
            return settings.GetSqlConnectionStringBuilder(database).ConnectionString
                .Replace("Trust Server Certificate", SqlConnectionPropertyTrustServerCertificate, StringComparison.OrdinalIgnoreCase); 
        }

        private static OleDbConnectionStringBuilder GetOleDbConnectionStringBuilder(this IOleDbTableImportSettings settings, string database,
            bool includeOptions)
        {
            var sb = new OleDbConnectionStringBuilder(); 

            sb.Provider = settings.Provider;
            
            if (!string.IsNullOrEmpty(settings.Server))
                sb[settings.ServerKey ?? "Data Source"] = settings.Server;
            
            if (!string.IsNullOrEmpty(settings.Database))
                sb[settings.DatabaseKey ?? "Initial Catalog"] = settings.Database;

            // This runs after the stored database is written, so a non-empty argument overwrites
            // it under the same key.
            if (!string.IsNullOrEmpty(database))
                sb[settings.DatabaseKey ?? "Initial Catalog"] = database;

            if (!string.IsNullOrEmpty(settings.UserId))
                sb[settings.UserIdKey ?? "User ID"] = settings.UserId;

            if (!string.IsNullOrEmpty(settings.Password))
                sb[settings.PasswordKey ?? "Password"] = settings.Password;

            // Add any additional options into the connection string: 
            if (includeOptions)
                foreach (var kvp in settings.Options)
                    sb[kvp.Key] = kvp.Value;

            return sb;
        }

        public static string GetOleDbConnectionString(this IOleDbTableImportSettings settings, string effectiveDatabase = null,
            bool includeOptions = true)
        {
            return settings.GetOleDbConnectionStringBuilder(effectiveDatabase, includeOptions).ToString();
        }

        public static string GetOracleConnectionString(this IOracleTableImportSettings settings, string effectiveDatabase = null)
        {
            var sb = new OleDbConnectionStringBuilder();
            sb.Provider = "OraOLEDB.Oracle";
            // Unlike the OLE DB builder, server and credentials are assigned even when they are
            // empty.
            sb.DataSource = settings.Server;
            sb["User ID"] = settings.UserId;
            sb["Password"] = settings.Password;

            // Parse AdditionalOptions (e.g., "PLSQLRSet=1;PLSQLMemoforChar=2")
            if (!string.IsNullOrEmpty(settings.AdditionalOptions))
            {
                var options = settings.AdditionalOptions.Split(';');
                foreach (var option in options)
                {
                    // Splitting at the first '=' keeps later '=' characters in the value, so
                    // "A=b=c" gives key "A" and value "b=c"; entries with no '=' at all, such as
                    // an empty entry after a trailing ';', are skipped.
                    var separatorIndex = option.IndexOf('=');
                    if (separatorIndex >= 0)
                    {
                        sb[option.Substring(0, separatorIndex).Trim()] = option.Substring(separatorIndex + 1).Trim();
                    }
                }
            }

            return sb.ConnectionString;
        }

        public static SqlConnectionStringBuilder GetSqlConnectionStringBuilder(this ISqlTableImportSettings settings, string database = null)
        {
            var sb = new SqlConnectionStringBuilder();

            if (!string.IsNullOrEmpty(settings.Server))
                sb.DataSource = settings.Server;
            // The argument wins when it is non-null; otherwise the stored database is used, and
            // the catalog is left unset if the result is empty.
            if (!string.IsNullOrEmpty(database ?? settings.Database))
                sb.InitialCatalog = database ?? settings.Database;

            sb.SetAuthMode(settings.Authentication);

            if (!string.IsNullOrEmpty(settings.UserId))
                sb.UserID = settings.UserId;

            if (!string.IsNullOrEmpty(settings.Password))
                sb.Password = settings.Password;

            // A null Encrypt leaves the builder's default in place.
            if (settings.Encrypt is not null)
                sb.Encrypt = settings.Encrypt.Value;

            // Add any additional options into the connection string: 
            foreach (var kvp in settings.Options)
                if (sb.ContainsKey(kvp.Key))
                    sb[kvp.Key] = kvp.Value;

            return sb;
        }

        /// <summary>
        /// The sample query of an OLE DB, ODBC or Oracle source, in the row-limit syntax and the
        /// identifier quoting that the settings give for it.
        /// </summary>
        public static string GetSampleSql(this TableImportSettings settings, DataObject dataObject, int maxRecords = 100) =>
            SqlHelper.GetSampleSql(settings.RowLimitClause, SqlHelper.QuoteIdentifier(settings.IdentifierQuoting, dataObject), maxRecords);

        public static string GetSampleSql(this ISqlTableImportSettings settings, string schemaName, string objectName, int maxRecords=100)
        {
            // For example, a server ending in ".datawarehouse.fabric.microsoft.com" gets TOP
            // without NOLOCK, while "myserver.database.windows.net" gets plain TOP.
            var serverIsDw = settings.Server.Contains("synapse", StringComparison.OrdinalIgnoreCase)
                || settings.Server.EndsWith(".datawarehouse.pbidedicated.windows.net", StringComparison.OrdinalIgnoreCase)
                || settings.Server.EndsWith(".datawarehouse.fabric.microsoft.com", StringComparison.OrdinalIgnoreCase);

            return SqlHelper.GetSampleSql(
                serverIsDw ? RowLimitClause.TopWithoutNolock : RowLimitClause.Top,
                SqlHelper.QuoteIdentifier(IdentifierQuoting.SquareBracket, schemaName, objectName),
                maxRecords
                );
        }
    }
}
