/*
 * Options for the Oracle server type with only the inherited queryable relational and timeout
 * defaults.
 */
namespace M.Analyzer;

public class MOracleOptions : MQueryableDataSourceOptions
{
    protected internal MOracleOptions()
        : base(ServerType.Oracle)
    { }

    protected internal MOracleOptions(IDictionary<string, object> options)
        : base(ServerType.Oracle, options)
    { }
    public static new MOracleOptions Default { get; } = new();
}
