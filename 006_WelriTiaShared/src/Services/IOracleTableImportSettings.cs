/*
 * Holds Oracle connection settings: server, credentials and a single string of additional options,
 * unlike the option dictionaries used elsewhere.
 */
using Dax.Metadata.DirectLake;
using M.Analyzer;

namespace WelriTia.Shared.Services
{
    internal interface IOracleTableImportSettings
    {
        // https://learn.microsoft.com/en-us/power-query/connectors/oracle-database#server

        string Server { get; set; }
        string Password { get; set; }
        string UserId { get; set; }
        string AdditionalOptions { get; set; }
    }
}
