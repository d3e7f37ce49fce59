namespace WelriTia.SemanticBridge.Platforms.Databricks.Interfaces;

/// <summary>
/// A metric view object that dispatches itself to a visitor.
/// </summary>
public interface IMetricViewVisitable
{
    TResult Accept<TResult>(IMetricViewVisitor<TResult> visitor);
}
