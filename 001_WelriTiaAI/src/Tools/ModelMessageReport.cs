using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Dax.Analyzer;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Messages;

namespace WelriTia.AI.Tools;

/// <summary>
/// Shapes model messages and root-cause groups into compact report payloads.
/// </summary>
[Localizable(false)]
internal static class ModelMessageReport
{
    public const string ServerErrorWithheld =
        "The Analysis Services server reported an error on this object; the message is withheld because it may contain data (requires the Model data Read permission).";

    public const string DocumentServerErrorWithheld =
        "The Analysis Services server reported an error when this document ran; the message is withheld because it may contain data (requires the Model data Read permission).";
    /// <summary>
    /// Roots grouped by identical message text, preserving first-occurrence order. A group that shares its text with others collapses
    /// into one merged object that names what it covers; a singleton keeps the flat root shape. <paramref name="maxNamedObjects"/> /
    /// <paramref name="maxNamedDependents"/> cap how many object names each action lists.
    /// </summary>
    public static List<object> RootCauseEntries(IEnumerable<RootCauseGroup> groups, int maxNamedObjects, int maxNamedDependents)
    {
        var ordered = new List<List<RootCauseGroup>>();
        var byFirstMessage = new Dictionary<string, List<RootCauseGroup>>();

        foreach (var group in groups)
        {
            // A group with no root errors is never looked up or registered, so it always stands
            // alone and reaches Entry, which tolerates an empty RootErrors.
            if (group.RootErrors.Count > 0 && byFirstMessage.TryGetValue(group.RootErrors[0].Message.Message, out var bucket))
            {
                bucket.Add(group);
            }
            else
            {
                // The bucket is added to the ordered list when created, so output order follows
                // each message's first occurrence rather than dictionary order.
                ordered.Add(bucket = [group]);

                if (group.RootErrors.Count > 0)
                {
                    byFirstMessage[group.RootErrors[0].Message.Message] = bucket;
                }
            }
        }

        // A bucket of one keeps the flat root shape with line and column; only true duplicates
        // take the merged shape.
        return ordered.Select<List<RootCauseGroup>, object>(bucket => bucket.Count == 1
            ? Entry(bucket[0], maxNamedDependents)
            : MergedEntry(bucket, maxNamedObjects, maxNamedDependents)).ToList();
    }

    /// <summary>
    /// One root plus the issues it broke. <c>preExisting</c> is only set when the root predates the run, so a fresh breakage reads unmarked.
    /// The root is identified by its object (and property when one was bound), with the line/column of its message when known.
    /// </summary>
    private static object Entry(RootCauseGroup group, int maxNamedDependents)
    {
        var first = group.RootErrors.FirstOrDefault();
        var root = first?.Message;
        // With no root error, the group's location names the object when it is a
        // ReferencingObject; otherwise rootName stays null.
        var rootName = first?.ObjectName ?? (group.Location as ReferencingObject)?.Description;
        var rootProperty = first?.PropertyName;
        int? rootLine = root?.Line > 0 ? root.Line : null;
        // A column is only meaningful alongside a line, so it is dropped whenever the line is
        // unknown, even if the column itself is positive.
        int? rootColumn = root?.Line > 0 && root.Column > 0 ? root.Column : null;
        var rootMessage = root?.Message;
        // Counts root errors beyond the first one reported; null rather than zero when there is
        // only one, so the field drops out.
        int? aboveRootCount = group.RootErrors.Count > 1 ? group.RootErrors.Count - 1 : null;
        var brokeCount = Dependents(group.Dependents, maxNamedDependents);
        // Null instead of false keeps the field absent for fresh breakage.
        bool? preExisting = group.RootPreExisted ? true : null;

        return new
        {
            rootObject = rootName,
            rootProperty,
            rootLine,
            rootColumn,
            rootMessage,
            aboveRootCount,
            brokeCount,
            preExisting
        };
    }

    /// <summary>
    /// Several roots that share one error text read as a single entry that names the objects it covers, with that text shown once.
    /// No line/column is given, since a position inside the shared text belongs to one root only.
    /// </summary>
    private static object MergedEntry(List<RootCauseGroup> bucket, int maxNamedObjects, int maxNamedDependents)
    {
        var properties = bucket
            .Select(g => g.RootErrors[0].PropertyName)
            .Distinct()
            .ToList();
        // Dependents are collected across roots, so one that several roots broke reads once.
        var dependents = bucket.SelectMany(g => g.Dependents).DistinctBy(d => d.Key).ToList();

        // Objects named by several roots in the bucket appear once, since Names de-duplicates
        // before capping.
        var rootObjects = Names(bucket.Select(g => g.RootErrors[0].ObjectName), maxNamedObjects);
        // Omitted when roots span properties, because no single property covers the whole set.
        string? rootProperty = properties.Count == 1 ? properties[0] : null;

        // Safe to index RootErrors[0] here because a bucket of two or more only forms through a
        // shared first message, so every group in it has at least one root error.
        var message = bucket[0].RootErrors[0].Message.Message;
        var brokeCount = Dependents(dependents, maxNamedDependents);

        // Absent unless every root existed before the run, so a fresh merged fail reads unmarked.
        bool? preExisting = bucket.All(g => g.RootPreExisted) ? true : null;

        return new
        {
            rootObjects,
            rootProperty,
            rootMessage = message,
            brokeCount,
            preExisting
        };
    }

    /// <summary>
    /// How many distinct objects a set of broken dependents belong to, how many messages they carry, and a sample of their names.
    /// Returns null when nothing broke.
    /// </summary>
    public static object? Dependents(IReadOnlyList<ModelDiagnostic> dependents, int maxNamed) => dependents.Count == 0
        ? null
        : new
        {
            objectCount = DistinctObjectCount(dependents),
            messageCount = dependents.Count,
            objects = maxNamed > 0 ? Names(dependents.Select(d => d.ObjectName), maxNamed) : null
        };


    /// <summary>
    /// Distinct objects a set of messages belongs to.
    /// </summary>
    public static int DistinctObjectCount(IEnumerable<ModelDiagnostic> messages) => messages.Select(m => m.ObjectName).Distinct().Count();

    /// <summary>
    /// Ordered, de-duplicated object names. When there are more than <paramref name="max"/>, only the first
    /// <paramref name="max"/> are kept, followed by a "+N more" entry.
    /// </summary>
    public static List<string> Names(IEnumerable<string> names, int max)
    {
        // Distinct keeps first-occurrence order, so the kept names are the earliest seen.
        var distinct = names.Distinct().ToList();

        // A max of zero or less with any names yields only the "+N more" entry, since Take returns
        // nothing.
        if (distinct.Count <= max)
        {
            return distinct;
        }

        var capped = new List<string>();
        capped.AddRange(distinct.Take(max));
        // For example, 7 distinct names with max 3 gives the first three names followed by "+4
        // more".
        capped.Add($"+{distinct.Count - max} more");
        return capped;
    }

    /// <summary>Suggestion severity as the caller reads it, derived from the model message type.</summary>
    public static string SeverityName(MessageType type)
    {
        // Any type other than Error or Warning reads as "info", so new message types fall back to
        // the mildest severity.
        return type switch
        {
            MessageType.Error => "error",
            MessageType.Warning => "warning",
            _ => "info"
        };
    }

    /// <summary>Count with singular/plural noun, for prose that names how many errors a result carries.</summary>
    public static string Errors(int count) => Count(count, "error", "errors");

    /// <summary>Count with singular/plural noun, for prose that names how many warnings a result carries.</summary>
    public static string Warnings(int count) => Count(count, "warning", "warnings");

    /// <summary>
    /// Only exactly one takes the singular; zero and negatives read plural, e.g. "0 errors", "1
    /// error".
    /// </summary>
    public static string Count(int count, string singular, string plural) => $"{count} {(count == 1 ? singular : plural)}";
}
