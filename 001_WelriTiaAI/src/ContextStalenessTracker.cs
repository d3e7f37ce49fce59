using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WelriTia.AI.Tools;
using WelriTia.Shared.Services.AI;
using WelriTia.Shared.Services.Messages;

namespace WelriTia.AI;

/// <summary>
/// Per-conversation memory of which document this agent has already seen as active, used to
/// write a one-line context line prepended to each new user message turn.
/// </summary>
[Localizable(false)]
internal sealed class SeenActiveDocument
{
    /// <summary>
    /// Record equality compares all five fields, so a change in title, kind or either count alone
    /// counts as a new active document state.
    /// </summary>
    private sealed record State(int Id, string Title, string Kind, int ErrorCount, int WarningCount);

    private State seen;

    /// <summary>
    /// Returns the new-turn context line if the active document has changed since the last
    /// call, or <c>null</c> if there is nothing new to say. Updates its memory as a side
    /// effect.
    /// </summary>
    public string TakeTurnContextLine(IReadOnlyList<OpenDocumentInfo> openDocuments)
    {
        // When several documents are flagged active, the first in list order wins.
        var active = openDocuments.FirstOrDefault(d => d.IsActive);
        var current = active is null
            ? null
            : new State(active.Id, active.Title, active.Type, active.ErrorCount, active.WarningCount);

        // Equal states, including both null, mean nothing new to report; the memory is left
        // untouched.
        if (current == seen)
            return null;

        var previous = seen;
        seen = current;

        // Reports "none" only on the transition from some active document to none; starting with
        // none says nothing.
        if (current is null)
            return previous is null ? null : "Active document: none.";

        var issues = new[]
        {
            current.ErrorCount > 0 ? ModelMessageReport.Errors(current.ErrorCount) : null,
            current.WarningCount > 0 ? ModelMessageReport.Warnings(current.WarningCount) : null,
        }.OfType<string>().ToList();
        // Zero errors and zero warnings give no suffix, e.g. "Active document: Sales (table, id
        // 7)".
        var suffix = issues.Count > 0 ? "; " + string.Join(", ", issues) : "";

        return $"Active document: {current.Title} ({current.Kind}, id {current.Id}{suffix})";
    }
}

/// <summary>
/// Tracks whether the model's error diagnostics have changed since this agent last looked,
/// so a new turn can be told "a few things changed" instead of nothing.
/// </summary>
[Localizable(false)]
internal sealed class SeenModelErrors
{
    // null == "never observed": the first turn that checks reports the current errors
    // instead of a change count against an empty baseline.
    private IReadOnlySet<ModelDiagnosticKey> keys;

    /// <summary>
    /// Initializes the baseline from a full diagnostics snapshot, e.g. the result of an
    /// explicit get_model_messages call.
    /// </summary>
    public void SawAll(ModelDiagnosticsSnapshot snapshot) => keys = snapshot.ErrorKeys;

    /// <summary>
    /// Folds changes the agent has already been told about into the baseline, so they are not
    /// reported again as new.
    /// </summary>
    public void SawChanges(ModelDiagnosticsDelta delta)
    {
        // Before any baseline exists, deltas are ignored so the first turn still reports the full
        // current error set.
        if (keys is null) return;
        // Copies the set so the snapshot's own ErrorKeys instance is never mutated.
        var next = new HashSet<ModelDiagnosticKey>(keys);
        next.ExceptWith(delta.Resolved.Select(e => e.Key));
        next.UnionWith(delta.Introduced.Select(e => e.Key));
        keys = next;
    }

    public string TakeTurnContextLine(ModelDiagnosticsSnapshot current)
    {
        var previous = keys;
        // The baseline moves to the current snapshot on every call, so each change is reported
        // once.
        keys = current.ErrorKeys;

        var errors = ModelMessageReport.Errors(current.Errors.Count);
        var rootCauses = ModelMessageReport.Count(current.RootCauseCount, "root cause", "root causes");

        if (previous is null)
            return current.Errors.Count == 0 ? null : $"The model currently has {errors} ({rootCauses}).";

        // Counts compare key sets, so an error with a changed key counts as one new and one
        // resolved.
        var introduced = current.ErrorKeys.Count(k => !previous.Contains(k));
        var resolved = previous.Count(k => !current.ErrorKeys.Contains(k));
        if (introduced == 0 && resolved == 0)
            return null;

        var changes = string.Join(", ", new[]
        {
            introduced > 0 ? $"+{introduced} new" : null,
            resolved > 0 ? $"{resolved} resolved" : null,
        }.OfType<string>());
        // When every error is gone, e.g. previous had 3 keys and current 0, the line reads "no
        // errors remain (3 resolved)".
        var state = current.Errors.Count == 0 ? "no errors remain" : $"{errors} in {rootCauses}";
        return $"Model messages changed since you last checked: {state} ({changes}). Call get_model_messages for details.";
    }
}
