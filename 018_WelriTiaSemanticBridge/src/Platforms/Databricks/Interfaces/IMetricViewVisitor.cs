namespace WelriTia.SemanticBridge.Platforms.Databricks.Interfaces;

/// <summary>
/// One Visit per kind of metric view object.
/// </summary>
public interface IMetricViewVisitor<TResult>
{
    TResult Visit(IMetricViewVisitable visitable);
    TResult Visit(MetricView.View view);
    TResult Visit(MetricView.Join join);
    TResult Visit(MetricView.Dimension dimension);
    TResult Visit(MetricView.Measure measure);
}
