/*
 * Turns DAX optimizer object analyses into sorted view rows of four kinds: measure-like
 * expressions, row-level security filters, calculation items, and issues grouped by rule. The
 * first three methods skip analyses whose DAX text is null or empty, and each keeps only certain
 * object types. A row's issue amount is its CPU weights plus its materialization weights, with a
 * missing weight counted as zero. The measure, RLS and issue methods also return a MaxStats
 * holding the largest weight, issue amount, CPU score and materialization score they saw. The
 * measure and issue methods also report whether impact data can be shown.
 */
using Dax.Optimizer.Contracts;
using System.Collections.Immutable;
using WelriTia.Shared.Services.DaxOptimizer;
using Rule = WelriTia.Shared.Services.DaxOptimizer.Rule;

namespace WelriTia.Shared.ViewModels.DaxOptimizer;

/// <summary>
/// Extension methods with no shared state, so each call is independent of the others.
/// </summary>
static class IssueHelper
{
    /// <summary>
    /// Builds one Measure per analysis of a measure, KPI, calculated column or calculated table
    /// type, and reports through supportsImpact whether every recommendation on those analyses had
    /// both weights.
    /// </summary>
    public static (IList<Measure> Measures, MaxStats Stats) GetMeasures(this IList<ObjectAnalysis> objectAnalyses, out bool supportsImpact)
    {
        // Begins true and can only be set to false below, so a single recommendation that lacks a
        // weight turns it off for the whole result.
        supportsImpact = true;
        var measures = new List<Measure>(objectAnalyses.Count);
        // The maxima start at zero, so an empty input or an input with only negative values gives
        // a MaxStats of all zeros.
        var maxWeight = 0.0;
        var maxIssues = 0.0;
        var maxCpuScore = 0.0;
        var maxMaterializationScore = 0.0;
        foreach (var objectAnalysis in objectAnalyses)
        {
            if (string.IsNullOrEmpty(objectAnalysis.Dax))
            {
                continue;
            }

            switch (objectAnalysis.ObjectType)
            {
                // Any other object type falls through the switch and yields no row.
                case ObjectType.MeasureExpression:
                case ObjectType.KpiStatusExpression:
                case ObjectType.KpiTargetExpression:
                case ObjectType.KpiTrendExpression:
                case ObjectType.CalculatedColumnExpression:
                case ObjectType.CalculatedTableExpression:

                    // Only the analyses that become measures are checked here; skipped analyses do
                    // not affect supportsImpact.
                    if (objectAnalysis.RecommendationNodes.Any(r => r.Recommendations.Any(a => !a.CpuWeight.HasValue || !a.MaterializationWeight.HasValue)))
                    {
                        supportsImpact = false;
                    }

                    // For example, CPU weights 2 and null give cpuIssues 2; materialization
                    // weights 1 and 3 give storageIssues 4; so issues is 6.
                    var cpuIssues = objectAnalysis.RecommendationNodes.SelectMany(n => n.Recommendations).Sum(r => r.CpuWeight ?? 0);
                    var storageIssues = objectAnalysis.RecommendationNodes.SelectMany(n => n.Recommendations).Sum(r => r.MaterializationWeight ?? 0);
                    var issues = cpuIssues + storageIssues;

                    if (issues > maxIssues)
                    {
                        maxIssues = issues;
                    }
                    if (objectAnalysis.Weight > maxWeight)
                    {
                        maxWeight = objectAnalysis.Weight;
                    }

                    if (objectAnalysis.CpuScore > maxCpuScore)
                    {
                        maxCpuScore = objectAnalysis.CpuScore;
                    }
                    if (objectAnalysis.MaterializationScore > maxMaterializationScore)
                    {
                        maxMaterializationScore = objectAnalysis.MaterializationScore;
                    }

                    // The CPU and materialization sums are passed separately, and the object type
                    // is converted with ToMeasureExpression.
                    measures.Add(new Measure(objectAnalysis.ObjectName, objectAnalysis.RecommendationCount, objectAnalysis.Weight, objectAnalysis.CpuOptimizability, objectAnalysis.CpuScore, cpuIssues, objectAnalysis.MaterializationOptimizability,
                        objectAnalysis.MaterializationScore, storageIssues, objectAnalysis.TotalExecutionCount, objectAnalysis.DirectReferenceCount, objectAnalysis.IndirectReferenceCount, objectAnalysis.ObjectType.ToMeasureExpression()));

                    break;
            }
        }
        // Rows are sorted by Issues, descending; ties are sorted by Relevance, descending. Both
        // are properties of Measure.
        return (measures.OrderByDescending(m => m.Issues).ThenByDescending(m => m.Relevance).ToImmutableList(), new MaxStats(maxWeight, maxIssues, maxCpuScore, maxMaterializationScore));
    }

    /// <summary>
    /// Works like GetMeasures but only for RoleFilterExpression analyses, keeps the table name, and
    /// does not check whether weights are missing.
    /// </summary>
    public static (IList<Rls> RlsItems, MaxStats Stats) GetRlsItems(this IList<ObjectAnalysis> objectAnalyses)
    {
        var rlsItems = new List<Rls>(objectAnalyses.Count);
        double maxWeight = 0, maxIssues = 0, maxCpuScore = 0, maxMaterializationScore = 0;
        foreach (var objectAnalysis in objectAnalyses)
        {
            if (string.IsNullOrEmpty(objectAnalysis.Dax))
            {
                continue;
            }

            switch (objectAnalysis.ObjectType)
            {
                case ObjectType.RoleFilterExpression:
                    {
                        var cpuIssuesSum = objectAnalysis.RecommendationNodes.SelectMany(n => n.Recommendations).Sum(r => r.CpuWeight ?? 0);
                        var materializationIssuesSum = objectAnalysis.RecommendationNodes.SelectMany(n => n.Recommendations).Sum(r => r.MaterializationWeight ?? 0);
                        var issues = cpuIssuesSum + materializationIssuesSum;
                        if (issues > maxIssues)
                        {
                            maxIssues = issues;
                        }
                        if (objectAnalysis.Weight > maxWeight)
                        {
                            maxWeight = objectAnalysis.Weight;
                        }

                        if (objectAnalysis.CpuScore > maxCpuScore)
                        {
                            maxCpuScore = objectAnalysis.CpuScore;
                        }
                        if (objectAnalysis.MaterializationScore > maxMaterializationScore)
                        {
                            maxMaterializationScore = objectAnalysis.MaterializationScore;
                        }

                        rlsItems.Add(new Rls(objectAnalysis.ObjectName, objectAnalysis.TableName, objectAnalysis.RecommendationCount, objectAnalysis.Weight,
                            objectAnalysis.CpuOptimizability, objectAnalysis.CpuScore, cpuIssuesSum,
                            objectAnalysis.MaterializationOptimizability, objectAnalysis.MaterializationScore, materializationIssuesSum));
                    }
                    break;
            }
        }

        return (rlsItems.OrderByDescending(m => m.Issues).ThenByDescending(m => m.Relevance).ToImmutableList(), new MaxStats(maxWeight, maxIssues, maxCpuScore, maxMaterializationScore));
    }

    /// <summary>
    /// Keeps only CalculationItemExpression analyses and records only their recommendation count.
    /// It computes no weights and no MaxStats.
    /// </summary>
    public static IList<CalcItem> GetCalcItems(this IList<ObjectAnalysis> objectAnalyses)
    {
        var calcItems = new List<CalcItem>(objectAnalyses.Count);
        foreach (var objectAnalysis in objectAnalyses)
        {
            if (string.IsNullOrEmpty(objectAnalysis.Dax))
            {
                continue;
            }

            switch (objectAnalysis.ObjectType)
            {
                case ObjectType.CalculationItemExpression:
                    
                    calcItems.Add(new CalcItem(objectAnalysis.ObjectName, objectAnalysis.TableName, objectAnalysis.RecommendationCount));
                    break;
            }
        }

        // Sorted by the CalcItem's Issues, descending.
        return calcItems.OrderByDescending(m => m.Issues).ToImmutableList();
    }

    /// <summary>
    /// Produces one Issue for each distinct RuleDocId within each analysis. It filters neither on
    /// empty DAX nor on object type, so every analysis that has recommendations contributes.
    /// </summary>
    public static (IList<Issue> Issues, MaxStats Stats) GetIssues(this IList<ObjectAnalysis> objectAnalyses, IDictionary<string, Rule> rules, out bool supportsImpact)
    {
        supportsImpact = true;
        var issues = ImmutableList.CreateBuilder<Issue>();
        double maxWeight = 0, maxIssues = 0, maxCpuScore = 0, maxMaterializationScore = 0;
        foreach (var objectAnalysis in objectAnalyses)
        {
            // Each recommendation is paired with its node so that the node's From and To offsets
            // can become the issue's character ranges.
            var rule = objectAnalysis.RecommendationNodes.SelectMany(rn => rn.Recommendations.Select(r => (r, rn))).GroupBy(r => r.r.RuleDocId);
            foreach (var group in rule)
            {
                if (group.Any(r => !r.r.CpuWeight.HasValue || !r.r.MaterializationWeight.HasValue))
                {
                    supportsImpact = false;
                }
                // For example, two recommendations of one rule with CPU weights 1 and 2 and
                // materialization weights null and 4 give sums of 3 and 4.
                var cpuIssuesSum = group.Sum(i => i.r.CpuWeight ?? 0);
                var materializationIssuesSum = group.Sum(i => i.r.MaterializationWeight ?? 0);
                // These object-level maxima are updated once for each rule group, which gives the
                // same result as updating them once for each object.
                if (objectAnalysis.Weight > maxWeight)
                {
                    maxWeight = objectAnalysis.Weight;
                }
                var gIssues = cpuIssuesSum + materializationIssuesSum;
                // Unlike GetMeasures, maxIssues here is the largest total for a single rule group,
                // not for a whole object.
                if (gIssues > maxIssues)
                {
                    maxIssues = gIssues;
                }

                if (objectAnalysis.CpuScore > maxCpuScore)
                {
                    maxCpuScore = objectAnalysis.CpuScore;
                }
                if (objectAnalysis.MaterializationScore > maxMaterializationScore)
                {
                    maxMaterializationScore = objectAnalysis.MaterializationScore;
                }

                // If the rule id is not in the dictionary, the Issue gets a null rule.
                var issue = new Issue(rules.TryGetValue(group.Key, out var ruleValue) ? ruleValue : null, objectAnalysis.Weight, objectAnalysis.CpuOptimizability, objectAnalysis.CpuScore, cpuIssuesSum, objectAnalysis.MaterializationOptimizability, objectAnalysis.MaterializationScore, materializationIssuesSum, objectAnalysis.ObjectName, objectAnalysis.ObjectType.ToMeasureExpression(), group.Select(r2 => new CharRange(r2.rn.From, r2.rn.To)).ToImmutableList());
                issues.Add(issue);
            }
        }
        // Sorted by Relevance, descending.
        issues.Sort((i1, i2) => i2.Relevance.CompareTo(i1.Relevance));
        // The builder was sorted in place before this, so the immutable list keeps that order.
        return (issues.ToImmutable(), new MaxStats(maxWeight, maxIssues, maxCpuScore, maxMaterializationScore));
    }
}
