/*
 * Builds a view's fact source fragment, named "Fact" and keyed by the view's source fragment key,
 * from the view's Source text via SourceHelper.
 */
using WelriTia.SemanticBridge.AbstractModel.Builder;
using WelriTia.SemanticBridge.Platforms.Databricks.Mapping;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

public static class ViewExtensions
{
    internal static SourceFragment GetSourceFragment(this View view, SourceSystemFragment sourceSystem)
        => SourceHelper.GetSourceFragment(view.Source, view.SourceFragmentKey(), "Fact", sourceSystem.Key);
}
