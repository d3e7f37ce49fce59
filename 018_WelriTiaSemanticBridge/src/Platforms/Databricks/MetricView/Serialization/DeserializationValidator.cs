/*
 * Checks a freshly deserialized metric view for required text: the view's source, the source and
 * name of joins, and the name and expression of measures and dimensions. Each rule returns one
 * error when its field is null, empty or whitespace, and an empty list otherwise. Validate hands
 * the view to one shared visitor built from these rules and returns the diagnostics it produces.
 */
namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Serialization;

using System.Collections.Immutable;
using WelriTia.SemanticBridge.Orchestration;
using WelriTia.SemanticBridge.Platforms.Databricks.Interfaces;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Serialization.Yaml;
using WelriTia.SemanticBridge.Platforms.Databricks.Validation;

// Internal support class for post-deserialization validation.
internal static class DeserializationValidator
{
    /// <summary>
    /// The rules and the visitor are static and built once, so every call shares them. Each rule
    /// lambda reads only its arguments.
    /// </summary>
    public static IEnumerable<DiagnosticMessage> Validate(View view)
        => Visitor.Visit(view);

    /// <summary>
    /// Rules is declared before Visitor, and static initializers run in textual order, so Visitor
    /// receives the filled array. Swapping the two declarations would pass a default, uninitialised
    /// array. Each rule hands MakeError the checked property's name through nameof as well as its
    /// message.
    /// </summary>
    static readonly ImmutableArray<IMetricViewValidationRule> Rules = [
        new ValidationRule<View>(
            name: "ViewSourceRequired",
            category: Strings.DeserializationValidator_Rules_Structure,
            validate: (view, ctx) => string.IsNullOrWhiteSpace(view.Source) ? [ctx.MakeError(Strings.DeserializationValidator_Rules_view_source_cannot_be_empty, nameof(view.Source))]
            : []
        ),
        new ValidationRule<Join>(
            name: "JoinSourceRequired",
            category: Strings.DeserializationValidator_Rules_Structure,
            validate: (join, ctx) => string.IsNullOrWhiteSpace(join.Source) ? [ctx.MakeError(Strings.DeserializationValidator_Rules_join_source_cannot_be_empty, nameof(join.Source))]
            : []
        ),
        new ValidationRule<Join>(
            name: "JoinNameRequired",
            category: Strings.DeserializationValidator_Rules_Structure,
            validate: (join, ctx) => string.IsNullOrWhiteSpace(join.Name) ? [ctx.MakeError(Strings.DeserializationValidator_Rules_join_name_cannot_be_empty, nameof(join.Name))]
            : []
        ),
        new ValidationRule<Measure>(
            name: "MeasureNameRequired",
            category: Strings.DeserializationValidator_Rules_Structure,
            validate: (measure, ctx) => string.IsNullOrWhiteSpace(measure.Name) ? [ctx.MakeError(Strings.DeserializationValidator_Rules_measure_name_cannot_be_empty, nameof(measure.Name))]
            : []
        ),
        new ValidationRule<Measure>(
            name: "MeasureExprRequired",
            category: Strings.DeserializationValidator_Rules_Structure,
            validate: (measure, ctx) => string.IsNullOrWhiteSpace(measure.Expr) ? [ctx.MakeError(Strings.DeserializationValidator_Rules_measure_expr_cannot_be_empty, nameof(measure.Expr))]
            : []
        ),
        new ValidationRule<Dimension>(
            name: "DimensionNameRequired",
            category: Strings.DeserializationValidator_Rules_Structure,
            validate: (dimension, ctx) => string.IsNullOrWhiteSpace(dimension.Name) ? [ctx.MakeError(Strings.DeserializationValidator_Rules_dimension_name_cannot_be_empty, nameof(dimension.Name))]
            : []
        ),
        new ValidationRule<Dimension>(
            name: "DimensionExprRequired",
            category: Strings.DeserializationValidator_Rules_Structure,
            validate: (dimension, ctx) => string.IsNullOrWhiteSpace(dimension.Expr) ? [ctx.MakeError(Strings.DeserializationValidator_Rules_dimension_expr_cannot_be_empty, nameof(dimension.Expr))]
            : []
        ),
    ];

    /// <summary>
    /// Each rule is typed to one node class, View, Join, Measure or Dimension, and this one visitor
    /// holds all seven rules.
    /// </summary>
    static readonly MetricViewValidationVisitor Visitor = new(Rules);
}
