/*
 * Holds OLE DB connection settings for import: a provider, option pairs, a row-limit clause,
 * identifier quoting, an authentication mode and a server type.
 */
using Dax.Metadata.DirectLake;
using M.Analyzer;
using System.Collections.Generic;

namespace WelriTia.Shared.Services
{
    internal interface IOleDbTableImportSettings
    {
        string Provider { get; set; }
        Dictionary<string, string> Options { get; set; }
        RowLimitClause RowLimitClause { get; set; }
        IdentifierQuoting IdentifierQuoting { get; set; }

        /// <summary>
        /// Server, password, user and database each pair with a matching Key property, while
        /// provider and options have none.
        /// </summary>
        string Server { get; set; }
        string ServerKey { get; set; }
        string Password { get; set; }
        string PasswordKey { get; set; }    
        string UserId { get; set; }
        string UserIdKey { get; set; }
        string Database { get; set; }
        string DatabaseKey { get; set; }
        AuthMode Authentication { get; set; }

        M.Analyzer.ServerType ServerType { get; set; }
    }
}
