namespace WelriTia.Shared.Services.DaxOptimizer;

using System.Collections.Generic;
using System.Linq;
using Dax.Optimizer.Contracts;

/// <inheritdoc cref="OptimizationItem" />
/// <param name="Rule">The rule the issue was evaluated towards.</param>
/// <param name="Relevance">The relevance of the issue.</param>
/// <param name="CpuOptimization">The CPU optimization of the issue.</param>
/// <param name="CpuCost">The CPU cost of the issue.</param>
/// <param name="CpuWeight">The CPU weight of the issue.</param>
/// <param name="RamOptimization">The RAM optimization of the issue.</param>
/// <param name="RamCost">The RAM cost of the issue.</param>
/// <param name="RamWeight">The RAM weight of the issue.</param>
/// <param name="Measure">The measure where the issue was found.</param>
/// <param name="MeasureExpression">The measure expression of the measure where the issue was found.</param>
/// <param name="Cases">Information on where the issue was found in the DAX.</param>
internal record Issue(
    Rule              Rule,
    double            Relevance,
    double            CpuOptimization,
    double            CpuCost,
    double            CpuWeight,
    double            RamOptimization,
    double            RamCost,
    double            RamWeight,
    string            Measure,
    MeasureExpression MeasureExpression,
    IReadOnlyList<CharRange> Cases
) : OptimizationItem(Measure, Relevance, CpuOptimization, CpuCost, CpuWeight, RamOptimization, RamCost, RamWeight)
{
    /// <inheritdoc cref="OptimizationItem.Weight" />
    public double Weight => CpuWeight + RamWeight;

    /// <summary>
    /// Gets the amount of occurrences of the issue in the measure.
    /// </summary>
    public int CasesCount => Cases.Count;

    /// <summary>
    /// Gets the measure name for the issue. This differs from the <see cref="Measure" /> name if the issue is found in
    /// the body of a KPI as it will then have the prefix 'Status', 'Target' or 'Trend'.
    /// </summary>
    public string MeasureName => MeasureExpression.GetFullName(Measure);
}

/// <summary>
/// ObjectAnalysisExtensions class.
/// </summary>
internal static class ObjectAnalysisExtensions
{
    /// <summary>
    /// Finds the object analysis of the given issue.
    /// </summary>
    public static ObjectAnalysis FindByIssue(this IEnumerable<ObjectAnalysis> objectAnalyses, Issue issue)
    {
        // KPI expressions share their measure's name, so the object type is needed to tell the
        // measure from its Status, Target and Trend entries. Matching on name alone would return
        // whichever entry came first.
        var objectType = issue.MeasureExpression.ToObjectType();
        // This matches on Issue.Measure rather than MeasureName, because MeasureName carries a
        // suffix such as " (KPI Status)". The first match wins, and the result is the default when
        // nothing matches.
        return objectAnalyses.FirstOrDefault(
            oa => oa.ObjectName.EqualsI(issue.Measure) && oa.ObjectType == objectType);
    }

    /// <summary>
    /// Finds the object analysis of the given measure.
    /// </summary>
    public static ObjectAnalysis FindByMeasure(this IEnumerable<ObjectAnalysis> objectAnalyses, Measure measure)
    {
        // The object type comes from the measure's own MeasureExpression, so a KPI measure finds
        // its KPI entry and not the plain expression.
        var objectType = measure.MeasureExpression.ToObjectType();
        // Like FindByIssue, the first match wins and the result is the default when no entry has
        // both this name and this type.
        return objectAnalyses.FirstOrDefault(
            oa => oa.ObjectName.EqualsI(measure.MeasureName) && oa.ObjectType == objectType);
    }

    /// <summary>
    /// Finds the object analysis of the given row level security.
    /// </summary>
    public static ObjectAnalysis FindByRls(this IEnumerable<ObjectAnalysis> objectAnalyses, Rls rls)
        => objectAnalyses.FirstOrDefault(oa => oa.TableName == rls.TableName && oa.ObjectName == rls.Name &&
                                               oa.ObjectType == ObjectType.RoleFilterExpression);

    /// <summary>
    /// Finds the object analysis of the given calculation item.
    /// </summary>
    public static ObjectAnalysis FindByCalcItem(this IEnumerable<ObjectAnalysis> objectAnalyses, CalcItem calcItem)
        => objectAnalyses.FirstOrDefault(oa => oa.TableName == calcItem.TableName && oa.ObjectName == calcItem.Name &&
                                               oa.ObjectType == ObjectType.CalculationItemExpression);
}
