using System.Collections.Immutable;
using Antlr4.Runtime;

namespace M.Analyzer;

#region AST Data Model

/// <summary>
/// M analysis returned upon succesful analysis of a Power Query M expression.
/// </summary>
/// <param name="Root">Root node of the expression tree.</param>
/// <param name="Result">Query result upon analysis.</param>
/// <param name="Errors">List of errors encountered upon analysis.</param>
/// <param name="ImplicitSources">List of implicit data sources being queried.</param>
/// <param name="Unsupported">Flag indicating whether there are one or more unsupported parts of M within the expression requested.</param>
public record MAnalysis(
    MParser.ExpressionContext Root,
    MResult Result,
    ImmutableList<MError> Errors,
    ImmutableList<IImplicitDataSource> ImplicitSources,
    bool Unsupported)
{
    /// <summary>
    /// An incomplete analysis, flagged as unsupported.
    /// </summary>
    public static MAnalysis Incomplete { get; } = new((MParser.ExpressionContext)null, (MResult)null, (ImmutableList<MError>)null, (ImmutableList<IImplicitDataSource>)null, true);

    // short-circuit request when an unexpected exception was thrown
    internal MAnalysis(MParser.ExpressionContext root, string errorMessage) : this(root, null, [MError.MessageOnly(errorMessage)], [], false) { }

    /// <summary>
    /// A null result becomes MResult.Error and null collections become empty lists. Here
    /// unsupported comes third, unlike its last place in the primary constructor.
    /// </summary>
    internal MAnalysis(MParser.ExpressionContext root, MResult? result = null, bool unsupported = false, IEnumerable<MError>? errors = null, IEnumerable<IImplicitDataSource>? implicitSources = null) : this(root, result ?? MResult.Error, errors == null ? [] : errors.ToImmutableList(), implicitSources == null ? [] : implicitSources.ToImmutableList(), unsupported) { }
}

/// <summary>
/// Class that collects syntax errors found during analysis.
/// </summary>
internal class MErrorListener : BaseErrorListener, IAntlrErrorListener<int>, IAntlrErrorListener<IToken>
{
    /// <summary>
    /// Lexer overload: the offending symbol is a character code, turned back into a one-character
    /// string.
    /// </summary>
    public void SyntaxError(TextWriter output, IRecognizer recognizer, int offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e) => Errors.Add(new MError(((char)offendingSymbol).ToString(), line, charPositionInLine, msg));
    /// <summary>
    /// Parser overload; line and column are stored as ANTLR reports them, without the zero-based
    /// line shift Tokenize applies.
    /// </summary>
    public override void SyntaxError(TextWriter output, IRecognizer recognizer, IToken offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e) => Errors.Add(new MError(offendingSymbol.Text, line, charPositionInLine, msg));

    /// <summary>
    /// Grows for the listener's whole lifetime, so each analysis needs its own instance.
    /// </summary>
    public List<MError> Errors { get; } = [];
}

// convenient error listener to bail out when the tokenizing finds an error
internal class SimpleErrorListener : IAntlrErrorListener<int>
{
    /// <summary>
    /// Only records that some error occurred; the lexer keeps going, so Tokenize still returns all
    /// tokens.
    /// </summary>
    public bool HasErrors { get; private set; } = false;
    
    public void SyntaxError(TextWriter output, IRecognizer recognizer, int offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
    {
        HasErrors = true;
    }
}

#region Visitors - Helpers

public static class ExpressionContextExtension
{
    // Level-order traversal (queue based)
    public static IEnumerable<ParserRuleContext> Dfs(this ParserRuleContext root)
    {
        // Lazy: the tree is walked only as the sequence is enumerated, and null children are
        // skipped.
        Queue<ParserRuleContext> q = new();
        q.Enqueue(root);
        while (q.Count > 0)
        {
            var current = q.Dequeue();
            if (current is null)
                continue;
            yield return current;
            foreach (var context in current.GetRuleContexts<ParserRuleContext>())
                q.Enqueue(context);
        }
    }

    // Depth-first pre-order traversal (stack based, children visited last to first)
    public static IEnumerable<ParserRuleContext> Bfs(this ParserRuleContext root)
    {
        // Same laziness and null skipping as Dfs, with a stack in place of the queue.
        Stack<ParserRuleContext> q = new();
        q.Push(root);
        while (q.Count > 0)
        {
            var current = q.Pop();
            if (current is null)
                continue;
            yield return current;
            foreach (var context in current.GetRuleContexts<ParserRuleContext>())
                q.Push(context);
        }
    }
}

#endregion

#region Error Types

/// <summary>
/// A syntax error corresponded to the tokenizer and/or the parser.
/// </summary>
/// <remarks>
/// Used by source code validators to offer a reason and estimated location of a syntax error in the expression in which M code is in.
/// Errors are not raised by the analyzer
/// </remarks>
/// <param name="OffendingSymbol">Symbol (Token or character) that caused the syntax error.</param>
/// <param name="Line">Line number</param>
/// <param name="CharPositionInLine">Character number in line.</param>
/// <param name="Message">Autogenerated error message from the Antlr framework.</param>
/// <param name="ErrorHandled">Indicates if the error was handled.</param>
public record MError(string? OffendingSymbol, int? Line, int? CharPositionInLine, string? Message, bool ErrorHandled = false)
{
    /// <summary>
    /// No position is known, so ToString prints "(,): message".
    /// </summary>
    public static MError MessageOnly(string message) => new(null, null, null, message);
    public override string ToString() => $"({Line},{CharPositionInLine}): {Message}";
}

#endregion
#endregion
