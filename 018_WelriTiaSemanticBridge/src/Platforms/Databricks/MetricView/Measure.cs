/*
 * Holds one measure of a metric view as read from YAML; MetricViewYamlSerializer fills it and
 * points it at its View, and MetricViewCollection keys it by Name.
 */
using WelriTia.SemanticBridge.Platforms.Databricks.Interfaces;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView;

/// <summary>
/// A measure: a named SQL aggregate expression.
/// </summary>
public sealed class Measure : MetricViewObjectBase, INamedMetricViewObject
{
    public string Name { get; set; } = string.Empty;
    public string Expr { get; set; } = string.Empty;
    public string? Comment { get; set; }
    public string? DisplayName { get; set; }
    public List<string>? Synonyms { get; set; }

    /// <summary>
    /// Sends the visitor to its Measure overload.
    /// </summary>
    public override TResult Accept<TResult>(IMetricViewVisitor<TResult> visitor) => visitor.Visit(this);
}
