/*
 * Holds an access token, a workspace id kept as a string, and a user principal name for Power BI.
 */
using Dax.Metadata.DirectLake;
using M.Analyzer;
using System.Security.AccessControl;

namespace WelriTia.Shared.Services
{
    internal interface IPowerBIImportSettings
    {
        string AccessToken { get; set; }
        string WorkspaceId { get; set; }
        string UserPrincipalName { get; set; }
    }
}
