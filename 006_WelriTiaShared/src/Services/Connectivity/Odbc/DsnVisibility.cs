/*
 * Whether an ODBC data source name belongs to one user or to the whole system.
 */
namespace WelriTia.Shared.Services.Connectivity.Odbc;

internal enum DsnVisibility
{
    User,
    System
}
