using System.Collections.Generic;
using WelriTia.SemanticBridge.AbstractModel;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

/// <summary>
/// Represents the result of analyzing a metric view measure
/// </summary>
internal abstract record MeasureAnalysis
{
    public required string Name { get; init; }
    /// <summary>
    /// Holds the measure's expression exactly as written, untrimmed.
    /// </summary>
    public required string Expression { get; init; }

    /// <summary>
    /// Simple aggregation measure (e.g., SUM(column), COUNT(column))
    /// </summary>
    internal sealed record Simple : MeasureAnalysis
    {
        public required AggregationType AggregationType { get; init; }
        /// <summary>
        /// Always the single column found in the expression.
        /// </summary>
        public required ColumnReference Field { get; init; }
    }

    /// <summary>
    /// Calculated measure with complex expression (multiple columns or functions)
    /// </summary>
    internal sealed record Calculated : MeasureAnalysis
    {
        /// <summary>
        /// May be empty, one or many. A lone column lands here when its function is unsupported or
        /// other text surrounds the aggregation.
        /// </summary>
        public required IReadOnlyList<ColumnReference> ReferencedFields { get; init; }
    }
}
