/*
 * Snowflake options with the timeout defaults; navigation is always hierarchical whatever value is
 * supplied, and Warehouse is null unless it is given as a string.
 */
namespace M.Analyzer;
public class MSnowflakeOptions : MTimeoutDataSourceOptions
{
    public override bool HierarchicalNavigation => true;
    public string Warehouse => this["Warehouse"] as string;

    protected internal MSnowflakeOptions() : base(ServerType.Snowflake)
    {
    }

    protected internal MSnowflakeOptions(IDictionary<string, object> options) : base(ServerType.Snowflake, options)
    {
    }

    public static new MSnowflakeOptions Default { get; } = new MSnowflakeOptions();
}
