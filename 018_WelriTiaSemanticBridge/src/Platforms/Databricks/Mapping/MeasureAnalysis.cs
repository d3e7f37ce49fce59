using System.Collections.Generic;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView;

namespace WelriTia.SemanticBridge.Platforms.Databricks.Mapping;

/// <summary>
/// Analysis of a single metric-view <see cref="Measure"/>. Holds the parsed
/// expression so downstream callers can branch on the shape without re-parsing.
/// </summary>
internal abstract record MeasureAnalysis(
    ExpressionAnalysis Analysis,
    string Name)
{
    public static MeasureAnalysis Analyze(Measure measure)
    {
        // The analysis runs even for blank expressions, so placeholders still carry one. "source"
        // names the fact table, as in ResolveUpstreamRef.
        var analysis = ExpressionAnalysis.Of(measure.Expr,
            ownerKind: typeof(Measure),
            name: measure.Name,
            path: measure.Path,
            factTableKeyword: "source");

        // Whitespace-only expressions also count as placeholders.
        if (string.IsNullOrWhiteSpace(measure.Expr))
        {
            return new Placeholder(analysis, measure.Name);
        }
        // Upstream references come straight from the analysis and are resolved later against facts
        // and dimensions.
        return new Calculated(analysis, measure.Name, measure.Expr, analysis.ResolvedColumnReferences);
    }

    /// <summary>Measure carries a real expression.</summary>
    internal sealed record Calculated(
        ExpressionAnalysis Analysis,
        string Name,
        string Expression,
        IReadOnlyList<ExpressionAnalysis.ResolvedColumn> UpstreamReferences) : MeasureAnalysis(Analysis, Name);

    /// <summary>
    /// Expression is empty or blank.
    /// </summary>
    internal sealed record Placeholder(ExpressionAnalysis Analysis, string Name)
        : MeasureAnalysis(Analysis, Name);
}
