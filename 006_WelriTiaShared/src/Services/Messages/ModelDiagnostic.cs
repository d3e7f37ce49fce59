using Dax.Analyzer.Ast;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using WelriTia.TOMWrapper;
using WelriTia.Utils;

namespace WelriTia.Shared.Services.Messages;

/// <summary>
/// A <see cref="ModelMessage"/> together with its already-resolved location and identity.
/// </summary>
internal sealed record ModelDiagnostic(ModelMessage Message, ModelDiagnosticKey Key, string ObjectName, object ModelObject)
{
    // Convenience accessors over the wrapped ModelMessage.
    public object Location => Message.Source;
    public bool IsCascading => Message.IsCascading;
    public string PropertyName => Message.SourceProperty?.ToString();
}

/// <summary>
/// A point-in-time diagnostics capture: every semantic message of the last analysis together
/// with its resolved location and identity, in positional order.
///
/// The messages are copied into immutable records so a capture can be held on to and diffed
/// against the next one.
/// </summary>
internal sealed class ModelDiagnosticsSnapshot
{
    /// <summary>
    /// Semantic messages get numbered keys; analysis services messages keep occurrence 0, so
    /// duplicates among them share one key.
    /// </summary>
    internal ModelDiagnosticsSnapshot(
        System.Collections.Generic.IEnumerable<(ModelMessage Message, object ModelObject, string ObjectName)> semanticMessages,
        System.Collections.Generic.IEnumerable<(ModelMessage Message, object ModelObject, string ObjectName)> analysisServicesMessages)
    {
        // Identity by position, not by Equals: ModelMessage compares by content, and two distinct
        // diagnostics can share their entire content on one object. Each key is therefore numbered
        // by how many times it occurred before, in positional order.
        var seen = new Dictionary<ModelDiagnosticKey, int>();
        Messages = semanticMessages.Select(m =>
        {
            var key = ModelDiagnosticKey.For(m.Message);
            // The first time a key is seen this is 0; e.g. three identical errors on one measure
            // become occurrences 0, 1 and 2.
            var occurrence = seen.GetValueOrDefault(key);
            // The count is keyed by the unnumbered key, so the numbering depends on enumeration
            // order, and the same positions in two snapshots pair up.
            seen[key] = occurrence + 1;
            return new ModelDiagnostic(m.Message, key.WithOccurrence(occurrence), m.ObjectName, m.ModelObject);
        }).ToList();
        AnalysisServicesMessages = analysisServicesMessages.Select(x => new ModelDiagnostic(x.Message, ModelDiagnosticKey.For(x.Message), x.ObjectName, x.ModelObject)).ToList();

        Errors = Messages.Where(m => m.Message.MessageType == MessageType.Error).ToList();
        // Numbered keys mean a set loses nothing: duplicates stay distinct as occurrence 0, 1 and
        // so on.
        ErrorKeys = Errors.Select(e => e.Key).ToHashSet();
        // Counts distinct source objects, not errors: two root errors on one location count once,
        // and cascading errors never count.
        RootCauseCount = Errors.Where(e => !e.IsCascading).Select(e => e.Location).Distinct().Count();
    }

    /// <summary>
    /// Every semantic message of an analysis, errors and warnings, in the positional order the
    /// analysis produced them.
    /// </summary>
    public IReadOnlyList<ModelDiagnostic> Messages { get; }

    /// <summary>
    /// The error subset of <see cref="Messages"/>: the diagnostics that can be introduced or resolved
    /// by a fix.
    /// </summary>
    public IReadOnlyList<ModelDiagnostic> Errors { get; }

    /// <summary>
    /// <see cref="Errors"/> collapsed to a set of identities, which is what lets a fix that rewords an
    /// error still be recognised as resolving it.
    /// </summary>
    public System.Collections.Generic.IReadOnlySet<ModelDiagnosticKey> ErrorKeys { get; }

    /// <summary>Distinct objects carrying at least one non-cascading error: the scan's headline count.</summary>
    public int RootCauseCount { get; }

    /// <summary>
    /// The analysis services messages of the last analysis, with their resolved locations.
    /// </summary>
    public IReadOnlyList<ModelDiagnostic> AnalysisServicesMessages { get; }
}
