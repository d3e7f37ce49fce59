/*
 * Represents one database on a server as a record with Name, Description, Data and Kind fields,
 * where Data lists the database's schemas. It can be built from a server list, taking that list's
 * server, type and options.
 */
namespace M.Analyzer;

public class MDatabaseServerObject : MRecordResult, IImplicitDataSource
{
    string IImplicitDataSource.ConnectionGroup => Server;

    string IImplicitDataSource.Connection => Server;

    public string Server { get; }

    public string Database { get; }

    public ServerType ServerType { get; }

    public Dictionary<string, MResult> Options { get; }

    public MDatabaseServerObject(MDatabaseServerObjectList serverResult, string database)
        :this(serverResult.Server, database, serverResult.ServerType, serverResult.Options)
    {
        
    }

    public MDatabaseServerObject(string server, string database, ServerType serverType, IDictionary<string, MResult>? options = null)
        :base(null)
    {
        Server = server;
        Database = database;
        ServerType = serverType;
        // The options are copied here as well, so each database record owns its own dictionary.
        Options = options is null ? new Dictionary<string, MResult>() : new Dictionary<string, MResult>(options);

        Fields.Add("Name", new MTextResult(Database));
        Fields.Add("Description", new MTextResult());
        Fields.Add("Data", new MDatabaseSchemaObjectList(this));
        Fields.Add("Kind", new MTextResult("Database"));
    }

    public override MResult Get(string fieldName)
    {
        // Each read of Data builds a fresh schema list from this object rather than returning the
        // one stored in Fields.
        if (fieldName == "Data")
        {
            return new MDatabaseSchemaObjectList(this);
        }

        return base.Get(fieldName);
    }
}
