using WelriTia.SemanticBridge.Platforms.Databricks.Interfaces;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView;

/// <summary>
/// A Databricks metric view: a source (table name or query), an optional filter, the joined
/// tables, and the dimensions and measures defined over them.
/// </summary>
public sealed class View : MetricViewObjectBase
{
    public View()
    {
        View = this;
    }

    public string? Version { get; set; }
    public string Source { get; set; } = string.Empty;
    public string? Filter { get; set; }
    public string? Comment { get; set; }
    public MetricViewCollection<Join> Joins { get; } = new();
    public MetricViewCollection<Dimension> Dimensions { get; } = new();
    public MetricViewCollection<Measure> Measures { get; } = new();

    public override TResult Accept<TResult>(IMetricViewVisitor<TResult> visitor) => visitor.Visit(this);
}
