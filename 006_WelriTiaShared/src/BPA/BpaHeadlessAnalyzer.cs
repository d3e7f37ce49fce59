/*
 * Runs a list of Best Practice Analyzer rules against a model without any UI and gathers their
 * findings into one BpaAnalysisResult. Run walks the rules in order and skips those needing a
 * higher compatibility level. It enumerates each rule's Analyze output and turns each reported
 * object into a BpaResult, or a failure into a BpaRuleError. An optional set of table names
 * narrows the findings through MatchesTableFilter, which maps each object to its owning table.
 */
using System;
using System.Collections.Generic;
using WelriTia.Shared.Scripting;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.BPA;

/// <summary>
/// Headless adapter for Best Practice Analyzer execution (no UI required).
/// </summary>
internal static class BpaHeadlessAnalyzer
{
    /// <summary>
    /// Cancellation is checked only between rules, so a cancelled run does not throw; it returns
    /// the findings and counts of the rules already processed.
    /// </summary>
    public static BpaAnalysisResult Run(
        Model model,
        IReadOnlyList<WelriTia.Shared.BPA.BestPracticeRule> rules,
        ISet<string> tableFilter = null,
        System.Threading.CancellationToken ct = default)
    {
        if (model == null) throw new ArgumentNullException(nameof(model));
        if (rules == null) throw new ArgumentNullException(nameof(rules));

        var results = new List<BpaResult>();
        var errors = new List<BpaRuleError>();

        var rulesEvaluated = 0;
        foreach (var rule in rules)
        {
            if (ct.IsCancellationRequested)
                break;

            // A level of 0 means the rule has no requirement; a rule at 1500 run against a model
            // at 1400 is skipped and not counted.
            if (rule.CompatibilityLevel != 0 &&
                rule.CompatibilityLevel > model.Database.CompatibilityLevel)
                continue;

            // Whatever evaluation does to the rule's Enabled flag, the finally block puts this
            // value back, so the caller's rule objects are left unchanged.
            var enabledBefore = rule.Enabled;
            var ruleApplicable = true;

            try
            {
                foreach (var analyzerResult in rule.Analyze(model))
                {
                    // A rule that reports itself disabled ends its loop and is left out of
                    // RulesEvaluated; rules that fail or throw are still counted.
                    if (!analyzerResult.RuleEnabled)
                    {
                        ruleApplicable = false;
                        break;
                    }

                    // An error stops this rule after one BpaRuleError. Findings already added for
                    // the rule are kept, as they are when Analyze throws partway through.
                    if (analyzerResult.RuleHasError)
                    {
                        errors.Add(new BpaRuleError
                        {
                            RuleId = rule.ID,
                            RuleName = rule.Name,
                            ErrorMessage = analyzerResult.RuleError ?? "Unknown error"
                        });
                        break;
                    }

                    if (analyzerResult.Object == null)
                        continue;

                    // The table filter runs before the ignore check and matches only objects whose
                    // owning table can be resolved.
                    if (tableFilter != null && !MatchesTableFilter(analyzerResult.Object, tableFilter))
                        continue;

                    if (analyzerResult.Ignored)
                        continue;

                    results.Add(new BpaResult
                    {
                        RuleId = rule.ID,
                        RuleName = rule.Name,
                        Category = rule.Category,
                        Severity = rule.Severity,
                        SeverityLabel = BpaSeverity.ToLabel(rule.Severity),
                        ObjectName = analyzerResult.ObjectName,
                        ObjectType = analyzerResult.ObjectType,
                        Description = rule.Description,
                        FixExpression = rule.FixExpression,
                        Object = analyzerResult.Object as TabularNamedObject,
                        TargetObject = analyzerResult.Object as TabularObject
                    });
                }
            }
            catch (Exception ex)
            {
                errors.Add(new BpaRuleError
                {
                    RuleId = rule.ID,
                    RuleName = rule.Name,
                    ErrorMessage = ex.Message
                });
            }
            finally
            {
                rule.Enabled = enabledBefore;
            }

            if (ruleApplicable)
                rulesEvaluated++;
        }

        return new BpaAnalysisResult
        {
            RulesEvaluated = rulesEvaluated,
            Violations = results.Count,
            RuleErrors = errors.Count,
            Results = results,
            Errors = errors
        };
    }

    /// <summary>
    /// Returns true only when the object's owning table is in the set; types not listed map to null
    /// and never match. A relationship matches on either end: with the set {Sales}, a relationship
    /// from Date to Sales gives FromTable Date, which is absent, so ToTable Sales is used and
    /// matches. Names are compared with the set's own comparer.
    /// </summary>
    private static bool MatchesTableFilter(ITabularNamedObject obj, ISet<string> tableFilter)
    {
        string tableName = obj switch
        {
            Table t => t.Name,
            Measure m => m.Table?.Name,
            Column c => c.Table?.Name,
            Hierarchy h => h.Table?.Name,
            Level l => l.Hierarchy?.Table?.Name,
            Partition p => p.Table?.Name,
            KPI k => k.Measure?.Table?.Name,
            CalculationItem ci => ci.CalculationGroupTable?.Name,
            TablePermission tp => tp.Table?.Name,
            SingleColumnRelationship r => tableFilter.Contains(r.FromTable?.Name ?? string.Empty)
                ? r.FromTable?.Name
                : r.ToTable?.Name,
            _ => null,
        };

        return tableName != null && tableFilter.Contains(tableName);
    }
}
