using WelriTia.SemanticBridge.Orchestration;
using WelriTia.SemanticBridge.Platforms.Databricks.Interfaces;

namespace WelriTia.SemanticBridge.Platforms.Databricks.Validation;

/// <summary>
/// A check of metric view objects; it reports nothing for objects of kinds it does not check.
/// </summary>
public interface IMetricViewValidationRule
{
    string Name { get; }
    string Category { get; }
    IEnumerable<DiagnosticMessage> Validate(IMetricViewVisitable node);
}
