/*
 * Names the authentication choices for a SQL connection as fixed enum values.
 */
namespace WelriTia.Shared.Services
{
    internal enum SqlAuthMode
    {
        Sql,
        WindowsIntegrated,
        AadInteractive,
        AadPassword,
        AadIntegrated,
        AadServicePrincipal,
    }
}
