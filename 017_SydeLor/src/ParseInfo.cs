/*
 * Carries a parse outcome (completion flag, optional syntax tree, messages); tree lookups return
 * null when no tree exists.
 */
using System.Collections.Immutable;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;

namespace SydeLor;

public record ParseInfo(bool ParsingCompleted, DaxBaseNode? SyntaxTree, ImmutableList<DocumentMessage> ParseMessages)
{
    /// <summary>
    /// Shared unfinished state with no tree and no messages, so HasErrors is false.
    /// </summary>
    public static ParseInfo Incomplete { get; } = new ParseInfo(false, null, ImmutableList<DocumentMessage>.Empty);

    public DaxResult? Result => SyntaxTree?.Result;

    public DaxBaseNode? GetNodeAtPos(int pos)
    {
        if (SyntaxTree == null) return null;

        return AstHelper.GetNodeAtPos(SyntaxTree, pos);
    }

    public bool HasErrors => ParseMessages.Any(pm => pm.Type == MessageType.Error);
}
