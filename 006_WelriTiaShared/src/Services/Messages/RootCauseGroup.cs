using System.Collections.Generic;

namespace WelriTia.Shared.Services.Messages;

/// <summary>
/// A single error presented with everything it caused.
/// </summary>
/// <param name="Location">
/// The object the group is presented against: the location of its root errors, or a root cause
/// referenced by its dependents.
/// </param>
/// <param name="RootErrors">
/// The non-cascading errors at <paramref name="Location"/>. May be empty when the location is only
/// referenced as a root cause by <paramref name="Dependents"/>.
/// </param>
/// <param name="Dependents">The errors reported downstream of this group's roots.</param>
/// <param name="RootPreExisted">
/// Whether <paramref name="RootErrors"/> were recovered from another snapshot because this set held
/// none for <paramref name="Location"/>.
/// </param>
internal sealed record RootCauseGroup(
    object Location,
    IReadOnlyList<ModelDiagnostic> RootErrors,
    IReadOnlyList<ModelDiagnostic> Dependents,
    bool RootPreExisted);
