using WelriTia.SemanticBridge.Platforms.Databricks.Interfaces;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView;

/// <summary>
/// Common part of the metric view objects. Each knows the view it belongs to, which gives it its
/// path (e.g. <c>MetricView.Joins['customers']</c>). Both are internal so that path search, which
/// walks public properties, does not walk back up.
/// </summary>
public abstract class MetricViewObjectBase : IMetricViewVisitable
{
    internal View View { get; set; } = null!;

    internal string Path => PathExtensions.Path(this, View)!;

    /// <summary>
    /// Escapes a name for use inside a quoted key segment: backslashes and both kinds of quote.
    /// </summary>
    public static string EscapeName(string name) =>
        name.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'");

    public abstract TResult Accept<TResult>(IMetricViewVisitor<TResult> visitor);
}

/// <summary>
/// Metric view objects of one kind, in YAML order, also found by name.
/// </summary>
public sealed class MetricViewCollection<T> : System.Collections.ObjectModel.KeyedCollection<string, T>
    where T : MetricViewObjectBase, INamedMetricViewObject
{
    public MetricViewCollection() : base(StringComparer.Ordinal) { }

    protected override string GetKeyForItem(T item) => item.Name;
}

public interface INamedMetricViewObject
{
    string Name { get; }
}
