using System.Collections.Generic;

namespace WelriTia.Shared.Services.Messages;

/// <summary>
/// What differs between two diagnostics captures: what an edit introduced and what it resolved.
/// </summary>
internal sealed class ModelDiagnosticsDelta
{
    private readonly ModelDiagnosticsSnapshot after;

    internal ModelDiagnosticsDelta(
        IReadOnlyList<ModelDiagnostic> introduced,
        IReadOnlyList<ModelDiagnostic> resolved,
        ModelDiagnosticsSnapshot after)
    {
        Introduced = introduced;
        Resolved = resolved;
        this.after = after;
    }

    /// <summary>Errors the edit caused.</summary>
    public IReadOnlyList<ModelDiagnostic> Introduced { get; }

    /// <summary>Errors the edit cleared.</summary>
    public IReadOnlyList<ModelDiagnostic> Resolved { get; }

    /// <summary>True when the edit changed nothing the analysis reports.</summary>
    public bool IsEmpty => Introduced.Count == 0 && Resolved.Count == 0;

    /// <summary>
    /// What the introduced errors amount to, grouped by root cause and resolved against the post-edit
    /// analysis.
    /// </summary>
    public IReadOnlyList<RootCauseGroup> IntroducedByRootCause()
        => ModelDiagnostics.GroupByRootCause(Introduced, after);

    /// <summary>
    /// Resolved errors are grouped with no other snapshot, so their groups never recover roots and
    /// RootPreExisted is always false.
    /// </summary>
    public IReadOnlyList<RootCauseGroup> ResolvedByRootCause()
        => ModelDiagnostics.GroupByRootCause(Resolved);
}
