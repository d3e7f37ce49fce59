namespace WelriTia.UI.Services;

using System.Collections.Generic;
using Antlr4.Runtime;
using Dax.Analyzer;
using WelriTia.TOMWrapper;

/// <summary>
/// Entry point for executing a single TMDL or DAX script hunk.
/// </summary>
internal interface IDaxScriptExecutionService
{
    /// <summary>
    /// Applies a single hunk of TMDL or DAX script text to the live model.
    /// Returns an <see cref="ErrorRange"/> if the script cannot be
    /// cleanly applied to the current data model, otherwise <c>null</c>.
    /// </summary>
    /// <param name="modelHandler">Active model handler.</param>
    /// <param name="semanticAnalysis">
    /// Semantic analysis of the full script text from which the hunk was extracted.
    /// </param>
    /// <param name="start">Token index of the first token in the hunk (inclusive).</param>
    /// <param name="end">Token index of the last token in the hunk (inclusive).</param>
    /// <param name="tokens">
    /// The full token stream that the hunk is indexed against.
    /// </param>
    ErrorRange Apply(
        ITabularModelHandler modelHandler,
        SemanticAnalysis semanticAnalysis,
        int start,
        int end,
        IReadOnlyList<IToken> tokens);
}
