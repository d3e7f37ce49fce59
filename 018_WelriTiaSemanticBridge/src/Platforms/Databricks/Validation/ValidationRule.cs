using WelriTia.SemanticBridge.Orchestration;
using WelriTia.SemanticBridge.Platforms.Databricks.Interfaces;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView;

namespace WelriTia.SemanticBridge.Platforms.Databricks.Validation;

/// <summary>
/// A rule for objects of type <typeparamref name="T"/>, written as a function of the object and a
/// context that makes its messages.
/// </summary>
public sealed class ValidationRule<T> : IMetricViewValidationRule where T : MetricViewObjectBase
{
    private readonly Func<T, ValidationContext, IEnumerable<DiagnosticMessage>> _validate;

    public ValidationRule(string name, string category, Func<T, ValidationContext, IEnumerable<DiagnosticMessage>> validate)
    {
        Name = name;
        Category = category;
        _validate = validate;
    }

    public string Name { get; }
    public string Category { get; }

    public IEnumerable<DiagnosticMessage> Validate(IMetricViewVisitable node) =>
        node is T target ? _validate(target, new ValidationContext(this, target)) : [];
}

/// <summary>
/// Makes the messages of one rule about one object: the rule's name is the code, its category
/// the context, and the object's path plus the property the location.
/// </summary>
public sealed class ValidationContext
{
    private readonly IMetricViewValidationRule _rule;
    private readonly MetricViewObjectBase _target;

    internal ValidationContext(IMetricViewValidationRule rule, MetricViewObjectBase target)
    {
        _rule = rule;
        _target = target;
    }

    public DiagnosticMessage MakeError(string message, string propertyName) =>
        new(DiagnosticSeverity.Error, message, _rule.Name, _rule.Category, $"{_target.Path}.{propertyName}");
}
