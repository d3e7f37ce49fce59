/*
 * Describes a table of database objects on one server, addressed by catalog, schema and item, and
 * turns a lookup record into the matching object record. The server name serves as both the
 * connection group and the connection, and no database is fixed.
 */
namespace M.Analyzer;

public class MDatabaseFullObjectList : MTableResult, IImplicitDataSource
{
    string IImplicitDataSource.ConnectionGroup => Server;

    string IImplicitDataSource.Connection => Server;

    string? IImplicitDataSource.Database => null;

    public string Server { get; }

    public ServerType ServerType { get; }

    public Dictionary<string, MResult> Options { get; }

    public MDatabaseFullObjectList(string server, ServerType serverType, IDictionary<string, MResult>? options = null)
    {
        Server = server;
        ServerType = serverType;
        // Options are copied into a new dictionary, so later changes to the caller's dictionary do
        // not reach this list.
        Options = options is null ? new Dictionary<string, MResult>() : new Dictionary<string, MResult>(options);

        Columns.Add("Name", MTypes.Text);
        Columns.Add("Item", MTypes.Text);
        Columns.Add("Schema", MTypes.Text);
        Columns.Add("Catalog", MTypes.Text);
        Columns.Add("Description", MTypes.Text);
        Columns.Add("Data", MTypes.Table);
        Columns.Add("Kind", MTypes.Text);
    }

    internal override MRecordResult? GetRecord(MRecordResult accessRecord)
    {
        var catalog = accessRecord.GetText("Catalog");
        var schema  = accessRecord.GetText("Schema");
        var item    = accessRecord.GetText("Item");

        // All three keys are needed; if any of them is missing, the lookup yields null instead of
        // a record.
        if (catalog is not null && schema is not null && item is not null)
        {
            return new MDatabaseFullObject(this, catalog, schema, item);
        }

        return null;
    }
}
