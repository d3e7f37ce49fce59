/*
 * Passes a database table or native-query result to a schema-request handler, copying its
 * connection fields and keeping the object itself so the handler can add columns to it.
 */
namespace M.Analyzer;

public class RequestDatabaseSchemaEventArgs
{
    public string Server { get; }
    public ServerType ServerType { get; }
    public string? Database { get; }
    public string? Schema { get; }
    public string? ObjectName { get; }

    public string? Query { get; }

    MTableResult Result { get; }
    
    public IImplicitDataSource ImplicitDataSource { get; }

    public bool Handled { get; set; }
    public string? ErrorMessage { get; set; }
    public bool ErrorHandled { get; set; }

    internal RequestDatabaseSchemaEventArgs(MDataTableResult databaseObject)
    {
        Server = databaseObject.Server;
        ServerType = databaseObject.ServerType;
        Database = databaseObject.Database;
        Schema = databaseObject.Schema;
        ObjectName = databaseObject.Name;
        // Result and ImplicitDataSource both point at the passed object, so columns added here
        // land on it.
        Result = databaseObject;
        ImplicitDataSource = databaseObject;
    }

    internal RequestDatabaseSchemaEventArgs(MDatabaseNativeQueryResult nativeQuery)
    {
        Server = nativeQuery.Server;
        ServerType = nativeQuery.ServerType;
        Database = nativeQuery.Database;
        Query = nativeQuery.Query;
        Result = nativeQuery;
        ImplicitDataSource = nativeQuery;
    }

    public void AddColumn(string columnName, MTypeResult dataType)
    {
        // A name already present is ignored, so the first type given for a column wins.
        if (!Result.Columns.Contains (columnName))
            Result.Columns.Add(columnName, dataType);
    }
}
