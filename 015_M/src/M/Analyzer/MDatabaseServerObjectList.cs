/*
 * Describes the table of databases on one server and turns a lookup record that names a database
 * into a database record carrying this list's server, type and options.
 */
namespace M.Analyzer;

public class MDatabaseServerObjectList : MTableResult, IImplicitDataSource
{
    string IImplicitDataSource.ConnectionGroup => Server;
    string IImplicitDataSource.Connection => Server;

    public string Database { get; }
    public string Server { get; }
    public ServerType ServerType { get; }
    public Dictionary<string, MResult> Options { get; }

    public MDatabaseServerObjectList(string server, ServerType serverType, string? database = null, IDictionary<string, MResult>? options = null)
    {
        Server = server;
        ServerType = serverType;
        Database = database;
        // Options are copied, so the caller's dictionary can change without affecting this list.
        Options = options is null ? new Dictionary<string, MResult>() : new Dictionary<string, MResult>(options);

        Columns.Add("Name", MTypes.Text);
        Columns.Add("Description", MTypes.Text);
        Columns.Add("Data", MTypes.Table);
        Columns.Add("Kind", MTypes.Text);
    }

    internal override MRecordResult? GetRecord(MRecordResult accessRecord)
    {
        var name = accessRecord.GetText("Name");

        // Only Name is used to pick the database; a record without it yields null.
        if (name is not null)
        {
            return new MDatabaseServerObject(this, name);
        }

        return null;
    }
}
