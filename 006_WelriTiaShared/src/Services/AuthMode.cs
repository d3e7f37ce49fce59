namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Sign-in modes for SQL and OLE DB table-import sources; names starting with Aad are Azure AD
    /// variants. AccessToken signs in with a token obtained elsewhere.
    /// </summary>
    internal enum AuthMode
    {
        Sql,
        WindowsIntegrated,
        AadInteractive,
        AadPassword,
        AadIntegrated,
        AadServicePrincipal,
        AccessToken,
    }

    /// <summary>
    /// Sign-in modes for Databricks table-import sources.
    /// </summary>
    internal enum DatabricksAuthMode
    {
        AzureAD,
        AccessToken,
        Basic,
        OAuth,
        ServicePrincipal,
    }
}
