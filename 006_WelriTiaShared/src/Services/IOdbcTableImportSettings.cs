/*
 * Holds ODBC connection settings for import: a DSN, credentials, option pairs, a row-limit clause,
 * identifier quoting, a database with a DatabaseKey, and a server type.
 */
using Dax.Metadata.DirectLake;
using M.Analyzer;
using System.Collections.Generic;

namespace WelriTia.Shared.Services
{
    internal interface IOdbcTableImportSettings
    {
        string Dsn { get; set; }
        string UserId { get; set; }
        string Password { get; set; }
        Dictionary<string, string> Options { get; set; }
        RowLimitClause RowLimitClause { get; set; }
        IdentifierQuoting IdentifierQuoting { get; set; }
        string Database { get; set; }
        string DatabaseKey { get; set; }
        M.Analyzer.ServerType ServerType { get; set; }
    }
}
