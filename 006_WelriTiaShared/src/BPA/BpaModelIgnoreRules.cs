/*
 * Keeps, for each model, the IDs of BPA rules to skip, stored as a JSON object with a RuleIDs
 * array in a model annotation. Get returns them as a case-insensitive set for filtering. Add and
 * Remove use ReadOrdered and Write to edit the list while keeping its stored order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.BPA;

/// <summary>
/// Per-model persistent IgnoreRules store.
/// </summary>
internal static class BpaModelIgnoreRules
{
    private const string IgnoreRulesAnnotation = "BestPracticeAnalyzer_IgnoreRules";
    /// <summary>
    /// Read only when the current annotation is null; writes always go to the current key, which
    /// from then on hides this one.
    /// </summary>
    private const string LegacyAnnotation = "BestPractizeAnalyzer_IgnoreRules";

    public static HashSet<string> Get(Model model)
    {
        var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        if (model == null) return set;

        // An empty current annotation is not null, so it stops the fallback and gives an empty
        // set; malformed JSON also gives an empty set rather than an exception.
        var json = model.GetAnnotation(IgnoreRulesAnnotation)
                   ?? model.GetAnnotation(LegacyAnnotation);
        if (string.IsNullOrWhiteSpace(json)) return set;

        try
        {
            if (JObject.Parse(json!)["RuleIDs"] is JArray arr)
            {
                foreach (var id in arr)
                {
                    var s = id.ToObject<string>();
                    if (s != null) set.Add(s);
                }
            }
        }
        catch
        {
            // ignore malformed
        }

        return set;
    }

    /// <summary>
    /// Returns false without writing when the ID is already stored in any casing. A malformed
    /// annotation reads as an empty list, so adding replaces it with a list holding only the new
    /// ID.
    /// </summary>
    public static bool Add(Model model, string ruleId)
    {
        if (model == null) throw new ArgumentNullException(nameof(model));

        var ordered = ReadOrdered(model);
        if (ordered.Any(id => string.Equals(id, ruleId, StringComparison.OrdinalIgnoreCase)))
            return false;

        ordered.Add(ruleId);
        Write(model, ordered);
        return true;
    }

    public static bool Remove(Model model, string ruleId)
    {
        if (model == null) throw new ArgumentNullException(nameof(model));

        var ordered = ReadOrdered(model);
        // Removes every casing of the ID, not just the first match.
        var removed = ordered.RemoveAll(id => string.Equals(id, ruleId, StringComparison.OrdinalIgnoreCase));
        if (removed == 0)
            return false;

        // Removing the last ID deletes the current and legacy annotations instead of storing an empty list.
        if (ordered.Count == 0)
        {
            model.RemoveAnnotation(IgnoreRulesAnnotation);
            model.RemoveAnnotation(LegacyAnnotation);
        }
        else
            Write(model, ordered);

        return true;
    }

    /// <summary>
    /// Keeps the first spelling of each ID and drops later case-insensitive repeats, so a stored
    /// ["A","a","B"] reads as ["A","B"].
    /// </summary>
    private static List<string> ReadOrdered(Model model)
    {
        var list = new List<string>();
        var json = model.GetAnnotation(IgnoreRulesAnnotation)
                   ?? model.GetAnnotation(LegacyAnnotation);
        if (string.IsNullOrWhiteSpace(json)) return list;

        try
        {
            if (JObject.Parse(json!)["RuleIDs"] is not JArray arr)
                return list;

            foreach (var id in arr)
            {
                var s = id.ToObject<string>();
                if (s != null && !list.Any(x => string.Equals(x, s, StringComparison.OrdinalIgnoreCase)))
                    list.Add(s);
            }
        }
        catch
        {
            // A parse failure discards any IDs read so far and returns an empty list, never a
            // partial one.
            list.Clear();
        }

        return list;
    }

    private static void Write(Model model, IReadOnlyList<string> ruleIds)
    {
        var json = JsonConvert.SerializeObject(new { RuleIDs = ruleIds.ToArray() });
        model.SetAnnotation(IgnoreRulesAnnotation, json);
    }
}
