/*
 * Databricks options in which Catalog, Database and the other string keys default to null; Catalog
 * and Database are kept out of provider options, and every other key passes through under its own
 * name.
 */
using M.Analyzer.DictionaryUtils;

namespace M.Analyzer;

public class MDatabricksOptions : MDataSourceOptions
{
    public string? Catalog => this["Catalog"] as string;
    public string? Database => this["Database"] as string;
    /// <summary>
    /// Not stored in the option dictionary, so it never reaches provider options or the M record
    /// text.
    /// </summary>
    public bool IsMulticloud { get; set; } = false;
    public string? EnableAutomaticProxyDiscovery => this["EnableAutomaticProxyDiscovery"] as string;
    public string? QueryTags => this["QueryTags"] as string;
    public string? Implementation => this["Implementation"] as string;
    public string? MetricViewBiCompatibilityMode => this["MetricViewBiCompatibilityMode"] as string;
    /// <summary>
    /// There is no CommandTimeout default here because this class derives directly from
    /// MDataSourceOptions, so the value is null unless supplied.
    /// </summary>
    public TimeSpan? CommandTimeout => GetTimeSpan("CommandTimeout");

    /// <summary>
    /// Navigation is hierarchical unless a non-empty Database is given.
    /// </summary>
    public override bool HierarchicalNavigation => !ContainsKey("Database") || string.IsNullOrEmpty(Database);

    protected internal MDatabricksOptions() : base(ServerType.Databricks)
    {
    }

    protected internal MDatabricksOptions(IDictionary<string, object> options) : base(ServerType.Databricks, options)
    {
    }

    /// <summary>
    /// Builds a new instance on every access, unlike the cached Default of the other types.
    /// </summary>
    public new static MDatabricksOptions Default => new MDatabricksOptions();

    protected override Dictionary<string,object> GetDefaults() 
        => base.GetDefaults()
            .Set("Catalog", null)
            .Set("Database", null)
            .Set("QueryTags", null)
            .Set("EnableAutomaticProxyDiscovery",null)
            .Set("Implementation", null)
            .Set("MetricViewBiCompatibilityMode", null);

    protected override string? GetProviderProperty(string mProperty) => mProperty switch
    {
        "Catalog" or "Database" => null,
        _ => mProperty
    };
}
