/*
 * Adds a Query accessor to relational options; Query has no default, so it is null unless a caller
 * supplies a string.
 */
namespace M.Analyzer;

public abstract class MQueryableDataSourceOptions : MRelationalDataSourceOptions
{
    public string? Query => this["Query"] as string;

    protected internal MQueryableDataSourceOptions(ServerType serverType)
    : base(serverType)
    { }

    protected internal MQueryableDataSourceOptions(ServerType serverType, IDictionary<string, object> options)
        : base(serverType, options)
    { }
}
