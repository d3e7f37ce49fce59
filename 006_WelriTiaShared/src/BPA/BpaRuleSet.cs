/*
 * Combines rule lists from several sources into one, with earlier sources taking priority for each
 * rule ID, and removes the rules that the model marks as ignored.
 */
using System.Collections.Generic;
using System.Linq;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.BPA;

internal static class BpaRuleSet
{
    /// <summary>
    /// Merge multiple rule sources; first occurrence per ruleID wins (by-ID override).
    /// </summary>
    public static List<BestPracticeRule> Assemble(params IEnumerable<BestPracticeRule>[] orderedSources)
    {
        // The cast selects the other overload; without it, the array would bind back to this
        // overload and recurse.
        return Assemble((IEnumerable<IEnumerable<BestPracticeRule>>)orderedSources);
    }

    /// <summary>
    /// IDs compare case-insensitively, so a rule "X" in the first source hides a rule "x" in a
    /// later one; null sources and null rules are skipped.
    /// </summary>
    public static List<BestPracticeRule> Assemble(IEnumerable<IEnumerable<BestPracticeRule>> orderedSources)
    {
        var merged = new List<BestPracticeRule>();
        if (orderedSources == null) return merged;

        var seen = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        foreach (var source in orderedSources)
        {
            if (source == null) continue;
            foreach (var rule in source)
            {
                if (rule == null) continue;
                if (seen.Add(rule.ID))
                    merged.Add(rule);
            }
        }

        return merged;
    }

    /// <summary>
    /// Strip rules listed in the model's BestPracticeAnalyzer_IgnoreRules annotation.
    /// </summary>
    public static List<BestPracticeRule> ExcludeModelIgnored(Model model, List<BestPracticeRule> rules)
    {
        // Edits the given list in place and returns that same instance; a null list is returned as
        // null.
        if (model == null || rules == null || rules.Count == 0) return rules;

        var ignored = BpaModelIgnoreRules.Get(model);
        if (ignored.Count == 0) return rules;

        rules.RemoveAll(r => ignored.Contains(r.ID));
        return rules;
    }
}
