using WelriTia.SemanticBridge.Platforms.Databricks.MetricView;

namespace WelriTia.SemanticBridge.Platforms.Databricks.Mapping;

/// <summary>
/// Path-key helpers that encode the path access directly into fragment keys
/// (e.g. <c>{path}.Source.Fields["name"]</c>), so a key reads the same as the
/// artifact location it refers to.
/// The string inside the quotes is escaped via <see cref="MetricViewObjectBase.EscapeName"/>.
/// </summary>
internal static class FragmentKeyExtensions
{
    /// <summary>
    /// E.g. view path P gives `P.Source`.
    /// </summary>
    internal static string SourceFragmentKey(this MetricView.View view)
        => view.Path + ".Source";

    /// <summary>
    /// E.g. `P.Source.Fields["amount"]`.
    /// </summary>
    internal static string SourceFieldKey(this MetricView.View view, string fieldName)
        => view.SourceFragmentKey() + FieldSuffix(fieldName);

    /// <summary>
    /// Key for a fact-table field that the metric view only references (e.g. via a join
    /// expression naming a column on the <c>source</c> table).
    /// </summary>
    internal static string SynthesizedFieldKey(this MetricView.View view, string fieldName)
        => view.Path + ".SynthesizedField[\"" + MetricViewObjectBase.EscapeName(fieldName) + "\"]";

    /// <summary>
    /// Key derived from <see cref="SynthesizedFieldKey"/> for a fact-table field referenced by a derived expression.
    /// </summary>
    internal static string SynthesizedFieldSourceRefKey(this MetricView.View view, string fieldName)
        => view.SynthesizedFieldKey(fieldName) + ".SourceRef";

    /// <summary>
    /// Join path J gives `J.Source`, so join and view source keys differ only by path.
    /// </summary>
    internal static string SourceFragmentKey(this MetricView.Join join)
        => join.Path + ".Source";

    internal static string SourceFieldKey(this MetricView.Join join, string fieldName)
        => join.SourceFragmentKey() + FieldSuffix(fieldName);

    /// <summary>
    /// E.g. `J.Dimensions["id"]`, under the join path, not its source.
    /// </summary>
    internal static string DimensionFieldKey(this MetricView.Join join, string fieldName)
        => join.Path + DimensionSuffix(fieldName);

    private static string FieldSuffix(string name)
        => ".Fields[\"" + MetricViewObjectBase.EscapeName(name) + "\"]";

    private static string DimensionSuffix(string name)
        => ".Dimensions[\"" + MetricViewObjectBase.EscapeName(name) + "\"]";
}
