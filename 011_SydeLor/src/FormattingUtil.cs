/*
 * Formats DAX text in an editor, either by rebuilding a whole document from its semantic tree or
 * by re-spacing and re-indenting small ranges as the user types. GetFormattedText walks the tree
 * recursively, returning text already indented for a given level. At each node it decides whether
 * the children fit within maxCharsPerLine or must break onto new lines, and leaf nodes fall back
 * to GetFormattedLine, which regenerates the spacing between source tokens and tracks how a cursor
 * offset shifts. FormatLine, FormatDocument and ApplyAutoFormat drive an IDaxEditor: they read its
 * tokens, replace text ranges, retokenize and move the cursor, so any token list read before an
 * edit describes the old text. The GetRef and GetTableRef helpers build quoted and escaped
 * references to tables, columns and measures.
 */
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Utilities;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SydeLor
{
    public static class FormattingUtil
    {
        /// <summary>
        /// Line-length budgets; FormatDocument picks one of the two from its shortLines flag and
        /// passes it to GetFormattedText as maxCharsPerLine.
        /// </summary>
        public const int ShortLinesMaxChars = 30;
        public const int LongLinesMaxChars = 60;

        /// <summary>
        /// Lexer token type numbers, compared against IToken.Type and FunctionNode.FunctionToken;
        /// each must equal the type the DAX lexer assigns to the token its name describes, or the
        /// matching branches below silently stop firing.
        /// </summary>
        private const int AddColumnsToken = 10;
        private const int ConvertToken = 58;
        private const int DataTableToken = 74;
        private const int GroupByToken = 121;
        private const int RowToken = 232;
        private const int SelectColumnsToken = 237;
        private const int SummarizeToken = 257;
        private const int SummarizeColumnsToken = 258;
        private const int SwitchToken = 260;
        private const int TypedDeclarationToken = 356;
        private const int MeasureKeywordToken = 360;
        private const int ReturnToken = 371;
        private const int VarToken = 372;
        private const int EvaluateToken = 382;
        private const int DefineToken = 383;
        private const int DateTimeToken = 410;
        private const int QuotedTableToken = 414;
        private const int ColumnOrMeasureToken = 415;
        private const int UnquotedIdentifierToken = 416;
        private const int OpenCurlyToken = 417;
        private const int CloseCurlyToken = 418;
        private const int OpenParenToken = 419;
        private const int CloseParenToken = 420;
        private const int CommaToken = 421;
        private const int EqualsToken = 430;
        private const int UnspacedToken = 439;

        /// <summary>
        /// indentation is a column count. With tabs, each whole indentWidth becomes one tab and the
        /// remainder becomes spaces: indentation 10 with width 4 gives two tabs and two spaces,
        /// while without tabs it gives ten spaces. indentWidth must be non-zero when useTabs is
        /// true, because it is used as a divisor.
        /// </summary>
        public static string IndentString(int indentation, bool useTabs, int indentWidth)
        {
            if (useTabs)
            {
                return new string('\t', indentation / indentWidth) +
                    new string(' ', indentation % indentWidth);
            }
            else
            {
                return new string(' ', indentation);
            }
        }

        public static string IndentString(int indentation, IDaxFormattingOptions options)
        {
            return IndentString(indentation, options.UseTabs, options.IndentWidth);
        }

        /// <summary>
        /// True when a column or measure bracket token directly follows a table-name token, so
        /// GetFormattedLine writes Table[Col] with no space between the two parts.
        /// </summary>
        private static bool IsFullyQualifiedColumn(IToken current, IToken lastNonWs)
        {
            return current.Type == ColumnOrMeasureToken &&
                    (lastNonWs.Type == QuotedTableToken || lastNonWs.Type == UnquotedIdentifierToken);
        }

        /// <summary>
        /// Every result starts with the indent for indentLevel. Callers that place a child inline
        /// strip the child's one-level-deeper prefix with Substring(nextLevelIndent.Length), and
        /// the length checks subtract that prefix so only visible content is measured against
        /// maxCharsPerLine.
        /// </summary>
        public static string GetFormattedText(DaxBaseNode node, IReadOnlyList<IToken> tokens, IDaxFormattingOptions options, int maxCharsPerLine, int indentLevel = 0)
        {
            // Here a level is one tab or IndentWidth spaces, whereas IndentString takes a column
            // count; the two meanings must not be mixed.
            string indent = options.UseTabs ? new string('\t', indentLevel) : new string(' ', options.IndentWidth * indentLevel);

            if (node is QueryNode qn)
            {
                // Empty unless the query has declarations, so a query made only of EVALUATE
                // statements gets no DEFINE header.
                string definesPart = "";

                // The DEFINE block is written when any child is not an EvaluateNode, but only the
                // children before the first EvaluateNode are placed in it, each at level 1.
                if (qn.Children.Any(c => !(c is EvaluateNode)))
                {
                    definesPart = "DEFINE\n" +
                        string.Join("\n", qn.Children.TakeWhile(c => !(c is EvaluateNode)).Select(n => GetFormattedText(n, tokens, options, maxCharsPerLine, 1))) + "\n\n";
                }

                // Each EVALUATE keyword sits on its own line with its expression indented one
                // level, and statements are separated by a blank line.
                return definesPart + string.Join("\n\n", qn.EvaluateStatements
                    .Select(es => "EVALUATE\n" + GetFormattedText(es.Expression, tokens, options, maxCharsPerLine, 1)));
            }
            else if (node is DdlNode dn)
            {
                // Top-level DDL objects start at level 0 and are separated by blank lines.
                return string.Join("\n\n", dn.Objects.Select(n => GetFormattedText(n, tokens, options, maxCharsPerLine, 0)));
            }
            else if (node is DdlObjectNode don)
            {
                // The expression is formatted at level 1 so that, if it breaks, it sits one level
                // under the object header.
                string expressionText = GetFormattedText(don.Expression, tokens, options, maxCharsPerLine, 1);
                string nextLevelIndent = options.UseTabs ? new string('\t', indentLevel + 1) : new string(' ', options.IndentWidth * (indentLevel + 1));

                var startToken = DaxParserHelper.GetTokenIndexAtPos(tokens, node.FromChar, false);
                // The header runs from the object's first token up to the token found two
                // characters before the expression start, and GetFormattedLine re-spaces that
                // range as one line.
                var equalsToken = DaxParserHelper.GetTokenIndexAtPos(tokens, don.Expression.FromChar - 2, false);
                string prefix = GetFormattedLine(tokens, options, startToken, equalsToken, 0, out _);

                // The expression stays on the header line when its unindented length plus the
                // table name, the object name and 8 fits; for example, a name of 5 characters, no
                // table and a 20-character expression give 33, which exceeds 30, so the expression
                // moves to the next line. Each property follows on its own line, led by ", ".
                return prefix +
                    (expressionText.Length - nextLevelIndent.Length + (don.TableName?.Length ?? 0) + don.Name.Length + 8 > maxCharsPerLine ? "\n" + expressionText : " " + expressionText.Substring(nextLevelIndent.Length)) +
                    (don.Properties.Count > 0 ? "\n" + nextLevelIndent + ", " + string.Join("\n" + nextLevelIndent + ", ", don.Properties.Select(p => GetFormattedText(p.Value, tokens, options, maxCharsPerLine, 1).Substring(nextLevelIndent.Length))) : "");
            }
            else if (node is FunctionNode fn)
            {
                // Arguments are formatted one level deeper, so each raw parameter carries
                // nextLevelIndent; later arithmetic subtracts that prefix to get visible lengths.
                string nextLevelIndent = options.UseTabs ? new string('\t', indentLevel + 1) : new string(' ', options.IndentWidth * (indentLevel + 1));
                List<string> rawParams = fn.Children.Select(n => GetFormattedText(n, tokens, options, maxCharsPerLine, indentLevel + 1)).ToList();
                List<string> paramsText;

                // Some functions take name/value style argument pairs. The AddColumns,
                // SelectColumns and Switch tokens pair from the second argument on, the Row token
                // pairs from the first, and the other listed tokens pair after their leading
                // non-column arguments. All other functions keep one argument per entry.
                switch (fn.FunctionToken)
                {
                    case AddColumnsToken:
                    case SelectColumnsToken:
                    case SwitchToken:
                        paramsText = PairParameters(rawParams, 1, nextLevelIndent.Length, options, maxCharsPerLine);
                        break;
                    case RowToken:
                        paramsText = PairParameters(rawParams, 0, nextLevelIndent.Length, options, maxCharsPerLine);
                        break;
                    case GroupByToken:
                    case SummarizeToken:
                    case SummarizeColumnsToken:
                        // Pairing starts at the first argument that is a ColumnNameNode, so the
                        // leading table or expression arguments stay unpaired.
                        paramsText = PairParameters(rawParams, fn.Args.TakeWhile(arg => !(arg is ColumnNameNode)).Count(), nextLevelIndent.Length, options, maxCharsPerLine);
                        break;
                    default:
                        paramsText = rawParams;
                        break;
                }

                // Only visible text is summed; the ", " separators and the parentheses are not
                // counted.
                int paramsLength = paramsText.Sum(s => s.Length - nextLevelIndent.Length);

                if (paramsText.Count == 0)
                {
                    // A call with no arguments is always written as NAME() with no inner spacing.
                    return indent + fn.FunctionName + "()";
                }
                else if (fn.FunctionName.Length + paramsLength <= maxCharsPerLine)
                {
                    // Fits on one line: for example, a 3-character name and a 13-character column
                    // reference total 16, which is within 30, giving NAME( arg ). Inline arguments
                    // lose their indent.
                    return indent + fn.FunctionName + "( " + string.Join(", ", paramsText.Select(p => p.Substring(nextLevelIndent.Length))) + " )";
                }
                else
                {
                    // Otherwise each argument, or joined pair, goes on its own line at its indent,
                    // and the closing parenthesis aligns with the function name. Paired entries
                    // may contain their own line breaks.
                    return indent + fn.FunctionName + "(\n" + string.Join(",\n", paramsText) + "\n" + indent + ")";
                }
            }
            else if (node is VariableDeclarationBlockNode vd)
            {
                // The RETURN expression is formatted one level deeper so that it can either follow
                // RETURN inline or break below it.
                string returnText = GetFormattedText(vd.ReturnExpression, tokens, options, maxCharsPerLine, indentLevel + 1);
                string nextLevelIndent = options.UseTabs ? new string('\t', indentLevel + 1) : new string(' ', options.IndentWidth * (indentLevel + 1));

                // The variables keep the block's own level, one per line. RETURN stays inline when
                // the unindented return text plus 7 fits: a 20-character expression gives 27,
                // which is within 30, so it is inline; a 25-character expression gives 32, so
                // RETURN gets its own line.
                return string.Join("\n", vd.Variables.Select(n => GetFormattedText(n, tokens, options, maxCharsPerLine, indentLevel))) + "\n" +
                    (returnText.Length + 7 - nextLevelIndent.Length > maxCharsPerLine ? indent + "RETURN\n" + returnText : indent + "RETURN " + returnText.Substring(nextLevelIndent.Length));
            }
            else if (node is VariableDeclarationNode vn)
            {
                string expressionText = GetFormattedText(vn.VariableExpression, tokens, options, maxCharsPerLine, indentLevel + 1);
                string nextLevelIndent = options.UseTabs ? new string('\t', indentLevel + 1) : new string(' ', options.IndentWidth * (indentLevel + 1));

                // The declaration stays inline only if it fits and its expression contains no
                // FunctionNode anywhere in its subtree, so any function call forces the expression
                // onto the following lines. For example, the name x with the expression 10 gives 1
                // + 6 + 2 = 9, which is within 30, giving VAR x = 10.
                if (vn.Variable.Name.Length + 6 + expressionText.Length - nextLevelIndent.Length <= maxCharsPerLine &&
                    vn.VariableExpression.FirstOfTypeBfs<FunctionNode>() == null)
                {
                    return indent + "VAR " + vn.Variable.Name + " = " + expressionText.Substring(nextLevelIndent.Length);
                }
                else
                {
                    return indent + "VAR " + vn.Variable.Name + " =\n" + expressionText;
                }
            }
            else if (node is BinaryNode bn)
            {
                // The left operand keeps the current level because it starts the line; the right
                // operand is built one level deeper so it can move under the operator when the
                // expression breaks.
                string leftText = GetFormattedText(bn.Left, tokens, options, maxCharsPerLine, indentLevel);
                string rightText = GetFormattedText(bn.Right, tokens, options, maxCharsPerLine, indentLevel + 1);
                string nextLevelIndent = options.UseTabs ? new string('\t', indentLevel + 1) : new string(' ', options.IndentWidth * (indentLevel + 1));
                // The operator text comes from the lexer vocabulary's literal name, with its quote
                // characters removed.
                string operatorText = DaxLexer.DefaultVocabulary.GetLiteralName(bn.OperatorToken).Replace("'", "");
                var last = leftText.LastIndexOf("\n");
                // Only the last line of a multi-line left operand counts toward the fit check; the
                // measured length starts at that line's newline character.
                int leftLength = last >= 0 ? leftText.Length - last : leftText.Length;

                // The 3 covers the operator and its surrounding spaces as counted here; a
                // 1-character left and a 1-character right operand give 5, which fits, giving a +
                // b. When the sum does not fit, the break goes before the operator, at the deeper
                // indent.
                if (leftLength - indent.Length + rightText.Length - nextLevelIndent.Length + 3 <= maxCharsPerLine)
                {
                    return leftText + " " + operatorText + " " + rightText.Substring(nextLevelIndent.Length);
                }
                else
                {
                    return leftText + "\n" + nextLevelIndent + operatorText + " " + rightText.Substring(nextLevelIndent.Length);
                }
            }
            else
            {
                // Any other node is treated as a leaf: its source tokens from FromChar to ToChar
                // are re-spaced as one line and prefixed with the current indent.
                int fullStartTokenIndex = DaxParserHelper.GetTokenIndexAtPos(tokens, node.FromChar, false);
                int fullStopTokenIndex = DaxParserHelper.GetTokenIndexAtPos(tokens, node.ToChar, false);

                return indent + GetFormattedLine(tokens, options, fullStartTokenIndex, fullStopTokenIndex, 0, out _);
            }
        }

        /// <summary>
        /// The first pairStart entries pass through unchanged, and each later two entries are
        /// joined into one. With 5 parameters and pairStart 1 the result is p0, p1+p2, p3+p4; with
        /// 4 parameters it is p0, p1+p2, p3, where the odd entry stays alone.
        /// </summary>
        private static List<string> PairParameters(List<string> rawParams, int pairStart, int nextLevelIndentLength, IDaxFormattingOptions options, int maxCharsPerLine)
        {
            var paramsText = new List<string>(rawParams.Take(pairStart));
            int i = pairStart;

            // The loop stops when fewer than two entries remain, leaving i at the single leftover
            // entry, if there is one.
            for (; i < rawParams.Count - 1; i += 2)
            {
                // If the pair's visible lengths together exceed the budget, the second entry goes
                // on a new line one extra tab or IndentWidth spaces deeper than its own indent;
                // otherwise it follows ", " with its indent removed.
                if (rawParams[i].Length + rawParams[i + 1].Length - nextLevelIndentLength - nextLevelIndentLength > maxCharsPerLine)
                {
                    paramsText.Add(rawParams[i] + ",\n" + (options.UseTabs ? "\t" : new string(' ', options.IndentWidth)) + rawParams[i + 1]);
                }
                else
                {
                    paramsText.Add(rawParams[i] + ", " + rawParams[i + 1].Substring(nextLevelIndentLength));
                }
            }

            if (i < rawParams.Count)
            {
                paramsText.Add(rawParams[i]);
            }

            return paramsText;
        }

        /// <summary>
        /// Rebuilds the text of tokens firstToken through lastToken inclusive, dropping the
        /// original whitespace tokens and inserting spacing by token kind. prev is the last
        /// non-whitespace token emitted, and prevPersist is the raw preceding token, which may be
        /// whitespace. newCursorPos is cursorPos shifted by how much the text of tokens ending at
        /// or before cursorPos grew or shrank.
        /// </summary>
        public static string GetFormattedLine(IReadOnlyList<IToken> tokens, IDaxFormattingOptions options, int firstToken, int lastToken, int cursorPos, out int newCursorPos)
        {
            string text = "";
            int cursorDelta = 0;
            // Starting from NotFoundToken makes Exists(prev) false for the first token, so the
            // result never begins with an inserted space.
            IToken prev = DaxParserHelper.NotFoundToken.Instance;

            for (int i = firstToken; i <= lastToken; i++)
            {
                IToken prevPersist = i - 1 < firstToken ? DaxParserHelper.NotFoundToken.Instance : tokens[i - 1];
                var token = tokens[i];

                string prepend;
                // Whitespace tokens add nothing; the branches below recreate spacing, and comments
                // recover theirs from prevPersist.
                if (DaxParserHelper.IsWhitespace(token))
                {
                    prepend = "";
                }
                else if (DaxParserHelper.IsComment(token))
                {
                    // A comment keeps the width of the whitespace before it, with each tab
                    // replaced by IndentString(1, options). With a width above 1 that is one space
                    // in either mode, so two tabs become two spaces. If no whitespace precedes the
                    // comment it gets one space, or none when it is the first token.
                    int commentMargin = DaxParserHelper.IsWhitespace(prevPersist) ? prevPersist.Text.Replace("\t", IndentString(1, options)).Length : DaxParserHelper.Exists(prev) ? 1 : 0;

                    prepend = new string(' ', commentMargin) + token.Text;
                }
                else if (DaxParserHelper.IsOperator(token) && DaxParserHelper.Exists(prev))
                {
                    // Operators get one leading space, except when they start the range.
                    prepend = " " + token.Text;
                }
                else if (token.Type == CommaToken)
                {
                    // A comma attaches to the previous token with no space; the token after it
                    // gets its space from the general branch.
                    prepend = token.Text;
                }
                else if (token.IsOpener())
                {
                    // The next non-whitespace token decides whether an inner space is added: with
                    // ParenthesisSpacing, an opener gets a trailing space unless its own closer
                    // follows at once, so empty pairs stay as ().
                    var next = DaxParserHelper.GetNextNonWhitespace(tokens, i);

                    // A space goes before the opener after a function name when SpaceAfterFunction
                    // is set, and always after an operator.
                    prepend =
                        ((options.SpaceAfterFunction && DaxParserHelper.IsFunction(prev)) ||
                        DaxParserHelper.IsOperator(prev) ? " " : "") +
                        token.Text +
                        (options.ParenthesisSpacing && !next.IsAnti(token) ? " " : "");
                }
                else if (token.IsCloser())
                {
                    // A closer gets a leading space under ParenthesisSpacing unless it immediately
                    // follows its own opener.
                    prepend = (options.ParenthesisSpacing && !prev.IsAnti(token) ? " " : "") + token.Text;
                }
                else if (token.Type == DateTimeToken)
                {
                    // Date-time tokens are re-emitted wrapped as dt"…" around the token text.
                    prepend = "dt\"" + token.Text + "\"";
                }
                else
                {
                    // Ordinary tokens get one leading space, except at the start of the range, as
                    // the column part of Table[Col], straight after an opener (which adds its own
                    // space), or next to an UnspacedToken on either side.
                    prepend =
                        (DaxParserHelper.Exists(prev) && !IsFullyQualifiedColumn(token, prev) && !prev.IsOpener() && token.Type != UnspacedToken && prev.Type != UnspacedToken ? " " : "") +
                        token.GetDax();
                }

                // Only tokens that end at or before the cursor move it. For example, a 3-character
                // token emitted with a leading space as 4 characters adds 1 to the delta.
                if (token.StopIndex <= cursorPos)
                {
                    cursorDelta += prepend.Length - (token.StopIndex - token.StartIndex + 1);
                }

                text += prepend;

                // Whitespace never becomes prev, so the spacing rules always look at the last real
                // token.
                if (!DaxParserHelper.IsWhitespace(token))
                {
                    prev = token;
                }
            }

            newCursorPos = cursorPos + cursorDelta;

            return text;
        }

        /// <summary>
        /// Reformats one editor line. The range starts after the line's indentation and ends at its
        /// last character; the indentation is rebuilt with IndentString, and the trailing newline
        /// is kept except on the final line.
        /// </summary>
        public static void FormatLine(IDaxEditor editor, IDaxFormattingOptions options, int lineNumber)
        {
            var line = editor.GetLine(lineNumber);
            var firstToken = editor.GetTokenIndexAtPos(line.Position + line.Indentation);
            var lastToken = editor.GetTokenIndexAtPos(line.EndPosition - 1);
            var indent = IndentString(line.Indentation, options);
            // The cursor delta covers only tokens in this line that end at or before the editor
            // position.
            string linePartText = GetFormattedLine(editor.Tokens, options, firstToken, lastToken, editor.Position, out int newCursorPos);
            string text = indent + linePartText + (line.Index == editor.LineCount - 1 ? "" : "\n");

            editor.ReplaceRange(line.Position, line.EndPosition, text);
            editor.Position = newCursorPos;
        }

        /// <summary>
        /// Returns false and leaves the text untouched when semantic analysis reports errors;
        /// otherwise it replaces the whole text inside one undo action and returns true.
        /// </summary>
        public static bool FormatDocument(Sydelor, IDaxFormattingOptions options, bool shortLines)
        {
            var semanticAnalysis = editor.GetSemanticAnalysis();
            
            if (semanticAnalysis.HasError)
            {
                return false;
            }

            editor.BeginUndoAction();

            // The cursor is remembered as its offset inside its token plus how many
            // default-channel tokens come before that token, since character positions change
            // after formatting.
            DaxToken cursorToken = editor.GetTokenAtPos(editor.Position);
            int cursorTokenPos = editor.Position - cursorToken.From;
            int nonWsTokenIndex = editor.Tokens.Where(t => t.Channel == Lexer.DefaultTokenChannel).TakeWhile(t => t.TokenIndex < cursorToken.Index).Count();
            
            // editor.Tokens still describes the unformatted text, which is what the tree's
            // FromChar and ToChar positions refer to.
            editor.Text = FormattingUtil.GetFormattedText(semanticAnalysis.SemanticTree, editor.Tokens, options, shortLines ? ShortLinesMaxChars : LongLinesMaxChars);

            // Retokenizing is required before the cursor lookup below, because the old tokens
            // describe the replaced text.
            editor.Tokenize();

            if (nonWsTokenIndex >= 0)
            {
                // Finds the default-channel token at the same ordinal position. For example, a
                // cursor 2 characters into the third visible token ends up 2 characters into the
                // third visible token of the new text. FirstOrDefault yields null when there are
                // now fewer tokens.
                var token = editor.Tokens.Where(t => t.Channel == Lexer.DefaultTokenChannel).SkipWhile((t, i) => i < nonWsTokenIndex).FirstOrDefault();

                if (token != null)
                {
                    editor.Position = token.StartIndex + cursorTokenPos;
                }
            }

            editor.EndUndoAction();

            return true;
        }

        /// <summary>
        /// Only parentheses and curly braces count as braces here; square brackets do not.
        /// </summary>
        public static bool IsOpener(this IToken token)
        {
            return token.Type == OpenParenToken || token.Type == OpenCurlyToken;
        }

        public static bool IsCloser(this IToken token)
        {
            return token.Type == CloseParenToken || token.Type == CloseCurlyToken;
        }

        /// <summary>
        /// True when other is the counterpart of token, for example ( and ).
        /// </summary>
        private static bool IsAnti(this IToken token, IToken other)
        {
            return AntiType(token.Type) == other.Type;
        }

        /// <summary>
        /// Maps each brace type to its counterpart and returns -1 for any other type.
        /// </summary>
        private static int AntiType(int braceType)
        {
            switch (braceType)
            {
                case CloseParenToken:
                    return OpenParenToken;
                case OpenParenToken:
                    return CloseParenToken;
            }

            switch (braceType)
            {
                case CloseCurlyToken:
                    return OpenCurlyToken;
                case OpenCurlyToken:
                    return CloseCurlyToken;
            }

            return -1;
        }

        /// <summary>
        /// Scans forward from an opener or backward from anything else, counting nesting of this
        /// brace kind only and ignoring the other kind. For tokens ( ( ) ) searched from the last
        /// ), the levels go 2 then 1 then 0, and the first ( is returned. Returns NotFoundToken
        /// when the ends of the list are reached.
        /// </summary>
        private static IToken FindMatchingBraceToken(IReadOnlyList<IToken> tokens, int searchFromIndex, int startType)
        {
            int anti = AntiType(startType);
            int dir = startType == OpenParenToken || startType == OpenCurlyToken ? 1 : -1;
            int i = searchFromIndex + dir;
            int level = 1;

            while (i >= 0 && i < tokens.Count)
            {
                var t = tokens[i];
                
                if (t.Type == startType)
                {
                    level++;
                }

                if (t.Type == anti)
                {
                    level--;
                }

                if (level == 0)
                {
                    return t;
                }

                i += dir;
            }

            return DaxParserHelper.NotFoundToken.Instance;
        }

        /// <summary>
        /// Walks backward from the token before searchFrom with separate counters for parentheses
        /// and braces, both starting at 1. Each closer raises its counter so its opener is skipped,
        /// and the first unmatched ( or { is returned, whichever kind comes first.
        /// </summary>
        private static IToken FindOpeningBrace(IReadOnlyList<IToken> tokens, IToken searchFrom)
        {
            int i = searchFrom.TokenIndex - 1;
            int parenLevel = 1;
            int curlyLevel = 1;

            while (i >= 0 && i < tokens.Count)
            {
                var t = tokens[i];

                switch (t.Type)
                {
                    case CloseCurlyToken:
                        curlyLevel++;
                        break;
                    case OpenCurlyToken:
                        curlyLevel--;
                        break;
                    case CloseParenToken:
                        parenLevel++;
                        break;
                    case OpenParenToken:
                        parenLevel--;
                        break;
                }

                if (parenLevel == 0 || curlyLevel == 0)
                {
                    return t;
                }

                i--;
            }

            return DaxParserHelper.NotFoundToken.Instance;
        }

        private static IToken FindMatchingBraceToken(IReadOnlyList<IToken> tokens, IToken token)
        {
            return FindMatchingBraceToken(tokens, token.TokenIndex, token.Type);
        }

        /// <summary>
        /// Quotes the table name only when AlwaysQuoteTables is set or the name is not a valid
        /// unquoted table name.
        /// </summary>
        public static string GetRef(this Table table, IDaxFormattingOptions formattingOptions)
        {
            return GetTableRef(table.Name, formattingOptions.AlwaysQuoteTables);
        }

        /// <summary>
        /// An extension column with no extension table name is written as a bare [Name] unless
        /// AlwaysPrefixExtensionColumns is set; every other column is table-qualified. A ] inside a
        /// name is doubled, so a]b becomes [a]]b].
        /// </summary>
        public static string GetRef(this DaxColumn column, IDaxFormattingOptions formattingOptions)
        {
            if (column.IsExtensionColumn && string.IsNullOrEmpty(column.ExtensionColumnTableName) && !formattingOptions.AlwaysPrefixExtensionColumns)
            {
                return "[" + column.Name.Replace("]", "]]") + "]";
            }
            else
            {
                return GetTableRef(column.TableName, formattingOptions.AlwaysQuoteTables) + "[" + column.Name.Replace("]", "]]") + "]";
            }
        }

        /// <summary>
        /// Display form: the same choice of qualification, but with no quoting or escaping, so it
        /// is for showing to the user rather than for DAX text.
        /// </summary>
        public static string GetDisplayRef(this DaxColumn column, IDaxFormattingOptions formattingOptions)
        {
            if (column.IsExtensionColumn && string.IsNullOrEmpty(column.ExtensionColumnTableName) && !formattingOptions.AlwaysPrefixExtensionColumns)
            {
                return "[" + column.Name + "]";
            }
            else
            {
                return column.TableName + "[" + column.Name + "]";
            }
        }

        /// <summary>
        /// Measures are written unqualified by default, with ] escaped as ]].
        /// </summary>
        public static string GetRef(this Measure measure)
        {
            return "[" + measure.Name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// The table prefix is added only when fullyQualified is true.
        /// </summary>
        public static string GetRef(this Measure measure, bool fullyQualified, IDaxFormattingOptions formattingOptions)
        {
            return (fullyQualified ? GetRef(measure.Table, formattingOptions) ?? "" : "") + GetRef(measure);
        }

        /// <summary>
        /// Always table-qualified, with the table name quoted per options and ] in the column name
        /// doubled.
        /// </summary>
        public static string GetRef(this Column column, IDaxFormattingOptions formattingOptions)
        {
            return GetTableRef(column.Table.Name, formattingOptions.AlwaysQuoteTables) + "[" + column.Name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Display form, with no quoting or escaping.
        /// </summary>
        public static string GetDisplayRef(this Column column, IDaxFormattingOptions formattingOptions)
        {
            return column.Table.Name + "[" + column.Name + "]";
        }

        public static string GetRef(this Table table, bool alwaysQuote)
        {
            return GetTableRef(table.Name, alwaysQuote);
        }

        public static string GetTableRef(string unquotedTableName, IDaxFormattingOptions formattingOptions)
        {
            return GetTableRef(unquotedTableName, formattingOptions.AlwaysQuoteTables);
        }

        /// <summary>
        /// Wraps the name in single quotes and doubles any embedded quote, so Year's becomes
        /// 'Year''s'. The unquoted name is returned only when quoting is not forced and DaxMetadata
        /// accepts the name unquoted.
        /// </summary>
        public static string GetTableRef(string unquotedTableName, bool alwaysQuote)
        {
            if (string.IsNullOrEmpty(unquotedTableName))
            {
                return "''"; // Don't know how to handle this
            }

            var quotedTableName = "'" + unquotedTableName.Replace("'", "''") + "'";

            return alwaysQuote || !DaxMetadata.IsValidUnquotedTableName(unquotedTableName) ? quotedTableName : unquotedTableName;
        }

        /// <summary>
        /// Runs after the character added has been typed. The stages run in order: casing and
        /// qualifier fixes, a space after a function name, reformatting on a closing brace,
        /// indentation on newline, and alignment after VAR or RETURN plus a space. orgTokens,
        /// orgPos and orgLineInfo are captured before any edit, so positions taken from them can be
        /// stale once an earlier stage has changed the text.
        /// </summary>
        public static void ApplyAutoFormat(IDaxEditor editor, IDaxFormattingOptions formattingOptions, IAutoFormatSettings autoFormatSettings, char added)
        {
            IReadOnlyList<IToken> orgTokens = editor.Tokens;
            int orgPos = editor.Position;
            int orgLineNumber = editor.LineFromPosition(orgPos);
            ILine orgLineInfo = editor.GetLine(orgLineNumber);

            // Nothing is done when the editor has no tokens.
            if (orgTokens.Count == 0)
            {
                return;
            }

            // orgPos - 1 is the character just typed.
            var cursorToken = orgTokens.GetTokenAtPos(orgPos - 1);

            // When the token found there is whitespace but the token before it ends exactly at the
            // typed position, that earlier token is treated as the cursor token instead.
            if (cursorToken.IsWhitespace() && cursorToken.TokenIndex > 0 && orgTokens[cursorToken.TokenIndex - 1].StopIndex == orgPos - 1)
            {
                cursorToken = orgTokens[cursorToken.TokenIndex - 1];
            }

            var prevToken = cursorToken.GetPrev(orgTokens);

            // True when the previous token ends on or after the start of the cursor's line, so a
            // function name on an earlier line is left alone.
            bool prevIsOnLine = prevToken.StopIndex >= orgLineInfo.Position;

            // Correct the casings and fix qualifiers
            CorrectCasings(editor, formattingOptions, autoFormatSettings, added, prevToken, cursorToken, orgTokens);

            // Add space after function
            if (formattingOptions.SpaceAfterFunction && added == '(' && prevToken.IsFunction() && prevIsOnLine)
            {
                // Replaces whatever lies between the function name and the typed ( with a single
                // space; the parenthesis itself, at orgPos - 1, is outside the range.
                editor.ReplaceRange(prevToken.StopIndex + 1, orgPos - 1, formattingOptions.SpaceAfterFunction ? " " : "");
            }

            // Check when closing a brace
            if (autoFormatSettings.AutoFormatOnClose)
            {
                // A closing brace triggers reformatting of the span from its matching opener.
                if (added == ')' || added == '}')
                {
                    // Find matching brace
                    var anti = FindMatchingBraceToken(orgTokens, cursorToken);

                    // A negative index means no matching opener was found, and nothing is
                    // reformatted.
                    if (anti.TokenIndex >= 0)
                    {
                        int startLine = anti.Line;
                        int endLine = cursorToken.Line;

                        var beforeAnti = anti.GetPrev(orgTokens);

                        // A function name just before the opener on the same line is included, so
                        // a call such as NAME( is re-spaced together with its arguments.
                        var firstToken = beforeAnti.TokenIndex >= 0 && beforeAnti.IsFunction() && beforeAnti.Line == anti.Line ? beforeAnti : anti;

                        if (startLine == endLine) // Do the formatting on the current line
                        {
                            // The whole call fits on one line, so the span from firstToken through
                            // the closer is re-spaced and the cursor is moved by the computed
                            // delta.
                            string reformatted = GetFormattedLine(orgTokens, formattingOptions, firstToken.TokenIndex, cursorToken.TokenIndex, orgPos, out int newCursorPos);

                            // Replace the line
                            editor.ReplaceRange(firstToken.StartIndex, orgPos, reformatted);

                            // Set the new cursor pos
                            editor.Position = newCursorPos;
                        }
                        else // Put the cursor and open/close braces on separate lines
                        {
                            // Split braces that are on the same line as the cursor
                            bool splitAnti = anti.GetNext(orgTokens).Line == anti.Line;
                            // If anything follows the opener on its line, or precedes the closer
                            // on its line, a line break is inserted there so that both braces
                            // stand on their own lines.
                            bool splitCursor = cursorToken.GetPrev(orgTokens).Line == cursorToken.Line;
                            // Counts the characters already inserted at lower positions, so that
                            // the second insertion at the closer shifts by one.
                            int insCount = 0;

                            if (splitAnti)
                            {
                                // Each inserted break adds a line to the block, so endLine grows
                                // to keep the closer's line inside it.
                                editor.ReplaceRange(anti.StartIndex + 1, anti.StartIndex + 1, "\n", false);
                                insCount++;

                                endLine++;
                            }

                            if (splitCursor)
                            {
                                editor.ReplaceRange(cursorToken.StartIndex + insCount, cursorToken.StartIndex + insCount, "\n", false);

                                endLine++;
                            }

                            if (splitAnti || splitCursor)
                            {
                                // Retokenizing lets the per-line token lookups below see the new
                                // line breaks.
                                editor.Tokenize();
                            }

                            // The opener's line is the base indentation; its line number is still
                            // valid, because breaks were inserted only after the opener.
                            int oldIndent = editor.GetIndent(anti.Line);
                            int lineIndentMod = 0;
                            int prevToAntiChange = 0;

                            // Reformat every line of the block, starting at the end
                            for (int i = endLine; i >= startLine; i--)
                            {
                                var line = editor.GetLine(i);
                                int fromToken = editor.GetTokenIndexAtPos(line.Position);
                                int toToken = editor.GetTokenIndexAtPos(line.EndPosition - 1);
                                string text = GetFormattedLine(editor.Tokens, formattingOptions, fromToken, toToken, orgPos, out _).Trim();

                                text += line.Index == editor.LineCount - 1 ? "" : "\n";

                                editor.ReplaceRange(line.Position, line.EndPosition, text, false);
                            }

                            // The block has changed again, so the tokens must be refreshed before
                            // counting braces per line.
                            editor.Tokenize();

                            // Indent the block in-between
                            for (int i = startLine; i <= endLine; i++)
                            {
                                int lineIndex = i;
                                // The net brace change on the line: +1 for each opener and -1 for
                                // each closer.
                                int nextToAntiChange = editor.Tokens
                                    .Where(t => t.Line == lineIndex && (t.IsOpener() || t.IsCloser()))
                                    .Aggregate(0, (v, t) => v + (t.IsOpener() ? 1 : -1));

                                // A line following a line with net openers goes one level deeper,
                                // and a line with net closers comes back one level before it is
                                // indented. For the lines NAME(, x and ), the levels are 0, 1 and
                                // 0.
                                if (prevToAntiChange > 0)
                                {
                                    lineIndentMod++;
                                }

                                if (nextToAntiChange < 0)
                                {
                                    lineIndentMod--;
                                }

                                // Each level is IndentWidth columns, added to the opener line's
                                // indentation.
                                int nextIndent = oldIndent + formattingOptions.IndentWidth * lineIndentMod;

                                editor.SetIndent(lineIndex, nextIndent, formattingOptions);
                                prevToAntiChange = nextToAntiChange;
                            }

                            // Compute the end pos of the line we end it because the line count might have changed
                            editor.Position = editor.GetLine(endLine).EndPosition - (endLine == editor.LineCount - 1 ? 0 : 1);
                        }
                    }
                }
            }

            // Check when an enter is issued
            if (autoFormatSettings.AutoIndentNewline && added == '\n')
            {
                // Find opening brace
                var anti = FindOpeningBrace(orgTokens, cursorToken);

                // A newline inside an unclosed ( or { indents relative to that opener.
                if (anti.TokenIndex >= 0)
                {
                    // The matching closer, looked up in the pre-edit tokens.
                    var realAnti = FindMatchingBraceToken(orgTokens, anti);
                    int curLoc = editor.GetIndent(anti.Line);
                    // orgLineNumber is the line the cursor reached after Enter. Directly below the
                    // opener's line it gets one level more than the opener; further down it copies
                    // the line above.
                    int nextLoc = orgLineNumber == anti.Line + 1 ? curLoc + formattingOptions.IndentWidth : editor.GetIndent(orgLineNumber - 1);

                    // Put the matching closing brace on its own line
                    if (realAnti != null && realAnti.Line == anti.Line + 1)
                    {
                        // When Enter leaves the closer on the line just below the opener, a line
                        // break replaces the gap before the closer, starting at the cursor or just
                        // after the preceding token, whichever is later. The closer's new line is
                        // then indented like the opener's line.
                        var beforeAnti = realAnti.GetPrev(orgTokens);
                        var replaceFrom = orgPos > beforeAnti.StopIndex + 1 ? orgPos : beforeAnti.StopIndex + 1;
                        editor.ReplaceRange(replaceFrom, realAnti.StartIndex, "\n", false);
                        editor.SetIndent(realAnti.Line + 1, curLoc, formattingOptions);
                    }

                    // The line is read again because the edits above may have changed its bounds;
                    // the cursor is then placed just after the new indentation.
                    orgLineInfo = editor.GetLine(orgLineNumber);
                    editor.SetIndent(orgLineNumber, nextLoc, formattingOptions);
                    editor.Position = orgLineInfo.Position + FormattingUtil.IndentString(nextLoc, formattingOptions).Length;
                }
                else
                {
                    // Outside braces, the token before the cursor decides the indentation.
                    var lastToken = cursorToken.GetPrev(orgTokens);

                    if (lastToken.Type == ReturnToken)
                    {
                        // After RETURN, the new line is one level deeper than RETURN's line.
                        int nextLoc = editor.GetIndent(lastToken.Line) + formattingOptions.IndentWidth;

                        orgLineInfo = editor.GetLine(orgLineNumber);
                        editor.SetIndent(orgLineNumber, nextLoc, formattingOptions);
                        editor.Position = orgLineInfo.Position + FormattingUtil.IndentString(nextLoc, formattingOptions).Length;
                    }
                    else if (lastToken.Type == EqualsToken)
                    {
                        var variableName = lastToken.GetPrev(orgTokens);
                        var varKeyword = variableName.GetPrev(orgTokens);

                        // Only the exact form VAR name = triggers indentation one level deeper
                        // than the VAR line.
                        if (variableName.Type == UnquotedIdentifierToken && varKeyword.Type == VarToken)
                        {
                            int nextLoc = editor.GetIndent(variableName.Line) + formattingOptions.IndentWidth;

                            orgLineInfo = editor.GetLine(orgLineNumber);
                            editor.SetIndent(orgLineNumber, nextLoc, formattingOptions);
                            editor.Position = orgLineInfo.Position + FormattingUtil.IndentString(nextLoc, formattingOptions).Length;
                        }
                    }
                    else if (orgLineNumber > 0) // Just after some text
                    {
                        // Keep indentation
                        int nextLoc = editor.GetIndent(orgLineNumber - 1);

                        // In every other case the new line copies the indentation of the line
                        // above it.
                        editor.SetIndent(orgLineNumber, nextLoc, formattingOptions);
                        editor.Position = orgLineInfo.Position + FormattingUtil.IndentString(nextLoc, formattingOptions).Length;
                    }
                }
            }

            // Typing a space after VAR or RETURN at the start of a line aligns that line with the
            // earlier declaration token that IsPrevOfType reports.
            if (autoFormatSettings.AutoIndentNewline && added == ' ')
            {
                if (prevToken.Type == VarToken || prevToken.Type == ReturnToken)
                {
                    if (prevToken.IsFirstOnLine(orgTokens) && prevToken.IsPrevOfType(orgTokens, VarToken, ReturnToken, out IToken declarationToken))
                    {
                        editor.SetIndent(prevToken.Line, editor.GetIndent(declarationToken.Line), formattingOptions);
                    }
                }
            }
        }

        /// <summary>
        /// Scans backward from the cursor token to the nearest ( of any nesting depth and checks
        /// whether the token just before it is the TypedDeclaration, DataTable or Convert token.
        /// Index 0 is never examined, and the result is false when no ( is found.
        /// </summary>
        private static bool CurrentFunctionExpectsDataType(IToken cursorToken, IReadOnlyList<IToken> orgTokens)
        {
            for (int i = cursorToken.TokenIndex; i >= 1; i--)
            {
                var token = orgTokens[i];

                if (token.Type == OpenParenToken)
                {
                    if (orgTokens[i - 1].Type == TypedDeclarationToken || orgTokens[i - 1].Type == DataTableToken ||
                        orgTokens[i - 1].Type == ConvertToken)
                    {
                        return true;
                    }

                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs up to three fixes. The first, keyword and function casing, always returns once it
        /// applies; object casing returns whenever its trigger characters match; and the column or
        /// measure qualifier pass runs when ] closes a bracket token.
        /// </summary>
        private static void CorrectCasings(IDaxEditor editor, IDaxFormattingOptions formattingOptions, IAutoFormatSettings autoFormatSettings, char added, IToken prevToken, IToken cursorToken, IReadOnlyList<IToken> orgTokens)
        {
            if (autoFormatSettings.CorrectKeywordFunctionCasing)
            {
                // These characters end a word; the word just finished is prevToken.
                if (added == '(' || added == ' ' || added == '\t' || added == '\n')
                {
                    if (prevToken.IsFunction() || prevToken.IsKeyword())
                    {
                        // DEFINE and EVALUATE keep their typed casing; every other function or
                        // keyword is upper-cased.
                        if (prevToken.Type != DefineToken && prevToken.Type != EvaluateToken)
                        {
                            editor.ReplaceRange(prevToken.StartIndex, prevToken.StopIndex + 1, prevToken.Text.ToUpper());
                        }

                        // The method returns even when nothing was replaced, so a keyword is never
                        // also treated as a table name.
                        return;
                    }
                }
            }

            if (autoFormatSettings.CorrectObjectCasing)
            {
                if (added == '[' || added == '\'' || added == ' ' || added == '\t' || added == '\n' || added == ')' ||
                    cursorToken.IsOperator() || cursorToken.Type == CommaToken)
                {
                    // After a closing quote that completes a quoted table token, that token is
                    // matched; otherwise the word just finished is matched.
                    var matchToken = added == '\'' && cursorToken.Type == QuotedTableToken ? cursorToken : prevToken;
                    var tableToCorrect = editor.Model.Tables.Find(matchToken.Text);

                    if (DaxParserHelper.IsMaybeTableRef(prevToken) && tableToCorrect != null)
                    {
                        // A keyword that matches a table name is left alone inside the Typed
                        // Declaration, DataTable or Convert call, since
                        // CurrentFunctionExpectsDataType reports a data-type context there.
                        if (!prevToken.IsKeyword() || !CurrentFunctionExpectsDataType(prevToken, orgTokens))
                        {
                            // A quoted reference stays quoted; an unquoted one is rewritten per
                            // the options.
                            string withNewCasing = matchToken.Type == QuotedTableToken ? GetTableRef(tableToCorrect.Name, true) : tableToCorrect.GetRef(formattingOptions);
                            editor.ReplaceRange(matchToken.StartIndex, matchToken.StopIndex + 1, withNewCasing);
                            return;
                        }
                    }

                    // An unquoted identifier that matches, ignoring case, a name declared after
                    // VAR earlier in the text is rewritten with the declared spelling; the nearest
                    // such declaration wins.
                    if (added != '[' && added != '\'' && matchToken.Type == UnquotedIdentifierToken)
                    {
                        for (int i = cursorToken.TokenIndex - 1; i >= 0; i--)
                        {
                            var candidate = orgTokens[i];

                            if (candidate.Type == UnquotedIdentifierToken &&
                                DaxParserHelper.GetPrevNonWhitespace(orgTokens, i).Type == VarToken &&
                                DaxObjectNameComparison.EqualsI(candidate.Text, prevToken.Text))
                            {
                                editor.ReplaceRange(matchToken.StartIndex, matchToken.StopIndex + 1, candidate.Text);

                                return;
                            }
                        }
                    }

                    // Once one of these trigger characters is handled, the qualifier pass below is
                    // skipped.
                    return;
                }
            }

            if (autoFormatSettings.CorrectObjectCasing || autoFormatSettings.FixQualifiers)
            {
                // Typing ] completes a column or measure reference, so its qualifier can be
                // checked.
                if (added == ']' && cursorToken.Type == ColumnOrMeasureToken)
                {
                    // First of: Correct column name - Correct table name - Remove qualifier
                    if (DaxParserHelper.IsMaybeTableRef(prevToken))
                    {
                        var table = editor.Model.Tables.Find(prevToken.Text);

                        if (table != null)
                        {
                            // The table part keeps the kind of quoting the user typed. With
                            // CorrectObjectCasing it uses the model's spelling; otherwise it keeps
                            // the user's text, re-quoted.
                            string correctTablePartRef = prevToken.Type == QuotedTableToken ? 
                                autoFormatSettings.CorrectObjectCasing ? table.GetRef(alwaysQuote: true) : GetTableRef(prevToken.Text, true) :
                                autoFormatSettings.CorrectObjectCasing ? table.GetRef(formattingOptions) : GetTableRef(prevToken.Text, false);

                            // Casing column name: 
                            var foundCol = table.Columns.Find(cursorToken.Text);
                            // A qualified column reference is rewritten with corrected casing only
                            // under CorrectObjectCasing; with only FixQualifiers it is already in
                            // the expected form and is left as is.
                            if (foundCol != null)
                            {
                                if (autoFormatSettings.CorrectObjectCasing)
                                {
                                    editor.ReplaceRange(prevToken.StartIndex, cursorToken.StopIndex + 1, correctTablePartRef + "[" + foundCol.Name.Replace("]", "]]") + "]");
                                }
                                return;
                            }

                            // No measure lookup is made when the table token is preceded by the
                            // Measure keyword token.
                            var foundMeasure = prevToken.GetPrev(orgTokens).Type != MeasureKeywordToken ? table.Measures.Find(cursorToken.Text) : null;
                            if (foundMeasure != null)
                            {
                                if (autoFormatSettings.CorrectObjectCasing)
                                {
                                    // With FixQualifiers the table prefix is dropped, because
                                    // measures are written unqualified.
                                    editor.ReplaceRange(prevToken.StartIndex, cursorToken.StopIndex + 1, 
                                        (autoFormatSettings.FixQualifiers ? "" : correctTablePartRef) + "[" + foundMeasure.Name.Replace("]", "]]") + "]");
                                }
                                else if (autoFormatSettings.FixQualifiers)
                                {
                                    // Only the table token is removed; the bracketed measure name
                                    // stays as typed.
                                    editor.ReplaceRange(prevToken.StartIndex, prevToken.StopIndex + 1, "");
                                }
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Casing column name for calculated columns and measures
                        Table foundTable;
                        // For an unqualified name, the edited object's own table is used when it
                        // is a calculated column or measure and that table has a column of this
                        // name.
                        if (editor.Object?.TomObject is CalculatedColumn cc && cc.Table.Columns.ContainsName(cursorToken.Text))
                        {
                            foundTable = cc.Table;
                        }
                        else if (editor.Object?.TomObject is Measure m && m.Table.Columns.ContainsName(cursorToken.Text))
                        {
                            foundTable = m.Table;
                        }
                        else
                        {
                            foundTable = null;
                        }

                        if (foundTable != null)
                        {
                            var column = foundTable.Columns[cursorToken.Text];
                            
                            if (autoFormatSettings.CorrectObjectCasing)
                            {
                                // The column name is written in the model's casing, prefixed with
                                // the table reference when FixQualifiers is also set.
                                editor.ReplaceRange(cursorToken.StartIndex, cursorToken.StopIndex + 1, (autoFormatSettings.FixQualifiers ? foundTable.GetRef(formattingOptions) : "") + "[" + column.Name.Replace("]", "]]") + "]");
                            }
                            else if (autoFormatSettings.FixQualifiers)
                            {
                                // Inserts the table reference just before the opening bracket,
                                // leaving the column text as typed.
                                editor.ReplaceRange(cursorToken.StartIndex, cursorToken.StartIndex, foundTable.GetRef(formattingOptions));
                            }
                        }
                        else if (autoFormatSettings.CorrectObjectCasing)
                        {
                            // Otherwise the name is treated as a measure, and the first match in
                            // the model's table order sets its casing.
                            foreach (var t in editor.Model.Tables)
                            {
                                var foundMeasure = t.Measures.Find(cursorToken.Text);

                                if (foundMeasure != null)
                                {
                                    editor.ReplaceRange(cursorToken.StartIndex, cursorToken.StopIndex + 1, "[" + foundMeasure.Name.Replace("]", "]]") + "]");
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
