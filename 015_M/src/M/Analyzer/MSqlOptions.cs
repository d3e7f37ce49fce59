/*
 * SQL Server options: queryable relational defaults plus typed flags, and a mapping that renames
 * three M options to spaced provider property names.
 */
using M.Analyzer.DictionaryUtils;

namespace M.Analyzer;

public class MSqlOptions : MQueryableDataSourceOptions
{
    /// <summary>
    /// The default is 0L, so the constructor converts a supplied int to long before this getter
    /// reads it.
    /// </summary>
    public long MaxDegreeOfParallelism => GetInt64("MaxDegreeOfParallelism", 0);
    public bool MultiSubnetFailover => GetBool("MultiSubnetFailover", false);
    public bool UnsafeTypeConversions => GetBool("UnsafeTypeConversions", false);
    /// <summary>
    /// Null unless the stored value is an MBinaryResult.
    /// </summary>
    public MBinaryResult? ContextInfo => this["ContextInfo"] as MBinaryResult;
    public bool OmitSRID => GetBool("OmitSRID", false);
 
	public bool EnableCrossDatabaseFolding => GetBool("EnableCrossDatabaseFolding", false);

	protected internal MSqlOptions() : base(ServerType.Sql)
    { }

    protected internal MSqlOptions(IDictionary<string, object> options) : base(ServerType.Sql, options)
    { }

    protected override Dictionary<string, object> GetDefaults()
       => base.GetDefaults()
           .Set("MaxDegreeOfParallelism", 0L)
           .Set("MultiSubnetFailover", false)
           .Set("UnsafeTypeConversions", false)
           .Set("ContextInfo", null)
           .Set("OmitSRID", false)
           .Set("EnableCrossDatabaseFolding", false);

    /// <summary>
    /// Lookup ignores case; a name not listed falls through to the base method, which returns null.
    /// </summary>
    private static readonly IDictionary<string,string> providerProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        { "MultiSubnetFailover", "Multi Subnet Failover" },
        { "CommandTimeout", "Command Timeout" },
        { "ConnectionTimeout", "Connection Timeout" }
    };

    /// <summary>
    /// Only these three options reach GetProviderOptions, e.g. MultiSubnetFailover true becomes
    /// "Multi Subnet Failover"="true", and only when it differs from the false default.
    /// </summary>
    protected override string? GetProviderProperty(string mProperty)
    {
        if (providerProperties.TryGetValue(mProperty, out var result))
        {
            return result;
        }

        return base.GetProviderProperty(mProperty);
    }

    public static new MSqlOptions Default { get; } = new();
}
