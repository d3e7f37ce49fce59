using System.Collections.Immutable;
using WelriTia.SemanticBridge.Orchestration;
using WelriTia.SemanticBridge.Platforms.Databricks.Interfaces;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView;

namespace WelriTia.SemanticBridge.Platforms.Databricks.Validation;

/// <summary>
/// Walks a metric view (the view, its joins at every depth, dimensions, measures) and applies
/// every rule to every object. Holds no state, so one instance can be shared.
/// </summary>
public sealed class MetricViewValidationVisitor : IMetricViewVisitor<IEnumerable<DiagnosticMessage>>
{
    private readonly ImmutableArray<IMetricViewValidationRule> _rules;

    public MetricViewValidationVisitor(ImmutableArray<IMetricViewValidationRule> rules)
    {
        _rules = rules;
    }

    public IEnumerable<DiagnosticMessage> Visit(IMetricViewVisitable visitable) => visitable.Accept(this);

    public IEnumerable<DiagnosticMessage> Visit(View view) =>
        Check(view)
            .Concat(view.Joins.SelectMany(j => Visit(j)))
            .Concat(view.Dimensions.SelectMany(d => Visit(d)))
            .Concat(view.Measures.SelectMany(m => Visit(m)))
            .ToList();

    public IEnumerable<DiagnosticMessage> Visit(Join join) => Check(join).Concat(join.Joins.SelectMany(j => Visit(j)));

    public IEnumerable<DiagnosticMessage> Visit(MetricView.Dimension dimension) => Check(dimension);

    public IEnumerable<DiagnosticMessage> Visit(MetricView.Measure measure) => Check(measure);

    private IEnumerable<DiagnosticMessage> Check(IMetricViewVisitable node) => _rules.SelectMany(rule => rule.Validate(node));
}
