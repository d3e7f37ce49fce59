/*
 * Holds SQL connection settings: an authentication mode, a nullable encryption flag, the database,
 * option pairs, server, credentials, and whether to save the password.
 */
using Dax.Metadata.DirectLake;
using M.Analyzer;
using System.Collections.Generic;
using System.Security.AccessControl;

namespace WelriTia.Shared.Services
{

    internal interface ISqlTableImportSettings
    {
        AuthMode Authentication { get; set; }
        bool? Encrypt { get; set; }
        string Database { get; set; }
        Dictionary<string, string> Options { get; set; }
        string Password { get; set; }
        string Server { get; set; }
        string UserId { get; set; }
        bool SavePassword { get; set; }
    }
}
