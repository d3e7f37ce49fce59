using System;
using System.Data.Odbc;
using System.Linq;

namespace WelriTia.Shared.Services.Connectivity.Odbc
{
    /// <summary>
    /// The ODBC connection string of a table-import source, and the SQL dialect read from its driver.
    /// </summary>
    internal static class OdbcTableImportSettingsExtension
    {
        /// <summary>
        /// DSN, credentials and database from the settings; the options (for example Driver and Server
        /// of a source without a DSN) are written last, as for OLE DB. With omitCredentials the user
        /// and password are left out.
        /// </summary>
        public static string GetOdbcConnectionString(this IOdbcTableImportSettings settings, bool omitCredentials,
            string effectiveDatabase = null, bool includeOptions = true)
        {
            var sb = new OdbcConnectionStringBuilder();
            if (!string.IsNullOrEmpty(settings.Dsn))
                sb.Dsn = settings.Dsn;

            var database = string.IsNullOrEmpty(effectiveDatabase) ? settings.Database : effectiveDatabase;
            if (!string.IsNullOrEmpty(database))
                sb[settings.DatabaseKey ?? "Database"] = database;

            if (!omitCredentials)
            {
                if (!string.IsNullOrEmpty(settings.UserId))
                    sb["UID"] = settings.UserId;
                if (!string.IsNullOrEmpty(settings.Password))
                    sb["PWD"] = settings.Password;
            }

            if (includeOptions && settings.Options != null)
                foreach (var kvp in settings.Options)
                    sb[kvp.Key] = kvp.Value;

            return sb.ConnectionString;
        }

        /// <summary>
        /// Fills the identifier quoting and the row-limit clause the user left unset, from the open
        /// connection's driver: its identifier quote character and its dialect.
        /// </summary>
        public static void AutoDetectOdbcSettings(this OdbcConnection connection, TableImportSettings settings)
        {
            if (settings.IdentifierQuoting == IdentifierQuoting.None)
            {
                var quoted = new OdbcCommandBuilder().QuoteIdentifier("x", connection);
                settings.IdentifierQuoting = quoted[0] switch
                {
                    '"' => IdentifierQuoting.DoubleQuote,
                    '`' => IdentifierQuoting.Backtick,
                    '[' => IdentifierQuoting.SquareBracket,
                    '\'' => IdentifierQuoting.SingleQuote,
                    _ => IdentifierQuoting.None
                };
            }

            if (settings.RowLimitClause == RowLimitClause.None)
            {
                var driver = connection.Driver ?? string.Empty;
                bool Is(params string[] names) => names.Any(n => driver.IndexOf(n, StringComparison.OrdinalIgnoreCase) >= 0);
                settings.RowLimitClause =
                    Is("sqlsrv", "sqlncli", "msodbcsql", "sql server") ? RowLimitClause.Top :
                    Is("psql", "postgres", "myodbc", "maodbc", "maria", "snowflake", "spark", "databricks", "sqlite") ? RowLimitClause.Limit :
                    Is("tdata", "teradata") ? RowLimitClause.Sample :
                    Is("ora", "db2") ? RowLimitClause.ANSI :
                    RowLimitClause.None;
            }
        }
    }
}
