/*
 * Result of analysing a dimension expression: Simple when it is a single column, otherwise
 * Derived, which lists the columns it references and the target they resolve to.
 */
using System.Diagnostics.CodeAnalysis;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

internal abstract record DimensionAnalysis
{
    public required string Name { get; init; }

    public required string Expression { get; init; }

    internal sealed record Simple : DimensionAnalysis
    {
        public required ColumnReference Field { get; init; }
    }

    internal sealed record Derived : DimensionAnalysis
    {
        public required IReadOnlyList<ColumnReference> ReferencedFields { get; init; }

        public required DerivedFieldTarget Target { get; init; }
    }
}
