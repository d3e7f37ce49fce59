namespace M.Analyzer;

/// <summary>
/// DataSourceFactory is a factory for creating the navigation table records for the different data sources.
/// These are the "M value" equivalent of the M.Analyzer.MResult record (which is a "code representation" for analysis purposes).
/// 
/// The method's parameters are strongly typed and do not need to match the parameters of the M function it mimics,
/// but rather get these values from the options object (M.Analyzer.MDataSourceOptions derived object).
/// </summary>
public static class DataSourceFactory
{
    /// <summary>
    /// A null options dictionary falls back to MSqlOptions.Default; otherwise the dictionary is
    /// wrapped as typed options.
    /// </summary>
    public static MResult Sql(string server, string database, IDictionary<string, object?> options) => Sql(server, database, options == null ? MSqlOptions.Default : new MSqlOptions(options));
    public static MResult Sql(string server, string? database = null, MSqlOptions? options = null)
    {
        // An empty or null database lists the server's objects; a database name lists that
        // database's objects instead.
        if (string.IsNullOrEmpty(database))
            return new MSqlServerObjectList(server, ManagedServerType.Sql, options);
        else
            return new MSqlDatabaseObjectList(server, database, ManagedServerType.Sql, options);
    }

    public static MResult Oracle(string server, IDictionary<string, object?> options) => Oracle(server, options == null ? MOracleOptions.Default : new MOracleOptions(options));
    public static MResult Oracle(string server, MOracleOptions? options = null)
    {
        options ??= MOracleOptions.Default;
        // A non-empty Query wins over HierarchicalNavigation, so the navigation flag is never
        // consulted when a native query is given.
        if (!string.IsNullOrEmpty(options.Query))
            return new MDatabaseNativeQueryResult(ServerType.Oracle, server, options.Query, options);
        else  if (options.HierarchicalNavigation)
            return new MDatabaseSchemaObjectList(server, (string?)null, ServerType.Oracle, options);
        else
            return new MDatabaseServerFullObjectList(server, ServerType.Oracle, options);
    }

    public static MResult Databricks(string server, IDictionary<string, object?> options) => Databricks(server, options == null ? MDatabricksOptions.Default : new MDatabricksOptions(options));
    public static MResult Databricks(string server, MDatabricksOptions? options = null)
    {
        options ??= MDatabricksOptions.Default;
        // Without a catalog (database) in the options, the server is navigated hierarchically;
        // otherwise the catalog name is used as a pre-set navigation.
        if (string.IsNullOrEmpty(options.Database))
        {
            return new MDatabaseServerHierarchicalObjectList(server, ServerType.Databricks, (string?)null, options);
        }
        else
        {
            return new MDatabaseServerFullObjectList(server, ServerType.Databricks, options);
        }
    }

    public static MResult OleDb(string connectionString, IDictionary<string, object?> options) => OleDb(connectionString, options == null ? MOleDbOptions.Default : new MOleDbOptions(options));
    public static MResult OleDb(string connectionString, MOleDbOptions? options = null)
    {
        options ??= MOleDbOptions.Default;
        // Same precedence as Oracle: a non-empty Query returns a native query result whatever
        // HierarchicalNavigation says.
        if (!string.IsNullOrEmpty(options.Query))
            return new MDatabaseNativeQueryResult(ServerType.OleDb, connectionString, options.Query, options);
        else if (options.HierarchicalNavigation)
            return new MDatabaseServerHierarchicalObjectList(connectionString, ServerType.OleDb, (string?)null, options);
        else
            return new MDatabaseServerFullObjectList(connectionString, ServerType.OleDb, options);
    }

    /// <summary>
    /// Options may be null here by signature and then become MOdbcOptions.Default.
    /// </summary>
    public static MResult Odbc(string connectionString, string database, IDictionary<string, object?>? options = null) => Odbc(connectionString, database, options == null ? MOdbcOptions.Default : new MOdbcOptions(options));
    public static MResult Odbc(string connectionString, string? database = null, MOdbcOptions? options = null)
    {
        options ??= MOdbcOptions.Default;
        // The database argument is only used for hierarchical navigation; the full object list
        // ignores it.
        if (options.HierarchicalNavigation)
            return new MDatabaseServerHierarchicalObjectList(connectionString, ServerType.Odbc, database, options);
        else
            return new MDatabaseServerFullObjectList(connectionString, ServerType.Odbc, options);
    }
}
