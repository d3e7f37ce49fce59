using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer;
using MetadataObject = Microsoft.AnalysisServices.Tabular.MetadataObject;
using WelriTia.Shared.Services.Documents;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services.Messages;

/// <summary>
/// Enumerating and resolving the diagnostics of a live analysis.
///
/// A global DAX analysis exposes its diagnostics as a flat list of <see cref="ModelMessage"/>
/// values. This class captures them, resolves each to the object being edited, compares two
/// captures and groups errors by their root cause.
/// </summary>
internal static class ModelDiagnostics
{
    /// <summary>
    /// Captures the model's current diagnostics, in the positional order the analyses produce
    /// them, which is what lets identity survive two diagnostics that share a key.
    /// </summary>
    /// <param name="isDbConnected">
    /// Whether the model is connected to a database; passed on when the analysis services messages
    /// are collected.
    /// </param>
    public static ModelDiagnosticsSnapshot Take(ITabularModelHandler handler, bool hideAutoDateTime, bool isDbConnected = false)
    {
        // The analysis must finish before its messages are collected, otherwise the capture would
        // reflect a partial run.
        handler.EnsureSemanticAnalysisComplete();

        var semanticMessages = ModelMessageBuilder.SemanticMessages(
            ModelMessageBuilder.CollectSemanticMessages(handler.Model.Handler.SemanticAnalyzer),
            hideAutoDateTime,
            includeCascading: true);

        return new ModelDiagnosticsSnapshot(
            semanticMessages.Select(m => Locate(handler, m)),
            ModelMessageBuilder.AnalysisServicesMessages(handler, isDbConnected).Select(m => Locate(handler, m)));
    }

    /// <summary>
    /// Whether power bi auto date/time warnings are hidden for <paramref name="preferences"/>
    /// preferences.
    /// </summary>
    public static bool HidesAutoDateTime(IPreferencesProvider preferences)
        => (preferences?.Current ?? new Preferences()).HidePBIAutoDateTimeWarnings;

    /// <summary>
    /// What an edit introduced and what it resolved.
    ///
    /// An error is counted as introduced if nothing with its key existed before, and as resolved
    /// if nothing with its key survives after.
    ///
    /// Messages are counted rather than deduplicated: two analysis sites can raise the same
    /// diagnostic for one object, and keeping both keeps an error from being reported as gone while
    /// its duplicate survives.
    /// </summary>
    public static ModelDiagnosticsDelta Compare(ModelDiagnosticsSnapshot before, ModelDiagnosticsSnapshot after)
    {
        // Matching is by key only, so an error whose non-cascading text changed counts as both
        // introduced and resolved, while a cascading one does not.
        var introduced = after.Errors.Where(e => !before.ErrorKeys.Contains(e.Key)).ToList();
        var resolved = before.Errors.Where(e => !after.ErrorKeys.Contains(e.Key)).ToList();

        return new ModelDiagnosticsDelta(introduced, resolved, after);
    }

    /// <summary>
    /// Collapses cascading diagnostics into the root-cause error they spring from.
    ///
    /// Non-cascading errors are grouped by their location as roots; cascading errors are added as
    /// dependents to the group of each of their root causes. Groups keep the order in which their
    /// locations were first seen.
    /// </summary>
    /// <param name="rootsFrom">
    /// Where the root errors of a group can be recovered when this set holds none for it.
    /// </param>
    public static IReadOnlyList<RootCauseGroup> GroupByRootCause(IEnumerable<ModelDiagnostic> errors, ModelDiagnosticsSnapshot rootsFrom = null)
    {
        // Groups are keyed by the location object itself, under that object's own equality.
        var groups = new Dictionary<object, (List<ModelDiagnostic> Roots, List<ModelDiagnostic> Dependents)>();
        // A dictionary has no dependable order, so first-seen order is kept separately.
        var order = new List<object>();

        (List<ModelDiagnostic> Roots, List<ModelDiagnostic> Dependents) GroupFor(object location)
        {
            if (!groups.TryGetValue(location, out var group))
            {
                group = (new List<ModelDiagnostic>(), new List<ModelDiagnostic>());
                groups.Add(location, group);
                order.Add(location);
            }
            return group;
        }

        foreach (var error in errors)
        {
            if (error.IsCascading)
            {
                // A cascading error with several root causes is added as a dependent to each of
                // their groups, so it can appear more than once in the result.
                foreach (var rootCause in error.Message.RootCauses)
                    GroupFor(rootCause).Dependents.Add(error);
                continue;
            }

            GroupFor(error.Location).Roots.Add(error);
        }

        return order.Select(location =>
        {
            var (roots, dependents) = groups[location];
            var preExisted = false;

            // Only groups made up purely of dependents look for roots elsewhere; with no other
            // snapshot their roots stay empty.
            if (roots.Count == 0 && rootsFrom is not null)
            {
                // Errors of the same location in the other snapshot supply the roots, e.g. an edit
                // that adds a dependent to a root that was already failing.
                roots.AddRange(rootsFrom.Errors.Where(e => !e.IsCascading && Equals(e.Location, location)));
                // Set only when something was actually found, so an empty lookup leaves the flag
                // false.
                preExisted = roots.Count > 0;
            }

            return new RootCauseGroup(location, roots, dependents, preExisted);
        }).ToList();
    }

    /// <summary>
    /// Resolve where a message comes from, in the terms the user edits: the matched wrapper object
    /// and a name for its location. A <see cref="ReferencingObject"/> source resolves through its
    /// owner, a TOM <see cref="MetadataObject"/> through the handler; any other source is kept as is.
    /// </summary>
    private static (ModelMessage Message, object ModelObject, string ObjectName) Locate(ITabularModelHandler handler, ModelMessage message)
    {
        // Wrapper lookup applies only to TOM objects; anything else is passed through unchanged.
        object modelObject = message.Source switch
        {
            ReferencingObject referenceSource => handler.GetWrapperObject(referenceSource.Owner),
            MetadataObject metadataSource => handler.GetWrapperObject(metadataSource),
            var other => other,
        };

        return (message, modelObject, DescribeLocation(modelObject, message.Source));
    }

    /// <summary>
    /// Names a diagnostic's location in DAX terms rather than TOM terms: the DAX name where the
    /// object has one, otherwise its object type and name, or else a description of the source.
    /// </summary>
    private static string DescribeLocation(object obj, object source) => obj switch
    {
        WelriTia.TOMWrapper.Measure m => m.DaxTableName + m.DaxObjectName,
        WelriTia.TOMWrapper.Column c => c.DaxObjectFullName,
        WelriTia.TOMWrapper.Table t => t.DaxObjectFullName,
        WelriTia.TOMWrapper.Function f => f.Name,
        WelriTia.TOMWrapper.CalculationItem ci => $"{((WelriTia.TOMWrapper.Table)ci.CalculationGroupTable).DaxObjectFullName}[{ci.Name.Replace("]", "]]")}] (calculation item)",
        WelriTia.TOMWrapper.TablePermission p => $"{p.Table.DaxObjectFullName} (row filter of role '{p.Role.Name}')",
        WelriTia.TOMWrapper.Partition p => $"{p.Table.DaxObjectFullName} (partition '{p.Name}')",
        ITabularNamedObject t => $"{t.ObjectType} '{t.Name}'",
        _ => (source as ReferencingObject)?.Description ?? source?.ToString() ?? string.Empty,
    };
}
