using Dax.Analyzer;
using Dax.Analyzer.Ast;

namespace WelriTia.Shared.Services.Messages;

/// <summary>
/// A semantic message together with its analyzer-computed context: the
/// upstream root-cause objects (for cascading errors), and the total
/// parse/semantic error count of the document it was reported against.
/// </summary>
internal sealed record CollectedSemanticMessage(
    DocumentMessage Message,
    IReadOnlyList<ReferencingObject> RootCauses,
    int DependentErrorCount
)
{
    /// <summary>
    /// True when this error is secondary to an upstream problem
    /// (the analyzer found at least one root cause).
    /// A <i>dependent error count</i> alone does NOT imply this — that count
    /// is a parse/semantic document total, not a semantic dependency list.
    /// </summary>
    public bool IsCascading => RootCauses.Count > 0;
}
