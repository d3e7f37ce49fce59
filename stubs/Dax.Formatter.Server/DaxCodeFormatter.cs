// Stand-in for the formatting done by the remote DAX formatting service. It follows the public DAX
// formatting conventions: keywords and function names in upper case, a space before and inside the
// parentheses of a call ("SUM ( T[C] )", or "SUM( T[C] )" when the space after function names is
// skipped), spaces around operators and after separators, a call that does not fit on its line
// split into one argument a line indented by four spaces with the closing parenthesis under the
// call, each VAR on its own line and the RETURN expression indented below RETURN.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;

namespace Dax.Formatter.Server
{
    internal class DaxSyntaxException : Exception
    {
        public DaxSyntaxException(string message, int line, int column) : base(message)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }
        public int Column { get; }
    }

    internal class DaxCodeFormatter
    {
        private static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "VAR", "RETURN", "DEFINE", "EVALUATE", "MEASURE", "COLUMN", "TABLE", "FUNCTION", "ORDER", "BY", "ASC", "DESC",
            "START", "AT", "IN", "NOT", "TRUE", "FALSE", "CALENDAR",
        };

        // Keywords that begin a line of their own at statement level.
        private static readonly HashSet<string> StatementKeywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "VAR", "RETURN", "DEFINE", "EVALUATE", "MEASURE", "COLUMN", "TABLE", "FUNCTION", "ORDER", "START",
        };

        private readonly char listSeparator;
        private readonly bool spaceAfterFunctionName;
        private readonly int maxLineLength;

        public DaxCodeFormatter(char listSeparator, bool spaceAfterFunctionName, int maxLineLength)
        {
            this.listSeparator = listSeparator;
            this.spaceAfterFunctionName = spaceAfterFunctionName;
            this.maxLineLength = maxLineLength;
        }

        public string Format(string dax)
        {
            var tokens = Tokenize(dax);
            var root = Parse(tokens);
            // What the DAX parser refuses is refused too, at the place of its first syntax error
            // (of the expression after "name :=" when the text defines a measure).
            var locale = listSeparator == ';' ? DaxLocale.European : DaxLocale.English;
            var code = AstHelper.Tokenize(dax, locale);
            var definition = code.Take(3).ToList().FindIndex(t => t.Type == DaxLexer.COLON && code.Count > t.TokenIndex + 1 && code[t.TokenIndex + 1].Type == DaxLexer.EQ);
            var offset = definition < 0 ? 0 : code[definition + 1].StopIndex + 1;
            var error = AstHelper.Parse(new Microsoft.AnalysisServices.Tabular.Model(), dax.Substring(offset), ExpressionType.Auto, locale: locale)
                .Messages.FirstOrDefault(m => m.SyntaxError);
            if (error != null)
            {
                var before = dax.Substring(0, Math.Min(Math.Max(offset + error.FromChar, 0), dax.Length));
                throw new DaxSyntaxException(error.Message, before.Count(c => c == '\n') + 1, before.Length - before.LastIndexOf('\n'));
            }
            var output = new Output();
            RenderSequence(root, 0, output, statementLevel: true);
            return output.ToString();
        }

        #region Tokens

        private enum Kind { Word, Number, String, Table, Column, Operator, Open, Close, Separator, LineComment, BlockComment }

        private sealed class Token
        {
            public Kind Kind;
            public string Text;
            public int Line;
            public int Column;
            public bool IsKeyword(string keyword) => Kind == Kind.Word && string.Equals(Text, keyword, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The tokens of the text, read by the DAX lexer of Dax.Analyzer.</summary>
        private List<Token> Tokenize(string text)
        {
            var locale = listSeparator == ';' ? DaxLocale.European : DaxLocale.English;
            var tokens = new List<Token>();
            var lexed = AstHelper.Tokenize(text, locale, hidden: true);
            for (var i = 0; i < lexed.Count; i++)
            {
                var t = lexed[i];
                Kind kind;
                // The lexer may drop delimiters from a token's text; the source keeps them.
                var tokenText = text.Substring(t.StartIndex, t.StopIndex - t.StartIndex + 1);
                switch (t.Type)
                {
                    case DaxLexer.WS: continue;
                    case DaxLexer.LINE_COMMENT: kind = Kind.LineComment; tokenText = tokenText.TrimEnd('\r', '\n'); break;
                    case DaxLexer.BLOCK_COMMENT:
                    case DaxLexer.TOKEN_COMMENT_INLINE: kind = Kind.BlockComment; break;
                    case DaxLexer.STRING_LITERAL: kind = Kind.String; break;
                    case DaxLexer.TABLE_QUOTED: kind = Kind.Table; break;
                    case DaxLexer.COLUMN_REF: kind = Kind.Column; break;
                    case DaxLexer.REAL_LITERAL:
                    case DaxLexer.INTEGER_LITERAL:
                    case DaxLexer.TOKEN_DATETIME: kind = Kind.Number; break;
                    case DaxLexer.LPAREN:
                    case DaxLexer.LCURLY: kind = Kind.Open; break;
                    case DaxLexer.RPAREN:
                    case DaxLexer.RCURLY: kind = Kind.Close; break;
                    case DaxLexer.COMMA: kind = Kind.Separator; break;
                    case DaxLexer.UNTERMINATED_STRING: throw new DaxSyntaxException("Unterminated string", t.Line, t.Column + 1);
                    case DaxLexer.UNTERMINATED_QUOTED: throw new DaxSyntaxException("Unterminated table name", t.Line, t.Column + 1);
                    case DaxLexer.UNTERMINATED_BRACKET: throw new DaxSyntaxException("Unterminated column reference", t.Line, t.Column + 1);
                    case DaxLexer.ERROR_CHAR: throw new DaxSyntaxException($"Unexpected character '{t.Text}'", t.Line, t.Column + 1);
                    case DaxLexer.COLON when i + 1 < lexed.Count && lexed[i + 1].Type == DaxLexer.EQ:
                        kind = Kind.Operator; tokenText = ":="; i++; break;
                    case DaxLexer.DOT:
                    case DaxLexer.COLON:
                    case DaxLexer.PLUS:
                    case DaxLexer.MINUS:
                    case DaxLexer.STAR:
                    case DaxLexer.SLASH:
                    case DaxLexer.CARET:
                    case DaxLexer.AMP:
                    case DaxLexer.EQ:
                    case DaxLexer.NEQ:
                    case DaxLexer.LT:
                    case DaxLexer.GT:
                    case DaxLexer.LTE:
                    case DaxLexer.GTE:
                    case DaxLexer.AND:
                    case DaxLexer.OR:
                    case DaxLexer.EQEQ: kind = Kind.Operator; break;
                    default: kind = Kind.Word; break;
                }
                tokens.Add(new Token { Kind = kind, Text = tokenText, Line = t.Line, Column = t.Column + 1 });
            }
            return tokens;
        }

        #endregion

        #region Tree

        /// <summary>A token, or a bracketed group: a function call, a parenthesis or a table constructor.</summary>
        private sealed class Node
        {
            public Token Token;
            public string Head;          // function name of a call
            public char Open;            // '(' or '{'
            public List<List<Node>> Arguments;
            public bool IsGroup => Arguments != null;
        }

        private List<Node> Parse(List<Token> tokens)
        {
            var position = 0;
            var root = ParseSequence(tokens, ref position, null, out var separators);
            if (separators.Count > 0)
                throw new DaxSyntaxException("Unexpected separator", separators[0].Line, separators[0].Column);
            if (position < tokens.Count)
                throw new DaxSyntaxException($"Unexpected '{tokens[position].Text}'", tokens[position].Line, tokens[position].Column);
            return root.Single();
        }

        /// <summary>Reads arguments up to the closing bracket (or the end), split at the separators.</summary>
        private List<List<Node>> ParseSequence(List<Token> tokens, ref int position, Token open, out List<Token> separators)
        {
            var arguments = new List<List<Node>> { new List<Node>() };
            separators = new List<Token>();
            while (position < tokens.Count)
            {
                var token = tokens[position];
                if (token.Kind == Kind.Close)
                {
                    if (open == null || (open.Text == "(") != (token.Text == ")"))
                        throw new DaxSyntaxException($"Unexpected '{token.Text}'", token.Line, token.Column);
                    return arguments;
                }
                position++;
                if (token.Kind == Kind.Separator)
                {
                    separators.Add(token);
                    arguments.Add(new List<Node>());
                    continue;
                }
                var current = arguments[arguments.Count - 1];
                if (token.Kind == Kind.Open)
                {
                    string head = null;
                    var previous = current.LastOrDefault();
                    if (token.Text == "(" && previous != null && !previous.IsGroup && previous.Token.Kind == Kind.Word && !IsOperatorWord(previous.Token))
                    {
                        head = previous.Token.Text.ToUpperInvariant();
                        current.RemoveAt(current.Count - 1);
                    }
                    var inner = ParseSequence(tokens, ref position, token, out _);
                    if (position >= tokens.Count)
                        throw new DaxSyntaxException($"Missing closing bracket for '{token.Text}'", token.Line, token.Column);
                    position++;
                    if (inner.Count == 1 && inner[0].Count == 0) inner.Clear();
                    current.Add(new Node { Head = head, Open = token.Text[0], Arguments = inner });
                    continue;
                }
                current.Add(new Node { Token = token });
            }
            if (open != null)
                throw new DaxSyntaxException($"Missing closing bracket for '{open.Text}'", open.Line, open.Column);
            return arguments;
        }

        private static bool IsOperatorWord(Token token) =>
            token.IsKeyword("IN") || token.IsKeyword("NOT") || token.IsKeyword("RETURN") || token.IsKeyword("EVALUATE") || token.IsKeyword("BY");

        #endregion

        #region Rendering

        private sealed class Output
        {
            private readonly StringBuilder text = new StringBuilder();
            private int lineStart;
            public int Column => text.Length - lineStart;
            public bool LineEmpty { get { for (var i = lineStart; i < text.Length; i++) if (text[i] != ' ') return false; return true; } }
            public void Append(string value) => text.Append(value);
            /// <summary>Sets the indentation of the current line, which holds no text yet.</summary>
            public void Reindent(int indent)
            {
                text.Length = lineStart;
                text.Append(' ', indent);
            }
            public void NewLine(int indent)
            {
                // Trailing spaces are dropped before the break.
                while (text.Length > lineStart && text[text.Length - 1] == ' ') text.Length--;
                if (text.Length > 0) text.Append(Environment.NewLine);
                lineStart = text.Length;
                text.Append(' ', indent);
            }
            public override string ToString() => text.ToString().TrimEnd();
        }

        private string Text(Token token)
        {
            switch (token.Kind)
            {
                case Kind.Word: return Keywords.Contains(token.Text) ? token.Text.ToUpperInvariant() : token.Text;
                case Kind.Operator: return token.Text == "&&" || token.Text == "||" ? token.Text : token.Text.ToUpperInvariant();
                default: return token.Text;
            }
        }

        /// <summary>Whether a space goes between two neighbours on one line.</summary>
        private static bool SpaceBetween(Node previous, Node next, bool previousIsUnary)
        {
            if (previous == null) return false;
            if (previousIsUnary) return false;
            // 'Table'[Column] and Table[Column] stay together.
            if (next.Token?.Kind == Kind.Column && previous.Token != null && (previous.Token.Kind == Kind.Table || previous.Token.Kind == Kind.Word)) return false;
            return true;
        }

        private static bool IsUnary(Node node, Node previous) =>
            node.Token?.Kind == Kind.Operator && (node.Token.Text == "-" || node.Token.Text == "+")
            && (previous == null || (previous.Token != null && (previous.Token.Kind == Kind.Operator || IsOperatorWord(previous.Token) || previous.Token.IsKeyword("RETURN"))));

        /// <summary>The one-line form of a sequence, or null when it cannot stand on one line.</summary>
        private string Flat(List<Node> sequence)
        {
            var sb = new StringBuilder();
            Node previous = null;
            var previousUnary = false;
            foreach (var node in sequence)
            {
                if (node.Token != null && (node.Token.Kind == Kind.LineComment || (StatementKeywords.Contains(node.Token.Text) && node.Token.Kind == Kind.Word && !node.Token.IsKeyword("TABLE") && !node.Token.IsKeyword("COLUMN") && !node.Token.IsKeyword("START") && !node.Token.IsKeyword("ORDER"))))
                    return null;
                if (SpaceBetween(previous, node, previousUnary)) sb.Append(' ');
                if (node.IsGroup)
                {
                    var group = FlatGroup(node);
                    if (group == null) return null;
                    sb.Append(group);
                }
                else sb.Append(Text(node.Token));
                previousUnary = IsUnary(node, previous);
                previous = node;
            }
            return sb.ToString();
        }

        private string FlatGroup(Node node)
        {
            var close = node.Open == '(' ? ")" : "}";
            var head = node.Head == null ? "" : node.Head + (spaceAfterFunctionName ? " " : "");
            if (node.Arguments.Count == 0) return head + node.Open + close;
            var arguments = new List<string>();
            foreach (var argument in node.Arguments)
            {
                var flat = Flat(argument);
                if (flat == null) return null;
                arguments.Add(flat);
            }
            return head + node.Open + " " + string.Join(listSeparator + " ", arguments) + " " + close;
        }

        private void RenderSequence(List<Node> sequence, int indent, Output output, bool statementLevel)
        {
            var flat = Flat(sequence);
            if (flat != null && output.Column + flat.Length <= maxLineLength)
            {
                output.Append(flat);
                return;
            }

            Node previous = null;
            var previousUnary = false;
            var bodyIndent = indent;
            for (var i = 0; i < sequence.Count; i++)
            {
                var node = sequence[i];
                var token = node.Token;
                if (token != null && token.Kind == Kind.Word && (token.IsKeyword("VAR") || token.IsKeyword("RETURN") || token.IsKeyword("DEFINE") || token.IsKeyword("EVALUATE")
                    || (token.IsKeyword("MEASURE") || token.IsKeyword("FUNCTION")) || (token.IsKeyword("ORDER") && statementLevel)))
                {
                    var keywordIndent = token.IsKeyword("MEASURE") || token.IsKeyword("FUNCTION") || (token.IsKeyword("VAR") && InDefine(sequence, i)) ? indent + 4 : indent;
                    if (!output.LineEmpty) output.NewLine(keywordIndent);
                    else output.Reindent(keywordIndent);
                    output.Append(Text(token));
                    bodyIndent = keywordIndent;
                    if (token.IsKeyword("RETURN"))
                    {
                        // The returned expression goes on its own lines, indented below RETURN.
                        output.NewLine(indent + 4);
                        RenderSequence(sequence.Skip(i + 1).ToList(), indent + 4, output, statementLevel: false);
                        return;
                    }
                    if (token.IsKeyword("DEFINE") || token.IsKeyword("EVALUATE"))
                    {
                        previous = null;
                        if (token.IsKeyword("EVALUATE")) output.NewLine(indent);
                        continue;
                    }
                    previous = node;
                    previousUnary = false;
                    continue;
                }

                if (SpaceBetween(previous, node, previousUnary)) output.Append(" ");
                if (token != null && token.Kind == Kind.LineComment)
                {
                    output.Append(token.Text);
                    output.NewLine(bodyIndent);
                    previous = null;
                    continue;
                }
                if (token != null && token.Kind == Kind.Operator && (token.Text == "=" || token.Text == ":=") && previous != null && EndsDefinitionName(sequence, i))
                {
                    // "VAR x =" and "MEASURE T[m] =": the expression follows on the same line when it
                    // fits, else below it, indented.
                    output.Append(Text(token));
                    var rest = TakeExpression(sequence, i + 1);
                    var restFlat = Flat(rest);
                    if (restFlat != null && output.Column + 1 + restFlat.Length <= maxLineLength)
                        output.Append(" " + restFlat);
                    else
                    {
                        output.NewLine(bodyIndent + 4);
                        RenderSequence(rest, bodyIndent + 4, output, statementLevel: false);
                    }
                    i += rest.Count;
                    previous = null;
                    continue;
                }
                if (node.IsGroup) RenderGroup(node, bodyIndent, output);
                else output.Append(Text(token));
                previousUnary = IsUnary(node, previous);
                previous = node;
            }
        }

        private static bool InDefine(List<Node> sequence, int index) =>
            sequence.Take(index).Any(n => n.Token?.IsKeyword("DEFINE") == true) && !sequence.Take(index).Any(n => n.Token?.IsKeyword("EVALUATE") == true);

        /// <summary>Whether the '=' at index ends the name of a VAR, MEASURE or ":=" definition.</summary>
        private static bool EndsDefinitionName(List<Node> sequence, int index)
        {
            if (sequence[index].Token.Text == ":=") return true;
            for (var j = index - 1; j >= 0 && j >= index - 4; j--)
            {
                var t = sequence[j].Token;
                if (t == null) return false;
                if (t.IsKeyword("VAR") || t.IsKeyword("MEASURE") || t.IsKeyword("COLUMN") || t.IsKeyword("TABLE")) return true;
                if (t.Kind != Kind.Word && t.Kind != Kind.Table && t.Kind != Kind.Column) return false;
            }
            return false;
        }

        /// <summary>The nodes of a definition's expression: up to the next statement keyword.</summary>
        private static List<Node> TakeExpression(List<Node> sequence, int start)
        {
            var result = new List<Node>();
            for (var j = start; j < sequence.Count; j++)
            {
                var t = sequence[j].Token;
                if (t != null && t.Kind == Kind.Word && (t.IsKeyword("VAR") || t.IsKeyword("RETURN") || t.IsKeyword("EVALUATE") || t.IsKeyword("MEASURE") || t.IsKeyword("FUNCTION") || t.IsKeyword("DEFINE")))
                    break;
                result.Add(sequence[j]);
            }
            return result;
        }

        private void RenderGroup(Node node, int indent, Output output)
        {
            var flat = FlatGroup(node);
            if (flat != null && output.Column + flat.Length <= maxLineLength)
            {
                output.Append(flat);
                return;
            }
            // The call is split: one argument a line, the closing bracket under the line that opened it.
            var lineIndent = Math.Max(indent, 0);
            output.Append((node.Head == null ? "" : node.Head + (spaceAfterFunctionName ? " " : "")) + node.Open);
            for (var a = 0; a < node.Arguments.Count; a++)
            {
                output.NewLine(lineIndent + 4);
                RenderSequence(node.Arguments[a], lineIndent + 4, output, statementLevel: false);
                if (a < node.Arguments.Count - 1) output.Append(listSeparator.ToString());
            }
            output.NewLine(lineIndent);
            output.Append(node.Open == '(' ? ")" : "}");
        }

        #endregion
    }
}
