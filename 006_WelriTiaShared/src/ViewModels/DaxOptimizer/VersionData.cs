/*
 * Holds one loaded model version (file name, model, summary and optimizer analysis) and turns the
 * analysis into view lists on first read. It builds issues, measures, RLS items, calculation items
 * and a rule lookup, and caches each one. When the analysis is null, each list comes back empty.
 * Reading Issues or Measures also sets the matching MaxStats property and SupportsImpact, so those
 * keep their defaults until that list has been read. GetMeasureIssues merges one object's
 * recommendation nodes with a caller-supplied state list into an impact-ordered MeasureIssues.
 */
using Dax.Metadata;
using Dax.Optimizer.Contracts;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using WelriTia.Shared.Services.DaxOptimizer;
using WelriTia.Shared.Services.VertiPaqAnalyzer;
using Issue = WelriTia.Shared.Services.DaxOptimizer.Issue;
using Measure = WelriTia.Shared.Services.DaxOptimizer.Measure;
using Rls = WelriTia.Shared.Services.DaxOptimizer.Rls;
using CalcItem = WelriTia.Shared.Services.DaxOptimizer.CalcItem;
using Rule = WelriTia.Shared.Services.DaxOptimizer.Rule;
using MeasureIssue = WelriTia.Shared.Services.DaxOptimizer.MeasureIssue;

namespace WelriTia.Shared.ViewModels.DaxOptimizer;

internal record VersionData(
    string FileName,
    Model? Model,
    VpaSummary? ModelSummary,
    ModelAnalysis? Analysis)
{
    /// <summary>
    /// Backing caches for the lazy getters; null means not yet built, and nothing resets them once
    /// set.
    /// </summary>
    private IList<Issue>? _issues;
    private IList<Measure>? _measures;
    private IList<Rls>? _rlsItems;
    private IList<CalcItem>? _calcItems;
    private IDictionary<string, Rule>? _rules;

    /// <summary>
    /// Both the Measures and Issues getters write this, so it reflects whichever of them computed
    /// last.
    /// </summary>
    public bool SupportsImpact { get; private set; } = false;
    public IList<Measure> Measures
    {
        get
        {
            if (_measures is null)
            {
                if (Analysis is null)
                {
                    _measures = ImmutableList<Measure>.Empty;
                    return _measures;
                }

                // The helper also returns stats and the impact flag, which are stored here, so
                // MeasureStats is only meaningful after this getter has run once.
                var result = IssueHelper.GetMeasures(Analysis.ObjectAnalyses, out bool supportsImpact);
                _measures = result.Measures;
                MeasureStats = result.Stats;
                SupportsImpact = supportsImpact;
            }

            return _measures;
        }
    }

    public IList<Rls> RlsItems
    {
        get
        {
            if (_rlsItems is null)
            {
                if (Analysis is null)
                {
                    _rlsItems = ImmutableList<Rls>.Empty;
                    return _rlsItems;
                }

                var result = IssueHelper.GetRlsItems(Analysis.ObjectAnalyses);
                _rlsItems = result.RlsItems;
                RlsStats = result.Stats;
            }

            return _rlsItems;
        }
    }
    public IList<CalcItem> CalcItems
    {
        get
        {
            if (_calcItems is null)
            {
                if (Analysis is null)
                {
                    _calcItems = ImmutableList<CalcItem>.Empty;
                    return _calcItems;
                }

                // Calculation items come without stats, unlike measures and RLS items.
                _calcItems = IssueHelper.GetCalcItems(Analysis.ObjectAnalyses);
            }

            return _calcItems;
        }
    }
    public IDictionary<string, Rule> Rules
    {
        get
        {
            if (_rules is null)
            {
                if (Analysis is null)
                {
                    _rules = ImmutableDictionary<string, Rule>.Empty;
                    return _rules;
                }

                // Keyed by DocId, so two rules sharing a DocId make ToDictionary throw. First()
                // throws for a rule with no localizations, and only the first localization's title
                // and description are kept.
                _rules = Analysis.Rules.ToDictionary(
                    r => r.DocId,
                    r => new Rule(
                        r.DocId,
                        r.Localizations.First().Title,
                        r.Localizations.First().Description,
                        r.Url)
                    );
            }

            return _rules;
        }
    }
    public IList<Issue> Issues
    {
        get
        {
            if (_issues is null)
            {
                if (Analysis is null)
                {
                    _issues = ImmutableList<Issue>.Empty;
                    return _issues;
                }

                // Passing Rules here means reading Issues also builds the rule cache first.
                var result = IssueHelper.GetIssues(Analysis.ObjectAnalyses, Rules, out bool supportsImpact);
                _issues = result.Issues;
                IssueStats = result.Stats;
                SupportsImpact = supportsImpact;
            }

            return _issues;
        }
    }
    /// <summary>
    /// All three stay at the default, with every field zero, until their list getter has computed.
    /// </summary>
    public MaxStats IssueStats { get; private set; }
    public MaxStats MeasureStats { get; private set; }
    public MaxStats RlsStats { get; private set; }

    public MeasureIssues GetMeasureIssues(ObjectAnalysis objectAnalysis, IReadOnlyList<Recommendation> recommendations, string workspaceId, string workspaceModelId, string vpaxId)
    {
        var issueList = new List<MeasureIssue>();
        // Numbers recommendations in traversal order across all nodes, so the index keeps their
        // original position after the sort below.
        int recIndex = 0;
        var sumImpact = 0d;
        foreach (var node in objectAnalysis.RecommendationNodes)
        {
            foreach (var rec in node.Recommendations)
            {
                // State is matched by fingerprint, and the first match wins. With no match, fixed
                // and ignored fall back to false and the ETag is null.
                var issue = recommendations.FirstOrDefault(r => r.Fingerprint == rec.Fingerprint);
                // Every weight is summed, fixed or ignored ones too; weights 0.2 and 0.5 give 0.7.
                sumImpact += rec.Weight;

                issueList.Add(
                    new MeasureIssue(
                        Rules.TryGetValue(rec.RuleDocId, out var rule) ? rule : null,
                        rec.Weight,
                        issue?.IsFixed ?? false,
                        issue?.IsIgnored ?? false,
                        recIndex++,
                        node.From,
                        node.To,
                        new RecommendationIdentifier(
                            WorkspaceId: workspaceId,
                            WorkspaceModelId: workspaceModelId,
                            ETag: issue?.ETag,
                            Fingerprint: rec.Fingerprint,
                            FixedVpaxId: vpaxId)));
            }
        }

        // Only the list is reordered, by Impact descending; SumImpact is the plain total from the
        // loop.
        return new(issueList
            .OrderByDescending(r => r.Impact)
            .ToImmutableList(), sumImpact);
    }
}
/// <summary>
/// Four doubles taken from the helper's stats results; as a struct, its default value has all four
/// at zero.
/// </summary>
internal record struct MaxStats(double Weight, double IssuesWeight, double Cpu, double Ram)
{
    public double Weight { get; set; } = Weight;
    public double IssuesWeight { get; set; } = IssuesWeight;
    public double Cpu { get; set; } = Cpu;
    public double Ram { get; set; } = Ram;
}

/// <summary>
/// Identifies one recommendation within a workspace model; ETag is settable and is null when no
/// stored state matched.
/// </summary>
internal record RecommendationIdentifier(
    string WorkspaceId,
    string WorkspaceModelId,
    string? ETag,
    string Fingerprint,
    string FixedVpaxId
)
{
    public string? ETag { get; set; } = ETag;
}

/// <summary>
/// Pairs the sorted issue list with the total weight of all its recommendations.
/// </summary>
internal record MeasureIssues(IList<MeasureIssue> Issues, double SumImpact);
