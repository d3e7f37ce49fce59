/*
 * Options for the PostgreSql server type, carrying only the inherited queryable relational and
 * timeout defaults.
 */
namespace M.Analyzer;
public class MPostgreSqlOptions : MQueryableDataSourceOptions
{
    protected internal MPostgreSqlOptions()
    : base(ServerType.PostgreSql)
    { }

    protected internal MPostgreSqlOptions(IDictionary<string, object> options)
        : base(ServerType.PostgreSql, options)
    { }

    public static new MPostgreSqlOptions Default { get; } = new();
}
