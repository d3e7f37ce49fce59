using WelriTia.SemanticBridge.Platforms.Databricks.Interfaces;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView;

/// <summary>
/// A table joined to the view's source (or to its parent join) by an On expression or Using
/// columns; Name is the alias expressions use for it.
/// </summary>
public sealed class Join : MetricViewObjectBase, INamedMetricViewObject
{
    public string Name { get; set; } = string.Empty;
    public string Source { get; set; } = string.Empty;
    public string? On { get; set; }
    public List<string>? Using { get; set; }
    public MetricViewCollection<Join> Joins { get; } = new();

    public override TResult Accept<TResult>(IMetricViewVisitor<TResult> visitor) => visitor.Visit(this);
}
