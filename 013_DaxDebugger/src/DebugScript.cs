using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Syntax;
using SydeLor;
using SydeLor.Configuration;
using SydeLor.Utilities;
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger;

/// <summary>
/// A single script which holds a node's fully qualified context, so that it can be debugged by a backend
/// which evaluates DAX as a single query.
/// <para>
/// The measures and functions which the node depends on are embedded in order of their dependency.
/// </para>
/// </summary>
internal sealed class DebugScript
{
    private readonly DaxSource query;

    public string Text { get; }

    public bool IsEmpty => Text.Length == 0;

    // One per scripted declaration, in the order in which they appear in the script.
    private readonly List<Segment> segments = [];

    // Keeping the tokens around isn't strictly needed, but they would have to be re-tokenized just the same,
    // each time a node's code is to be lifted back out.
    private readonly Dictionary<string, IReadOnlyList<IToken>> tokensByText = [];

    // The objects are written in the order in which they are given.
    private DebugScript(IEnumerable<ScriptedObject> objects, DaxSource? query, IDaxFormattingOptions options)
    {
        this.query = query!;

        var text = new StringBuilder();
        foreach (var (frame, name, declaration, document, code) in objects)
        {
            // Declarations are separated by a blank line; the first one starts at offset 0.
            if (text.Length > 0)
                text.Append("\n\n");
            text.Append(DaxScripter.FramedComment(frame, [name]));
            var declarationStart = text.Length;
            text.Append(declaration).Append(" = ");
            var map = AppendExpression(text, code, FormattingUtil.GetIndent(1, options));
            // Trailing whitespace is dropped so the segment ends at its last character, which is
            // why To is text.Length - 1 rather than the length.
            while (text.Length > declarationStart && char.IsWhiteSpace(text[^1]))
                text.Length--;
            // The segment begins at the declaration keyword, not at the framed comment, so a
            // whole-definition location covers only the declaration and its expression.
            segments.Add(new(document!, map, declarationStart, text.Length - 1));
        }

        Text = text.ToString();
    }

    /// <summary>
    /// Synthesizes a <see cref="DebugScript"/> for a measure declaration.
    /// <para>
    /// <paramref name="declaration"/> is either the definition of a model measure, in which case the measure itself
    /// is scripted last, or a measure declared in the query.
    /// </para>
    /// </summary>
    public static DebugScript For(DaxBaseNode declaration, DaxSource? query, IDaxFormattingOptions options)
    {
        (ScriptedObject? root, DaxBaseNode expression) = declaration switch
        {
            DdlObjectNode ddl when ddl.GetSource()?.Owner is Measure measure => (Measure(measure, ddl.Expression, options), ddl.Expression),
            MeasureDeclarationNode measure => (null, measure.MeasureExpression),
            _ => throw new ArgumentException("Not a measure declaration: " + declaration.GetType().Name, nameof(declaration)),
        };

        return new DebugScript(Order(root, expression, options), query, options);
    }

    /// <summary>
    /// The document which a node's code belongs to.
    /// </summary>
    private static object? DocumentOf(DaxBaseNode? node)
        => DocumentOf(node.GetSource());

    /// <summary>
    /// The document which a source of code belongs to: implicit sources are identified by their owner and property.
    /// </summary>
    private static object? DocumentOf(DaxSource? source)
        => source?.Kind == DaxSourceKind.Implicit ? (source.Owner!, source.Property!) : source;

    private static ScriptedObject Measure(Measure measure, DaxBaseNode expression, IDaxFormattingOptions options)
    {
        var source = expression.GetSource()!;

        var code = measure.Expression ?? string.Empty;

        // Padded so that positions in the stored expression line up with those in the source.
        var difference = source.Text.Length - code.Length;

        return new(
            "Measure: [{0}]",
            measure.Name,
            "MEASURE " + measure.GetRef(true, options, ReferenceType.Internal),
            DocumentOf(source)!,
            new string(' ', difference) + code);
    }

    private static ScriptedObject Function(Function function, DaxBaseNode body)
        => new(
            "Function: {0}",
            function.Name,
            "FUNCTION " + function.Name,
            DocumentOf(body)!,
            function.Expression ?? string.Empty);

    /// <summary>
    /// Orders the measures and functions which are used in an expression, transitively, in the order in which
    /// they must be defined: what a definition uses comes before it, measures before functions.
    /// </summary>
    private static IEnumerable<ScriptedObject> Order(ScriptedObject? root, DaxBaseNode expression, IDaxFormattingOptions options)
    {
        List<ScriptedObject> measures = [];
        List<ScriptedObject> functions = [];
        // The key is the body's document, or the user node when the body has no source, paired
        // with the body's start, so a measure or function reached along several paths is scripted
        // only once and a cycle of references ends.
        var seen = new HashSet<(object? Body, int Position)>();

        bool FirstVisit(DaxBaseNode body, DaxBaseNode user)
            => seen.Add((DocumentOf(body) ?? user, body.FromChar));

        void Visit(DaxBaseNode code)
        {
            foreach (var node in UsedCode(code))
            {
                switch (node)
                {
                    // Post-order: the body's own dependencies are added before the measure itself,
                    // which keeps every definition after what it uses.
                    case ExpandedMeasureRefNode { MeasureExpression: { } body } mref when FirstVisit(body, mref):
                    {
                        Visit(body);
                        // Declared in the query itself, so it needs no definition of its own.
                        if (mref.DeclarationNode is MeasureDeclarationNode)
                            continue;
                        if (mref.Measure is { } measure)
                            measures.Add(Measure(measure, body, options));

                        break;
                    }

                    case UdfInvocationNode { Body: { } body } invocation when FirstVisit(body, invocation):
                    {
                        Visit(body);
                        if (invocation.Udf is { } udf)
                            functions.Add(Function(udf, body));

                        break;
                    }
                }
            }
        }

        // Marks the root expression as seen, so a measure that refers back to itself is not
        // scripted a second time.
        FirstVisit(expression, expression);
        Visit(expression);

        // The root measure goes last among the measures, after everything it depends on; a measure
        // declared in the query has no root and is not scripted.
        if (root is not null)
            measures.Add(root);
        // Measures precede functions in the script.
        return measures.Concat(functions);
    }

    /// <summary>
    /// The measure references and function invocations in an expression. The children of a measure reference
    /// are not searched.
    /// </summary>
    private static IEnumerable<DaxBaseNode> UsedCode(DaxBaseNode expression)
    {
        var stack = new Stack<DaxBaseNode>([expression]);
        while (stack.Count > 0)
        {
            var node = stack.Pop();
            // A measure reference is yielded without descending into its children; its body is
            // visited separately through the reference's expression.
            if (node is ExpandedMeasureRefNode)
            {
                yield return node;
                continue;
            }
            if (node is UdfInvocationNode)
                yield return node;
            // Children are pushed in reverse so they pop, and are yielded, in source order.
            foreach (var child in node.Children.Where(c => c is not null).Reverse())
                stack.Push(child);
        }
    }

    /// <summary>
    /// Appends an expression, indented after each new line, and returns a map from each of its characters
    /// to its position in the script.
    /// <para>
    /// Leading and trailing whitespace is left out and maps to -1.
    /// </para>
    /// </summary>
    private static int[] AppendExpression(StringBuilder text, string expression, string indent)
    {
        var map = Enumerable.Repeat(-1, expression.Length).ToArray();

        var trimmed = expression.Trim();
        if (trimmed.Length == 0)
            return map;

        // The first occurrence of the trimmed text is where it starts, since only leading
        // whitespace precedes it.
        var start = expression.IndexOf(trimmed, StringComparison.Ordinal);
        // A multi-line expression starts on its own indented line so every line of it gets the
        // same indent.
        if (trimmed.Contains('\n'))
            text.Append('\n').Append(indent);

        for (var i = start; i < start + trimmed.Length; i++)
        {
            // A carriage return maps to the position of the character after it, since it is never
            // written; this keeps CRLF and LF sources mapping the same way.
            map[i] = text.Length;

            var c = expression[i];
            if (c == '\r')
                continue;

            text.Append(c);
            if (c == '\n')
                text.Append(indent);
        }
        return map;
    }

    /// <summary>
    /// The location which the <paramref name="node"/> has in the query or the script.
    /// </summary>
    public DebugLocation? LocationOf(DaxBaseNode node)
    {
        // A definition points at the whole segment of its expression.
        if (node is DdlObjectNode { Expression: var declaration })
            return Declared(declaration);

        var document = DocumentOf(node);
        if (document is null)
            return null;

        // Nodes from the query are located in the query itself, not in the script.
        if (query is not null && Equals(document, query))
            return new(DebugDocument.Query, node.FromChar, node.ToChar);

        foreach (var segment in segments)
        {
            // Both ends must fall within the same segment's map; a node whose ends lie outside any
            // segment of its document has no location.
            if (!Equals(segment.Document, document) || !segment.Contains(node.FromChar) || !segment.Contains(node.ToChar))
                continue;

            var from = segment.ToScript(node.FromChar);
            var to = segment.ToScript(node.ToChar);

            // An end that falls on trimmed leading or trailing whitespace maps to -1, which gives
            // no location.
            return from >= 0 && to >= 0 ? new(DebugDocument.Script, from, to) : null;
        }
        return null;
    }

    /// <summary>
    /// The location where the invoked function is declared, if any.
    /// </summary>
    public DebugLocation? FunctionOf(UdfInvocationNode invocation)
        => invocation.Udf switch
        {
            // Bound to a model function.
            not null => invocation.Body is { } body ? Declared(body) : null,
            // Not bound, so its declaration in the query is used, if there is one.
            _ => invocation.UdfDeclarationNode is DaxBaseNode declaration ? LocationOf(declaration) : null,
        };

    /// <summary>
    /// The whole segment which holds the given expression.
    /// </summary>
    private DebugLocation? Declared(DaxBaseNode? node)
    {
        var document = DocumentOf(node);
        // Matches on the document and the node's start only, taking the first segment that covers
        // it.
        var segment = segments.FirstOrDefault(s => Equals(s.Document, document) && s.Contains(node!.FromChar));
        return segment == null ? null : new(DebugDocument.Script, segment.From, segment.To);
    }

    /// <summary>
    /// Line and column of the token at the start of a location.
    /// </summary>
    public (int Line, int Column) PositionOf(DebugLocation location)
    {
        // A query location with no query tokenizes an empty text and so yields (0, 0).
        var text = location.Document == DebugDocument.Query ? query?.Text ?? string.Empty : Text;
        var token = DaxParserHelper.GetTokenAtPos(TokensOf(text), location.From);
        return token == null ? (0, 0) : (token.Line, token.Column);
    }

    /// <summary>
    /// The DAX for a node, taken from the tokens of the text it was parsed from, with identifiers converted to
    /// match the casing settings. Empty if no such text is found.
    /// </summary>
    public string GetDax(DaxBaseNode node, IAutoFormatSettings? casingSettings = null)
    {
        DaxBaseNode? owner = node;
        // Walks up to the nearest ancestor that carries the character stream it was parsed from.
        while (owner is not null && owner.GetCharStream() is null)
            owner = owner.Parent;

        DaxCharStream? charStream = owner?.GetCharStream();
        if (charStream is null)
            return string.Empty;

        // The whole stream is tokenized, not just the node's span, so that the tokens' positions
        // match the node's character offsets.
        var tokens = TokensOf(charStream.GetText(Antlr4.Runtime.Misc.Interval.Of(0, charStream.Size - 1)));
        return tokens.GetDax(node, casingSettings, true);
    }

    /// <summary>
    /// Tokenized just the once per distinct text, since it's the same query and measures rather often.
    /// </summary>
    private IReadOnlyList<IToken> TokensOf(string text)
    {
        if (tokensByText.TryGetValue(text, out var tokens))
            return tokens;
        // The cache is keyed by the full text, so a changed text is tokenized again rather than
        // served stale tokens.
        return tokensByText[text] = AstHelper.Tokenize(text, default(DaxLocale), true);
    }

    /// <summary>
    /// A contiguous segment of the script which holds a single declaration, with a map from positions in its
    /// document to positions in the script.
    /// </summary>
    private sealed record Segment(object Document, int[] Map, int From, int To)
    {
        /// <summary>
        /// Whether the document position is covered by the map.
        /// </summary>
        public bool Contains(int documentPosition)
            => documentPosition >= 0 && documentPosition < Map.Length;

        /// <summary>
        /// The position in the script.
        /// </summary>
        public int ToScript(int documentPosition)
            => Map[documentPosition];
    }

    private sealed record ScriptedObject(string Frame, string Name, string Declaration, object Document, string Text);
}
