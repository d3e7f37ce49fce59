/*
 * Groups enums for connection and save settings: authentication modes, the connection field to
 * focus, custom item severities, data catalog kinds, default save format and detailed server
 * kinds.
 */
namespace WelriTia.Shared.Services;

public enum AuthenticationMode
{
    Integrated,
    MicrosoftEntraMFA,
    Password
}

internal enum ConnectionPromptFocus
{
    ServerName,
    AuthenticationMode,
    Username,
    Password,
    Database
}

internal enum CustomItemType
{
    Error,
    Warning
}

internal enum DataCatalogType
{
    Database,
    Dataflow,
    Lakehouse,
    Warehouse
}

/// <summary>
/// AlwaysAsk is member 0, so it is the default value of this enum.
/// </summary>
internal enum DefaultSaveMode
{
    AlwaysAsk,
    File,
    Folder,
    TMDL,
}


internal enum DetailedServerType
{
    SqlServer,
    AzureSqlDb,
    FabricLakehouse,
    FabricWarehouse,
    FabricSqlDatabase,
    FabricMirroredDatabase,
    SynapseAnalytics,
    SynapseAnalyticsOnDemand,
    Oracle,
    Odbc,
    OleDb,
    Snowflake,
    Dataflow,
    Databricks,
    DatabricksMulticloud
}
