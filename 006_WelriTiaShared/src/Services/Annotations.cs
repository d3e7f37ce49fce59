/*
 * Shared enums for a workspace's mode, a data provider's kind and a user action's outcome.
 */
namespace WelriTia.Shared.Services;

public enum WorkspaceMode
{
    None,
    File,
    Folder,
    TMDL,
    Unsaved
}

internal enum ProviderKind
{
    None,
    Odbc,
    SqlServer,
    Oracle,
    SqlServerOleDb,
    OleDb
}

public enum UserActionOutcome
{
    Success,
    Cancelled,
    Failure
}
