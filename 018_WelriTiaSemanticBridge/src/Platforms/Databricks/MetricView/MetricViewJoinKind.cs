/*
 * The two forms a metric view join can take: On or Using.
 */
namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView;

public enum MetricViewJoinKind
{
    On,
    Using
}
