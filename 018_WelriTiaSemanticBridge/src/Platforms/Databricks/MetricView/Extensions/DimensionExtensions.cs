/*
 * Classifies a dimension's expression: a single column reference gives a Simple analysis, and
 * anything else gives a Derived one. For a Derived analysis, DetermineTarget uses the referenced
 * columns to place it on the fact or on one dimension table.
 */
namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

internal static class DimensionExtensions
{
    public static DimensionAnalysis Analyze(this Dimension dimension)
    {
        var expr = dimension.Expr;

        try
        {
            if (ColumnReferenceParser.TryGetSingleColumn(expr, out var columnRef))
            {
                return new DimensionAnalysis.Simple
                {
                    Name = dimension.Name,
                    Expression = expr,
                    Field = columnRef,
                };
            }
        }
        catch (ArgumentException)
        {
        }

        // Reached when the expression is not a single column, or when TryGetSingleColumn threw
        // ArgumentException; that exception is swallowed so the expression is still analysed as
        // derived.
        var refs = ColumnReferenceParser.ExtractColumnReferences(expr);

        var target = DetermineTarget(refs);

        return new DimensionAnalysis.Derived
        {
            Name = dimension.Name,
            Expression = expr,
            ReferencedFields = refs,
            Target = target,
        };
    }

    internal static DerivedFieldTarget DetermineTarget(IReadOnlyList<ColumnReference> fields)
    {
        if (fields.Count == 0)
        {
            return new DerivedFieldTarget.Fact();
        }

        // Unqualified references and the table name source both map to the empty string. For
        // example, x and source.y collapse to one entry and give the fact, while d.a and d.b give
        // dimension d.
        var tables = fields
            .Select(f => string.IsNullOrEmpty(f.Table) || f.Table == "source" ? "" : f.Table)
            .Distinct()
            .ToList();

        if (tables.Count == 1)
        {
            if (tables[0] == "")
            {
                // Unqualified references belong to the fact
                return new DerivedFieldTarget.Fact();
            }

            return new DerivedFieldTarget.Dimension { DimensionName = tables[0] };
        }
        else
        {
            // Cross-table references belong to the fact
            return new DerivedFieldTarget.Fact();
        }
    }
}
