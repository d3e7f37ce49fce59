/*
 * Rebuilds DAX source as formatted text from a semantic tree, and separately reformats a raw token
 * range as one line while tracking a cursor. GetFormattedText rejects input that has a syntax
 * error. It then walks the tree through FormatNode, whose type switch hands each node to a Format*
 * method that calls back into FormatNode for child nodes. Finally it applies a comment map built
 * from the full token list. All output goes into one shared StringBuilder, so the Format* methods
 * must run in output order. Layout choices compare GetLineLength estimates with maxCharsPerLine,
 * and FormatMultiple writes separators and argument pairing between list items.
 */
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Utilities;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace SydeLor.Features.Formatting
{
    [Localizable(false)]
    public class TextFormatter
    {
        /// <summary>
        /// Full token list passed to the first constructor, including tokens outside the default
        /// channel; it is null when the instance is built from an editor.
        /// </summary>
        private readonly IReadOnlyList<IToken>? _allTokens;
        /// <summary>
        /// When no list was passed in, this falls back to the editor's Tokens on every access, so
        /// it sees the editor's current tokens.
        /// </summary>
        private IReadOnlyList<IToken> allTokens => _allTokens ?? _editor.Tokens;
        private readonly IDaxFormattingOptions options;
        private readonly IAutoFormatSettings autoFormatSettings;
        private readonly Locale locale;
        /// <summary>
        /// Line width target: most layout decisions break a construct when its estimated inline
        /// length goes past this value, and a few use 80% of it.
        /// </summary>
        private readonly int maxCharsPerLine;
        /// <summary>
        /// When set, a function with more than two arguments that uses optional or repeatable
        /// parameters is broken with leading separators (ListMode.DebugComma).
        /// </summary>
        private readonly bool debugCommas;

        /// <summary>
        /// Single output buffer written by every Format* method; GetFormattedText clears it first,
        /// so one instance can format again.
        /// </summary>
        private readonly StringBuilder builder;

        /// <summary>
        /// Tokens re-lexed from the text. Nodes are mapped to these by character offset, and the
        /// code then indexes this list with each token's TokenIndex, so it relies on TokenIndex
        /// equalling the token's position here.
        /// </summary>
        private readonly List<IToken> codeTokens;

        /// <summary>
        /// Default-channel tokens of the full list, in order. HasLineComment relies on position i
        /// here matching position i in codeTokens, which gives it the token's index in the full
        /// list.
        /// </summary>
        private readonly List<IToken> codeTokensOrgIndices;

        private readonly IDaxEditor? _editor;

        /// <summary>
        /// Sentinel that L returns for indexes outside codeTokens.
        /// </summary>
        private readonly DaxParserHelper.NotFoundToken eof = new ();

        public TextFormatter(string text, IReadOnlyList<IToken> allTokens, Locale locale, IDaxFormattingOptions options, IAutoFormatSettings autoFormatSettings, int maxCharsPerLine, bool debugCommas)
        {
            // Both constructors derive the two code token lists the same way; they differ only in
            // where text, tokens, locale and options come from.
            _allTokens = allTokens;
            this.locale = locale;
            this.options = options;
            this.autoFormatSettings = autoFormatSettings;
            this.maxCharsPerLine = maxCharsPerLine;
            this.debugCommas = debugCommas;
            codeTokensOrgIndices = allTokens.Where(t => t.Channel == TokenConstants.DefaultChannel).ToList();
            codeTokens = AstHelper.Tokenize(text, (DaxLocale)locale, false);
            builder = new StringBuilder();
        }

        public TextFormatter(IDaxEditor editor, IAutoFormatSettings casingSettings, int maxCharsPerLine, bool debugCommas = false)
        {
            // Locale, formatting options and text come from the editor, and allTokens reads the
            // editor's tokens lazily because _allTokens stays null.
            _editor = editor;
            locale = _editor.Locale;
            options = _editor.DaxFormattingOptions;
            this.autoFormatSettings = casingSettings;
            this.maxCharsPerLine = maxCharsPerLine;
            this.debugCommas = debugCommas;
            codeTokensOrgIndices = allTokens.Where(t => t.Channel == TokenConstants.DefaultChannel).ToList();
            codeTokens = AstHelper.Tokenize(editor.Text, (DaxLocale)locale, false);
            builder = new StringBuilder();
        }

        /// <summary>
        /// Maps a node's start offset to the code token at that position; the Last variants use the
        /// node's end offset instead.
        /// </summary>
        private Antlr4.Runtime.IToken GetFirstToken(DaxBaseNode node) => DaxParserHelper.GetTokenAtPos(codeTokens, node.FromChar);
        private int GetFirstTokenIndex(DaxBaseNode node) => GetFirstToken(node).TokenIndex;
        private Antlr4.Runtime.IToken GetLastToken(DaxBaseNode node) => DaxParserHelper.GetTokenAtPos(codeTokens, node.ToChar);
        private int GetLastTokenIndex(DaxBaseNode node) => GetLastToken(node).TokenIndex;

        /// <summary>
        /// Bounds-checked access: an index below zero or past the end yields the eof sentinel
        /// instead of throwing, which lets FormatRaw and FormatDataTable look one token behind or
        /// ahead at the edges.
        /// </summary>
        private IToken L(int i) => i >= 0 && i < codeTokens.Count ? codeTokens[i] : eof;

        public string GetFormattedText(SemanticAnalysis semanticAnalysis)
        {
            // Only a syntax-error message stops formatting here; an analysis with other errors
            // still gets formatted. The reported line is the full-list token at the first syntax
            // error's start offset.
            if (semanticAnalysis.HasError)
            {
                DocumentMessage? syntaxError = semanticAnalysis.Messages.FirstOrDefault(m => m.SyntaxError);
                if (syntaxError != null)
                {
                    int errorLine = DaxParserHelper.GetTokenAtPos(allTokens, syntaxError.FromChar).Line;
                    throw new CannotFormatException($"(Line {errorLine}) {syntaxError.Message}");
                }
            }

            builder.Clear();
            // The map is built from the full token list, which still holds the comment tokens, and
            // is applied to the finished text once the tree walk below is done.
            CommentMap commentMap = CommentMap.CreateMap(allTokens, options);

            // The root starts at indent level 0; nested constructs raise the level when they
            // decide to break.
            FormatNode(semanticAnalysis.SemanticTree, 0);

            commentMap.Apply(builder, (DaxLocale)locale);

            return builder.ToString();
        }

        private void FormatNode(DaxBaseNode node, int indentLevel, bool skipIndent = false)
        {
            // A variable block writes its own indent in its inline layout, and skipIndent means
            // the caller already placed the output on the line.
            if (!skipIndent && node is not VariableDeclarationBlockNode)
            {
                builder.Append(Indent(indentLevel));
            }

            // Parentheses counts the parentheses the node was wrapped in. They are reopened here
            // and closed after the body, with inner spaces when ParenthesisSpacing is on.
            if (node.Parentheses > 0)
            {
                builder.Append(options.ParenthesisSpacing ? "( " : "(", node.Parentheses);
            }

            // A node with a missing child is incomplete, so its source tokens are copied through
            // FormatRaw instead of being laid out.
            if (node.Children.Any(c => c is null))
            {
                FormatRaw(node);
            }
            else
            {
                switch (node)
                {
                    case KeywordNode n: FormatKeyword(n); break;
                    case DdlNode n: FormatDdl(n); break;
                    case DdlObjectNode n: FormatDdlObject(n); break;
                    case DdlObjectPropertyNode n: FormatDdlProperty(n, indentLevel); break;
                    case QueryNode n: FormatQuery(n); break;
                    case DdlCalcItemNode n: FormatObjectDeclaration(n, indentLevel); break;
                    case DdlCalcItemPropertyNode n: FormatCalcItemProperty(n, indentLevel); break;
                    case MeasureDeclarationNode n: FormatObjectDeclaration(n, indentLevel); break;
                    case ColumnDeclarationNode n: FormatObjectDeclaration(n, indentLevel); break;
                    case TableDeclarationNode n: FormatObjectDeclaration(n, indentLevel); break;
                    case VariableDeclarationNode n: FormatObjectDeclaration(n, indentLevel); break;
                    case FunctionDeclarationNode n: FormatObjectDeclaration(n, indentLevel); break;
                    case FunctionNode fn: FormatFunction(fn, indentLevel); break;
                    case UdfInvocationNode fn: FormatFunction(fn, indentLevel); break;
                    case EvaluateNode n: FormatEvaluate(n); break;
                    case BinaryNode n: FormatBinary(n, indentLevel); break;
                    // FormatVariableBlock reads skipBlockIndent at its start, before any nested
                    // formatting can overwrite this shared field, and uses it only in the inline
                    // layout.
                    case VariableDeclarationBlockNode n: skipBlockIndent = skipIndent; FormatVariableBlock(n, indentLevel); break;
                    case ColumnRefNode n: FormatColumnRef(n); break;
                    case MeasureRefNode n: FormatMeasureRef(n); break;
                    case TableConstructorNode n: FormatTableConstructor(n, indentLevel); break;
                    case UnaryNode n: FormatUnary(n, indentLevel); break;
                    case LiteralNode n: FormatLiteral(n, indentLevel); break;
                    case VariableRefNode n: FormatVariableRef(n); break;
                    case UdfParamPassByRefNode n: FormatPassByRefParam(n); break;
                    case CalendarRefNode n: FormatCalendarRef(n); break;
                    case TableRefNode n: FormatTableRef(n); break;
                    case DataTableNode n: FormatDataTable(n, indentLevel); break;
                    case InNode n: FormatIn(n, indentLevel); break;
                    case UdfDefinitionNode n: FormatUdf(n, indentLevel); break;
                    case UdfParamDefinitionNode n: FormatUdfParam(n, indentLevel); break;
                    default: FormatRaw(node); break;
                }
            }

            if (node.Parentheses > 0)
            {
                builder.Append(options.ParenthesisSpacing ? " )" : ")", node.Parentheses);
            }
        }

        /// <summary>
        /// Nesting depth of the UDF definitions currently being written; FormatUdf raises and
        /// lowers it, and FormatTableRef reads it.
        /// </summary>
        private int udfDepth;
        private void FormatUdf(UdfDefinitionNode node, int indentLevel)
        { 
            udfDepth++;

            // The header runs from the node's first token to the token just before the body. It is
            // broken into one parameter per line when its length reaches maxCharsPerLine or when
            // it covered more than one source line.
            int from = GetFirstTokenIndex(node);
            int to = GetFirstTokenIndex(node.Body) - 1;
            int inlineLength = GetTokenLength(from, to);

            bool preventInline = inlineLength >= maxCharsPerLine
                                 || codeTokens[from].Line != codeTokens[to].Line;

            if (preventInline)
            {
                builder.Append("(\n");
                // pairCount has no effect here because pairwiseAfter stays at -1, so no pairing
                // happens.
                FormatMultiple(node.Parameters, ListMode.CommaLineBreak, indentLevel + 1, pairCount: 2);
                builder.Append("\n");
                builder.Append(Indent(indentLevel));
                builder.Append(")");
            }
            else
            {
                builder.Append("(" + (options.ParenthesisSpacing ? " " : ""));
                FormatMultiple(node.Parameters, ListMode.Comma, 0, pairCount: 2);
                // The space before ')' is added only when there is at least one parameter.
                builder.Append((options.ParenthesisSpacing && node.Parameters.Count > 0 ? " " : "") + ")" + "");
            }

            builder.Append(" =>");

            // The body goes on its own line when the header was broken or when header plus body
            // reaches the limit. Example: with a limit of 100, a 30-character header and a
            // 75-character body give 105, so the body moves down.
            if (preventInline || GetLineLength(node.Body) + inlineLength >= maxCharsPerLine)
            {
                builder.Append("\n");
                FormatNode(node.Body, indentLevel);
            }
            else
            {
                builder.Append(" ");
                FormatNode(node.Body, indentLevel, skipIndent: true);
            }

            udfDepth--;
        }

        /// <summary>
        /// Writes a UDF parameter as its name, an optional ': type' and an optional '= default'.
        /// Tokens after the name are scanned for the first colon and the first '=', and the scan
        /// stops at '='. The type tokens lie between the colon and the '=' (or the node's last
        /// token); each gets one leading space and is capitalized through GetDax. The default value
        /// after '=' is copied raw.
        /// </summary>
        private void FormatUdfParam(UdfParamDefinitionNode udfParam, int indentLevel)
        {
            int nameStart = GetFirstTokenIndex(udfParam);
            int nodeTo = GetLastTokenIndex(udfParam);

            builder.Append(udfParam.Parameter.Name);

            // -1 marks "not found" for both markers.
            int colon = -1;
            int equals = -1;
            for (int i = nameStart + 1; i <= nodeTo; i++)
            {
                int type = codeTokens[i].Type;

                if (colon < 0 && type == DaxLexer.COLON)
                {
                    colon = i;
                }
                else if (type == DaxLexer.EQ)
                {
                    equals = i;
                    break;
                }
            }

            if (colon >= 0)
            {
                int leveledAtlType = equals >= 0 ? equals - 1 : nodeTo;

                builder.Append(":");

                for (int i = colon + 1; i <= leveledAtlType; i++)
                {
                    builder.Append(" ");
                    builder.Append(codeTokens[i].GetDax(autoFormatSettings, capitalize: true, skipSpace: false));
                }
            }

            if (equals >= 0)
            {
                builder.Append(" = ");
                FormatRaw(equals + 1, nodeTo);
            }
        }

        private void FormatIn(InNode node, int indentLevel)
        {
            // A tuple on the left becomes a parenthesized, comma-separated list; a single left
            // expression is written inline.
            if (node.LeftSideIsTuple)
            {
                builder.Append("(" + (options.ParenthesisSpacing ? " " : ""));
                FormatMultiple(node.Left, ListMode.Comma, 0, pairCount: 2);
                builder.Append((options.ParenthesisSpacing ? " " : "") + ")");
            }
            else
            {
                FormatNode(node.Left[0], indentLevel, skipIndent: true);
            }

            // The right side moves to the next line, one level deeper, when its estimate reaches
            // 80% of the limit: 96 characters for a limit of 120.
            bool preventInline = GetLineLength(node.Right) >= maxCharsPerLine * 0.8;
            builder.Append(" IN");
            if (preventInline)
            {
                builder.Append("\n");
                FormatNode(node.Right, indentLevel + 1);
            }
            else
            {
                builder.Append(" ");
                FormatNode(node.Right, indentLevel, skipIndent: true);
            }
        }

        /// <summary>
        /// Writes a DATATABLE call by walking its tokens with a small state machine rather than its
        /// child nodes. State 0 is the column header list, state 1 is inside the outer braces of
        /// the data, and state 2 is inside one row's braces.
        /// </summary>
        private void FormatDataTable(DataTableNode node, int indentLevel)
        {
            int fromChar = GetFirstTokenIndex(node);
            int toChar = GetLastTokenIndex(node);
            // Uses the raw token length of the whole call. When broken, each header entry and each
            // row goes on its own line.
            bool breakFunction = GetLineLength(node) > maxCharsPerLine;

            builder.Append(autoFormatSettings.CorrectKeywordFunctionCasing ? Token(DaxLexer.DATATABLE) : L(fromChar).Text);
            indentLevel = FormatFunctionStart(breakFunction, indentLevel);

            int state = 0;
            // The loop starts two tokens after the first, past the function name and the opening
            // parenthesis. It stops before the last token, because FormatFunctionEnd writes that
            // closing parenthesis.
            for (int i = fromChar + 2; i < toChar; i++)
            {
                IToken token = L(i);
                if (state == 0)
                {
                    if (token.Type == DaxLexer.LCURLY)
                    {
                        if (breakFunction)
                        {
                            builder.Append(Indent(indentLevel));
                        }

                        builder.Append("{");
                        builder.Append(breakFunction ? "\n" : options.ParenthesisSpacing ? " " : "");
                        state = 1;
                    }
                    else if (token.Type == DaxLexer.STRING_LITERAL)
                    {
                        if (breakFunction)
                        {
                            builder.Append(Indent(indentLevel));
                        }

                        // A column name is written with double quotes around the token text, any
                        // embedded double quote doubled, and ', ' before its type.
                        builder.Append(($"\"{token.Text.Replace("\"", "\"\"")}\", "));
                    }
                    else if (DaxParserHelper.IsKeyword(token))
                    {
                        // A keyword in the header is a column type. It is followed by a comma and
                        // then a line break or space, which includes the last type before the data
                        // braces.
                        builder.Append(autoFormatSettings.CorrectKeywordFunctionCasing ? Token(token.Type) : token.Text);
                        builder.Append("," + (breakFunction ? "\n" : " "));
                    }
                }
                else if (state == 1)
                {
                    if (token.Type == DaxLexer.COMMA)
                    {
                        // Commas between rows keep one row per line when the call is broken.
                        builder.Append(",");
                        builder.Append(breakFunction ? "\n" : " ");
                    }
                    else if (token.Type == DaxLexer.LCURLY)
                    {
                        state = 2;
                        if (breakFunction)
                        {
                            builder.Append(Indent(indentLevel + 1));
                        }

                        builder.Append("{");
                        if (options.ParenthesisSpacing)
                        {
                            builder.Append(" ");
                        }
                    }
                    else if (token.Type == DaxLexer.RCURLY)
                    {
                        state = 0;
                        builder.Append(breakFunction ? "\n" + Indent(indentLevel) : options.ParenthesisSpacing ? " " : "");
                        builder.Append("}");
                    }
                }
                // Datatable rows
                else if (state == 2)
                {
                    // Values inside a row are separated by ', ' and written through GetDax.
                    if (token.Type == DaxLexer.COMMA)
                    {
                        builder.Append(", ");
                    }
                    else if (token.Type == DaxLexer.RCURLY)
                    {
                        state = 1;
                        if (options.ParenthesisSpacing)
                        {
                            builder.Append(" ");
                        }

                        builder.Append("}");
                    }
                    else
                    {
                        builder.Append(token.GetDax(autoFormatSettings));
                    }
                }
            }

            // Passes argsCount 1, so the inline closing space depends only on ParenthesisSpacing;
            // indentLevel here is already the raised level that FormatFunctionStart returned.
            FormatFunctionEnd(1, breakFunction, indentLevel);
        }

        private void FormatKeyword(KeywordNode node)
        {
            // A comma keyword node writes nothing, because FormatMultiple supplies the list
            // separators.
            if (GetFirstToken(node).Type == DaxLexer.COMMA)
            {
                return;
            }
            
            IToken firstToken = GetFirstToken(node);
            IToken lastToken = GetLastToken(node);

            if (firstToken == lastToken)
            {
                builder.Append(DaxParserHelper.IsKeyword(firstToken) && autoFormatSettings.CorrectKeywordFunctionCasing ? Token(firstToken.Type) : firstToken.Text);
            }
            else
            {
                // A keyword of several tokens is written as those tokens joined by single spaces,
                // each keyword token recased when CorrectKeywordFunctionCasing is on.
                builder.Append(string.Join(" ", Enumerable.Range(firstToken.TokenIndex, lastToken.TokenIndex - firstToken.TokenIndex + 1)
                    .Select(i => codeTokens[i])
                    .Select(t => DaxParserHelper.IsKeyword(t) && autoFormatSettings.CorrectKeywordFunctionCasing ? Token(t.Type) : t.Text)));
            }
        }

        private void FormatCalendarRef(CalendarRefNode node)
        {
            builder.Append(GetTableName(GetFirstToken(node), node.CalendarName));
        }

        private void FormatTableRef(TableRefNode node)
        {
            var first = GetFirstToken(node);
            var last = GetLastToken(node);

            if (node.Axis != null)
            {
                // With an axis, every token of the reference is joined with single spaces instead
                // of resolving a table name.
                builder.Append(string.Join(" ", Enumerable.Range(first.TokenIndex, last.TokenIndex - first.TokenIndex + 1)
                    .Select(i => codeTokens[i])
                    .Select(t => DaxParserHelper.IsKeyword(t) && autoFormatSettings.CorrectKeywordFunctionCasing ? Token(t.Type) : t.Text)));
            }
            else if (udfDepth > 0 && first == last && first.Type is 64 or 65)
            {
                // It is a UDF parameter being used inside the UDF body
                builder.Append(first.Text);
            }
            else
            {
                // Otherwise the name goes through GetTableName, which decides between the source
                // spelling and the resolved name.
                builder.Append(GetTableName(first, node.TableName));
            }
        }

        private void FormatVariableRef(VariableRefNode node)
        {
            // Writes the resolved variable's declared name; an unresolved reference falls back to
            // its first source token through GetDax.
            builder.Append(node.Variable?.Name ?? GetFirstToken(node).GetDax(autoFormatSettings));
        }

        private void FormatPassByRefParam(UdfParamPassByRefNode node)
        {
            // Same rule for a pass-by-reference UDF parameter: the resolved parameter name first,
            // otherwise the source token.
            builder.Append(node.Param?.Name ?? GetFirstToken(node).GetDax(autoFormatSettings));
        }

        private void FormatLiteral(LiteralNode node, int indentLevel)
        {
            // A blank literal writes nothing, which leaves an omitted argument empty between the
            // separators FormatMultiple writes.
            if (node.IsBlank)
            {
                return;
            }

            IToken firstToken = GetFirstToken(node);

            if (firstToken.Type == DaxLexer.COMMA)
            {
                return;
            }

            // A keyword literal is written as the canonical token in keyword casing, without
            // checking CorrectKeywordFunctionCasing. Any other literal is copied token by token
            // with no added spaces.
            if (DaxParserHelper.IsKeyword(firstToken))
            {
                builder.Append(Token(firstToken.Type));
                return;
            }

            FormatRaw(node, addSpaces: false);
        }

        private void FormatUnary(UnaryNode node, int indentLevel)
        {
            int opToken = GetFirstToken(node).Type;
            // NOT is written as a word followed by a space and follows
            // CorrectKeywordFunctionCasing. Other unary operators always go through Token and sit
            // directly against the operand, as in -x.
            if (node.Operator == UnaryOperator.NOT)
            {
                builder.Append(autoFormatSettings.CorrectKeywordFunctionCasing ? Token(opToken) : GetFirstToken(node).Text);
                builder.Append(' ');
            }
            else
            {
                builder.Append(Token(opToken));
            }

            FormatNode(node.Operand, indentLevel, skipIndent: true);
        }

        private void FormatTableConstructor(TableConstructorNode node, int indentLevel)
        {
            // An error on the constructor aborts formatting of the whole text with the node's
            // message.
            if (node.HasError)
            {
                throw new CannotFormatException(node.ErrorMessage);
            }

            // Rows and columns come from the bounds of the two-dimensional TableValues array: {(1,
            // 2), (3, 4)} gives 2 rows and 2 columns. Rows are parenthesized only when there is
            // more than one column.
            int rows = node.TableValues.GetUpperBound(0) + 1;
            int columns = node.TableValues.GetUpperBound(1) + 1;

            // The constructor gets one row per line when its estimate exceeds 80% of the limit; a
            // row that is itself that long also gets one value per line.
            bool preventInline = GetLineLength(node) > maxCharsPerLine * 0.8;

            builder.Append('{');
            if (preventInline)
            {
                indentLevel++;
                for (int i = 0; i < rows; i++)
                {
                    if (i > 0)
                    {
                        // Row separators follow the locale: ',' for en-US and ';' otherwise, the
                        // same rule FormatMultiple uses.
                        builder.Append(locale == Locale.en_US ? ',' : ';');
                    }

                    builder.Append("\n");
                    // A row's length is measured in the source, from its first cell's first token
                    // to its last cell's last token.
                    bool preventRowInline = GetTokenLength(GetFirstTokenIndex(node.TableValues[i, 0]), GetLastTokenIndex(node.TableValues[i, columns - 1])) > maxCharsPerLine * 0.8;
                    // A long single-column row gets no indent here, because FormatMultiple in
                    // CommaLineBreak mode lets FormatNode write the indent itself.
                    if (!preventRowInline || columns > 1)
                    {
                        builder.Append(Indent(indentLevel));
                    }

                    if (columns > 1)
                    {
                        builder.Append(options.ParenthesisSpacing && !preventRowInline ? "( " : "(");
                    }

                    if (columns > 1 & preventRowInline)
                    {
                        builder.Append("\n");
                        indentLevel++;
                    }

                    // Values of a broken row are listed one per line at the raised level;
                    // otherwise they share one line.
                    FormatMultiple(Enumerable.Range(0, columns).Select(j => node.TableValues[i, j]), preventRowInline ? ListMode.CommaLineBreak : ListMode.Comma, preventRowInline ? indentLevel : 0, pairCount: 2);

                    if (columns > 1 & preventRowInline)
                    {
                        indentLevel--;
                        builder.Append("\n" + Indent(indentLevel));
                    }

                    if (columns > 1)
                    {
                        builder.Append(options.ParenthesisSpacing && !preventRowInline ? " )" : ")");
                    }
                }
                // Restores the level raised at the start and puts the closing brace on its own
                // line at the constructor's level.
                indentLevel--;
                builder.Append("\n" + Indent(indentLevel));
            }
            else
            {
                if (options.ParenthesisSpacing)
                {
                    builder.Append(' ');
                }

                for (int i = 0; i < rows; i++)
                {
                    if (i > 0)
                    {
                        builder.Append((locale == Locale.en_US ? ", " : "; "));
                    }

                    if (columns > 1)
                    {
                        builder.Append(options.ParenthesisSpacing ? "( " : "(");
                    }

                    FormatMultiple(Enumerable.Range(0, columns).Select(j => node.TableValues[i, j]), ListMode.Comma, indentLevel, pairCount: 2);

                    if (columns > 1)
                    {
                        builder.Append(options.ParenthesisSpacing ? " )" : ")");
                    }
                }

                // The inner space before '}' is skipped for an empty constructor.
                if (options.ParenthesisSpacing && rows > 0)
                {
                    builder.Append(' ');
                }
            }

            builder.Append('}');
        }

        private void FormatDdlProperty(DdlObjectPropertyNode node, int indentLevel)
        {
            // Writes 'Name =' and then the expression. The expression stays on the same line when
            // its estimate fits the limit and goes to the next line otherwise; either way it is
            // formatted one level deeper than the property.
            builder.Append(node.PropertyName);
            builder.Append(" =");
            if (node.PropertyExpression != null)
            {
                if (GetLineLength(node.PropertyExpression) > maxCharsPerLine)
                {
                    builder.Append('\n');
                    FormatNode(node.PropertyExpression, indentLevel + 1);
                }
                else
                {
                    builder.Append(' ');
                    FormatNode(node.PropertyExpression, indentLevel + 1, skipIndent: true);
                }
            }
        }

        private void FormatCalcItemProperty(DdlCalcItemPropertyNode node, int indentLevel)
        {
            // Same layout as FormatDdlProperty, used for calculation item properties.
            builder.Append(node.PropertyName);
            builder.Append(" =");
            if (node.PropertyExpression != null)
            {
                if (GetLineLength(node.PropertyExpression) > maxCharsPerLine)
                {
                    builder.Append('\n');
                    FormatNode(node.PropertyExpression, indentLevel + 1);
                }
                else
                {
                    builder.Append(' ');
                    FormatNode(node.PropertyExpression, indentLevel + 1, skipIndent: true);
                }
            }
        }

        private string GetTableName(IToken tableToken, string actualTableName)
        {
            // Keeps the source spelling only when the token may be a table reference and object
            // casing is not corrected. The text is written bare when the token's source span is no
            // longer than its Text and AlwaysQuoteTables is off; otherwise it is wrapped in single
            // quotes with inner quotes doubled.
            if (DaxParserHelper.IsMaybeTableRef(tableToken) && !autoFormatSettings.CorrectObjectCasing)
            {
                if (tableToken.StopIndex - tableToken.StartIndex + 1 <= tableToken.Text.Length && !options.AlwaysQuoteTables)
                    return tableToken.Text;
                return "'" + tableToken.Text.Replace("'", "''") + "'";
            }

            // In every other case, the resolved table name goes through GetTableRef; when no name
            // is resolved, the token text is used instead.
            return !string.IsNullOrEmpty(actualTableName) ? FormattingUtil.GetTableRef(actualTableName, options) : FormattingUtil.GetTableRef(tableToken.Text, options);
        }

        private void FormatColumnRef(ColumnRefNode node)
        {
            IToken firstToken = GetFirstToken(node);
            IToken lastToken = GetLastToken(node);
            // invalidSyntax covers a node with errors and a multi-token reference whose column has
            // no table name. Such references, and the case with FixQualifiers and
            // CorrectObjectCasing both off, only get their source tokens re-spaced.
            bool invalidSyntax = node.HasError || firstToken != lastToken && string.IsNullOrEmpty(node.Column?.TableName);

            if (autoFormatSettings.FixQualifiers && autoFormatSettings.CorrectObjectCasing && !invalidSyntax)
            {
                // Ignoring FunctionsCasing, FixKeywords
                builder.Append(FormattingUtil.GetRef(node.Column, options));
                return;
            }

            if (autoFormatSettings.FixQualifiers && !autoFormatSettings.CorrectObjectCasing && !invalidSyntax)
            {
                // Ignoring FunctionsCasing, FixKeywords
                if (node.Column.TableName != null)
                {
                    builder.Append(GetTableName(firstToken, node.Column.TableName));
                }

                builder.Append(lastToken.GetDax(autoFormatSettings));
                return;
            }
            else if (!autoFormatSettings.FixQualifiers && !autoFormatSettings.CorrectObjectCasing || invalidSyntax)
            {
                // Formatting +- ignored: only adjust spacing
                if (firstToken != lastToken)
                {
                    builder.Append(firstToken.GetDax(autoFormatSettings, capitalize: false, skipSpace: false));
                }

                builder.Append(lastToken.GetDax(autoFormatSettings));
            }
                
            // With CorrectObjectCasing alone, a qualified reference is rebuilt in full, and an
            // unqualified one becomes the model column name in brackets with ']' doubled, so a]b
            // becomes [a]]b].
            if (!autoFormatSettings.FixQualifiers && autoFormatSettings.CorrectObjectCasing && !invalidSyntax)
            {
                if (firstToken != lastToken)
                {
                    builder.Append(FormattingUtil.GetRef(node.Column, options));
                }
                else
                {
                    builder.Append($"[{node.Column.Name.Replace("]", "]]")}]");
                }
            }
        }

        private void FormatMeasureRef(MeasureRefNode node)
        {
            // The name comes from the model measure, or else from the MeasureDeclarationNode or
            // DdlObjectNode that declared it, bracketed with ']' doubled. If none of these
            // resolves, formatting fails at the reference's first token.
            string? measureName = node.Measure != null ? FormattingUtil.GetRef(node.Measure, false, options, refType: node.ReferenceType)
                                 : (node.DeclarationNode as MeasureDeclarationNode)?.MeasureName is string declarationName ? $"[{declarationName.Replace("]", "]]")}]"
                                 : (node.DeclarationNode as DdlObjectNode)?.Name is string ddlName ? $"[{ddlName.Replace("]", "]]")}]" : null;
            if (measureName is null)
            {
                throw new CannotFormatException(GetFirstToken(node));
            }

            // Without FixQualifiers, a table prefix is written only when the source had one (first
            // and last tokens differ), either as the corrected table name or as the source token.
            if (!autoFormatSettings.FixQualifiers && GetFirstToken(node) != GetLastToken(node))
            {
                if (autoFormatSettings.CorrectObjectCasing)
                {
                    string? tableName = node.Measure?.Table.Name ?? (node.DeclarationNode as MeasureDeclarationNode)?.Table.Name ?? (node.DeclarationNode as DdlObjectNode)?.TableName;
                    builder.Append(FormattingUtil.GetTableRef(tableName, options));
                }
                else
                {
                    builder.Append(GetFirstToken(node).GetDax(autoFormatSettings));
                }
            }

            if (autoFormatSettings.CorrectObjectCasing)
            {
                builder.Append(measureName);
            }
            else
            {
                builder.Append(GetLastToken(node).GetDax(autoFormatSettings));
            }
        }

        private void FormatDdl(DdlNode node)
        {
            // DDL objects are sorted by start offset so they come out in source order, separated
            // by blank lines.
            FormatMultiple(node.Objects.OrderBy(o => o.FromChar), ListMode.DoubleLineBreak, 0);
        }

        private void FormatDdlObject(DdlObjectNode node)
        {
            // Writes the leading keyword, the object name, ' =' for measures, columns, tables and
            // functions, and the expression at indent 1, then the properties and calculation
            // items. Tokens one and two positions after the keyword are read directly, so the
            // table reference and any bracketed name must follow it.
            IToken first = GetFirstToken(node);
            int tokenIndex = first.TokenIndex;

            builder.Append(autoFormatSettings.CorrectKeywordFunctionCasing ? Token(first.Type) : first.Text);
            builder.Append(' ');

            if (node.ObjectType == ObjectType.Function)
            {
                builder.Append(node.Name);
            }
            else
            {
                // The source table token is kept only when object casing is not corrected and the
                // token may be a table reference; otherwise the node's TableName goes through
                // GetTableRef.
                builder.Append(autoFormatSettings.CorrectObjectCasing || !DaxParserHelper.IsMaybeTableRef(codeTokens[tokenIndex + 1]) ? FormattingUtil.GetTableRef(node.TableName, options) : codeTokens[tokenIndex + 1].GetDax(autoFormatSettings));
            }

            if (node.ObjectType != ObjectType.Table && codeTokens[tokenIndex+2].Type == DaxLexer.LBRACK)
            {
                builder.Append(codeTokens[tokenIndex + 2].GetDax(autoFormatSettings));
            }

            if (node.ObjectType == ObjectType.Measure || node.ObjectType == ObjectType.Column || node.ObjectType == ObjectType.Table || node.ObjectType == ObjectType.Function)
            {
                builder.Append(" =");
            }

            if (node.Expression != null)
            {
                if (GetLineLength(node.Expression) > maxCharsPerLine)
                {
                    builder.Append('\n');
                    FormatNode(node.Expression, indentLevel: 1);
                }
                else
                {
                    builder.Append(' ');
                    FormatNode(node.Expression, indentLevel: 1, skipIndent: true);
                }
            }

            if (node.Properties.Count > 0)
            {
                FormatMultiple(node.Properties.Values, ListMode.DdlProperty, 1);
            }

            if (node.CalculationItems != null && node.CalculationItems.Count > 0)
            {
                // Calculation items are separated from what comes before, and from each other, by
                // a blank line.
                builder.Append("\n\n");
                FormatMultiple(node.CalculationItems, ListMode.DoubleLineBreak, 1);
            }
        }

        /// <summary>
        /// Writes the opening parenthesis after a function name and returns the indent level for
        /// the arguments. A broken call ends the line after '(' and returns one level deeper; with
        /// NewLineAfterFunction, '(' also goes on its own line at the current level. An inline call
        /// returns 0 because its arguments are written without indentation.
        /// </summary>
        private int FormatFunctionStart(bool breakFunction, int indentLevel)
        {
            if (breakFunction)
            {
                if (options.NewLineAfterFunction)
                {
                    builder.Append('\n');
                    builder.Append(Indent(indentLevel));
                    builder.Append("(\n");
                }
                else if (options.SpaceAfterFunction)
                {
                    builder.Append(" (\n");
                }
                else
                {
                    builder.Append("(\n");
                }

                return indentLevel + 1;
            }
            else
            {
                builder.Append(options.SpaceAfterFunction ? " (" : "(");
                if (options.ParenthesisSpacing)
                {
                    builder.Append(' ');
                }

                return 0;
            }
        }

        /// <summary>
        /// Expects indentLevel to be the value FormatFunctionStart returned, so a broken call puts
        /// ')' on a new line one level back, aligned with the call. An inline call gets a space
        /// before ')' only when it has arguments and ParenthesisSpacing is on.
        /// </summary>
        private void FormatFunctionEnd(int argsCount, bool breakFunction, int indentLevel)
        {
            if (argsCount > 0 && !breakFunction && options.ParenthesisSpacing)
            {
                builder.Append(' ');
            }

            if (breakFunction)
            {
                builder.Append('\n');
                builder.Append(Indent(indentLevel - 1));
            }

            builder.Append(")");
        }

        /// <summary>
        /// FormatNode sets this just before each variable block, so the inline layout knows whether
        /// the caller already positioned the output.
        /// </summary>
        private bool skipBlockIndent;
        private void FormatVariableBlock(VariableDeclarationBlockNode vdbn, int indentLevel)
        {
            // The children's space-joined length plus 7 decides the layout. Broken: each variable
            // on its own line, RETURN alone at the block's level, and the return expression one
            // level deeper. Inline: variables separated by spaces, then RETURN and the expression
            // on the same line.
            if (GetLineLength(vdbn.Children, 1) + 7 > maxCharsPerLine)
            {
                FormatMultiple(vdbn.Variables, ListMode.LineBreak, indentLevel);
                builder.Append('\n');
                builder.Append(Indent(indentLevel));
                builder.Append(Token(DaxLexer.RETURN));
                builder.Append('\n');
                FormatNode(vdbn.ReturnExpression, indentLevel + 1);
            }
            else
            {
                if (!skipBlockIndent)
                {
                    builder.Append(Indent(indentLevel));
                }
                FormatMultiple(vdbn.Variables, ListMode.Space, 0);
                builder.Append(' ');
                builder.Append(Token(DaxLexer.RETURN));
                builder.Append(' ');
                FormatNode(vdbn.ReturnExpression, indentLevel, skipIndent: true);
            }
        }

        private void FormatBinary(BinaryNode bn, int indentLevel)
        {
            // The left operand is written first, inline; the estimate for the whole expression
            // then decides how the operator is placed.
            FormatNode(bn.Left, indentLevel, skipIndent: true);
            bool preventInline = GetLineLength(bn) > maxCharsPerLine;
            // When the left binary node ends in a 77-character literal ending in a space and the
            // right operand is a SUBSTITUTEWITHINDEX call, the expression stays inline.
            if (bn.Right is FunctionNode { Function: DaxFunction.SUBSTITUTEWITHINDEX } && bn.Left is BinaryNode { Right: LiteralNode { Value.Length: 77, Value: var literalValue } } && literalValue.EndsWith(" "))
            {
                preventInline = false;
            }

            if (preventInline)
            {
                // These two flags test further shapes of the same pattern. When
                // substituteWithIndex holds, the operator trails the left operand even with
                // NewLineBeforeOperator, and the current indent is kept.
                bool substituteWithIndex = bn.Right is LiteralNode { Value: var rightLiteralValue }
                                           && bn.Left is BinaryNode { Right: FunctionNode { Function: DaxFunction.SUBSTITUTEWITHINDEX }, Left: var leftOfLeft }
                                           && (rightLiteralValue.Length == 77 && rightLiteralValue.EndsWith(" ")
                                               || leftOfLeft is BinaryNode { Right: LiteralNode { Value.Length: 77, Value: var leftLiteralValue } } && leftLiteralValue.EndsWith(" "));
                bool appendEvenIfNewLine = bn.Right is FunctionNode { Function: DaxFunction.SUBSTITUTEWITHINDEX } && bn.Left is BinaryNode { Right: LiteralNode opLiteral } && opLiteral.Value.EndsWith(" ") && DaxNodeHelper.Bfs(bn.Left, false).LastOrDefault() is LiteralNode { Value.Length: 77, Value: var literalRightValue } && literalRightValue.EndsWith(" ");
                // In the usual broken layout, NewLineBeforeOperator starts the operator on a new
                // line one level deeper; otherwise the operator trails the left operand.
                if (options.NewLineBeforeOperator && !substituteWithIndex)
                {
                    builder.Append('\n');
                    builder.Append(Indent(indentLevel + 1));
                    builder.Append(Token(bn.OperatorToken));
                    builder.Append(' ');
                }
                else
                {
                    builder.Append(' ');
                    builder.Append(Token(bn.OperatorToken));
                    if (substituteWithIndex && !appendEvenIfNewLine)
                    {
                        builder.Append('\n');
                    }

                    if (substituteWithIndex)
                    {
                        builder.Append(Indent(indentLevel));
                    }
                    else
                    {
                        builder.Append(Indent(indentLevel+1));
                    }
                }
            }
            else
            {
                builder.Append(' ');
                builder.Append(Token(bn.OperatorToken));
                builder.Append(' ');
            }

            // A non-binary right operand of a broken expression gets one level deeper for breaks
            // inside it. A binary right operand keeps the level, so long chains do not drift
            // right.
            FormatNode(bn.Right, preventInline && bn.Right is not BinaryNode ? indentLevel + 1 : indentLevel, skipIndent: true);
        }

        private bool HasLineComment(DaxBaseNode node)
        {
            // Translates the node's first and last codeTokens positions into full-list indexes and
            // scans every full-list token between them, including tokens outside the default
            // channel.
            int from = GetFirstTokenIndex(node);
            int to = GetLastTokenIndex(node);

            int startTokenIndex = codeTokensOrgIndices[from].TokenIndex;

            for (int i = startTokenIndex; i <= codeTokensOrgIndices[to].TokenIndex; ++i)
            {
                if (allTokens[i].Type == DaxLexer.LINE_COMMENT)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Functions exempt from breaking on length or debug commas; a line comment inside them
        /// still forces a break.
        /// </summary>
        private static readonly DaxFunction[] neverBreakFunctions = new[] { DaxFunction.TOCSV, DaxFunction.CONVERT };
        private void FormatFunction<T>(FunctionNodeBase<T> fn, int indentLevel)
            where T : ParserRuleContext
        {
            // With casing correction, a known function uses its canonical name and an UNKNOWN one
            // keeps its written name with FunctionsCasing applied. Without correction, the source
            // token is kept.
            builder.Append(autoFormatSettings.CorrectKeywordFunctionCasing
                ? fn.Function == DaxFunction.UNKNOWN
                    ? TokenHelpers.GetFunctionName(fn.FunctionName, autoFormatSettings.FunctionsCasing)
                    : Token(fn.Function)
                : GetFirstToken(fn).Text);

            bool multipleArgumentTypes = debugCommas && fn.Args.Length > 2 && fn.UsesOptionalOrRepeatableParameters(fn.Args.Length);

            // Breaks when the call contains a line comment, which runs to the end of its line,
            // when debug commas apply or the estimate exceeds the limit (except for
            // neverBreakFunctions), or for INDEX with more than three arguments.
            bool breakFunction = HasLineComment(fn) || ((multipleArgumentTypes || GetLineLength(fn) > maxCharsPerLine) && !neverBreakFunctions.Any(f => f == fn.Function)) || fn.Function == DaxFunction.INDEX && fn.Args.Length > 3;
            indentLevel = FormatFunctionStart(breakFunction, indentLevel);
            if (breakFunction)
            {
                ListMode mode = multipleArgumentTypes ? ListMode.DebugComma : ListMode.CommaLineBreak;

                switch (fn.Function)
                {
                    // [TableName], ...
                    case DaxFunction.RELATEDTABLE:
                    case DaxFunction.CALCULATETABLE:
                        FormatMultiple(fn.Args, mode, indentLevel, pairwiseAfter: 3);
                        break;
                    // [TableName], [ColumnName], ...
                    case DaxFunction.VALUES:
                    case DaxFunction.RELATEDTABLETOCROSSJOIN:
                        FormatMultiple(fn.Args, mode, indentLevel, pairwiseAfter: 2);
                        break;
                    case DaxFunction.TOCSV:
                        FormatMultiple(fn.Args, mode, indentLevel, pairwiseAfter: 1, onlyPairOnNameNode: true);
                        break;
                    case DaxFunction.TOPN:
                    case DaxFunction.INDEX:
                        FormatMultiple(fn.Args, mode, indentLevel, pairwiseAfter: 1);
                        break;
                    // Functions that always have one TableAs argument at the start
                    case DaxFunction.GROUPBY:
                    case DaxFunction.ADDCOLUMNS:
                    case DaxFunction.CURRENTGROUP:
                    case DaxFunction.TOMATRIX:
                        // Pairing starts after the arguments that come before the first
                        // ColumnNameNode, so name/expression groups begin at the first name.
                        int state = fn.Args.TakeWhile(arg => arg is not ColumnNameNode).Count();
                        FormatMultiple(fn.Args, mode, indentLevel, pairwiseAfter: state);
                        break;
                    case DaxFunction.ADDMISSINGITEMS:
                        // Groups of three from the first argument on.
                        FormatMultiple(fn.Args, mode, indentLevel, pairwiseAfter: 0, pairCount: 3);
                        break;
                    case DaxFunction.CONCATENATEX:
                    case DaxFunction.CONVERT:
                    case DaxFunction.DATATABLE:
                    default:
                        FormatMultiple(fn.Args, mode, indentLevel);
                        break;
                }
            }
            else
            {
                // An inline call lists all arguments on one line with locale separators.
                FormatMultiple(fn.Args, ListMode.Comma, indentLevel);
            }
            FormatFunctionEnd(fn.Args.Length, breakFunction, indentLevel);
        }

        private void FormatQuery(QueryNode node)
        {
            // DEFINE is written only when the query has children other than EVALUATE statements.
            // Those are listed in source order, one per line at level 1, and a blank line follows
            // before the EVALUATE statements, which are separated by blank lines too.
            if (node.Children.Any(c => c is not EvaluateNode))
            {
                builder.Append(Token(DaxLexer.DEFINE));
                builder.Append('\n');
                FormatMultiple(node.Children.OrderBy(c => c.FromChar).Where(c => c is not EvaluateNode), ListMode.LineBreak, 1);
                builder.Append("\n\n");
            }

            FormatMultiple(node.EvaluateStatements, ListMode.DoubleLineBreak, 0);
        }

        private void FormatEvaluate(EvaluateNode node)
        {
            builder.Append(Token(DaxLexer.EVALUATE));
            builder.Append('\n');

            FormatNode(node.Expression, 0, skipIndent: false);

            if (node.OrderBy != null && node.OrderBy.Count > 0)
            {
                builder.Append($"\n{Token(DaxLexer.ORDER)} {Token(DaxLexer.BY)}");
                // Estimates the ORDER BY items joined by ', ', plus 8 for the 'ORDER BY' prefix.
                // Example: items of 10 and 12 give 12 + 14 - 2 = 24, and 24 + 8 = 32 is compared
                // with the limit.
                int orderByLength = node.OrderBy.Select(o => GetOrderByLength(o) + 2).Sum() - 2;
                if (orderByLength + 8 > maxCharsPerLine)
                {
                    bool first = true;
                    foreach (OrderByNode orderBy in node.OrderBy)
                    {
                        if (!first)
                        {
                            builder.Append(',');
                        }

                        first = false;

                        builder.Append('\n');
                        builder.Append(Indent(1));
                        FormatOrderBy(orderBy);
                    }
                }
                else
                {
                    builder.Append(' ');
                    bool first = true;
                    foreach (OrderByNode orderBy in node.OrderBy)
                    {
                        if (!first)
                        {
                            builder.Append(", ");
                        }

                        first = false;
                        FormatOrderBy(orderBy);
                    }
                }
            }

            if (node.StartAt != null && node.StartAt.Count > 0)
            {
                builder.Append($"\n{Token(DaxLexer.START)} {Token(DaxLexer.AT)}");
                // Same layout as ORDER BY, with START AT values joined by ', ' in the estimate and
                // each value copied raw.
                if (GetLineLength(node.StartAt, 2) + 8 > maxCharsPerLine)
                {
                    bool first = true;
                    foreach (DaxBaseNode orderBy in node.StartAt)
                    {
                        if (!first)
                        {
                            builder.Append(',');
                        }

                        first = false;

                        builder.Append('\n');
                        builder.Append(Indent(1));
                        FormatRaw(orderBy);
                    }
                }
                else
                {
                    builder.Append(' ');
                    bool first = true;
                    foreach (DaxBaseNode orderBy in node.StartAt)
                    {
                        if (!first)
                        {
                            builder.Append(", ");
                        }

                        first = false;
                        FormatRaw(orderBy);
                    }
                }
            }
        }

        /// <summary>
        /// Adds 4 for ' ASC' or 5 for ' DESC'; UNKNOWN adds nothing, matching FormatOrderBy, which
        /// writes no direction in that case.
        /// </summary>
        private int GetOrderByLength(OrderByNode order) => GetLineLength(order.Expression) + (order.Order == Order.ASC ? " ASC".Length : order.Order == Order.DESC ? " DESC".Length : 0);

        private void FormatOrderBy(OrderByNode order)
        {
            // A resolved column is written fully qualified through GetRef; any other expression is
            // copied raw.
            if (order.Column != null)
            {
                string txt = FormattingUtil.GetRef(order.Column, options);
                builder.Append(txt);
            }
            else
            {
                FormatRaw(order.Expression);
            }

            if (order.Order == Order.UNKNOWN)
            {
                return;
            }

            builder.Append(' ');
            
            if (order.Order == Order.ASC)
            {
                builder.Append(Token(DaxLexer.ASC));
            }
            else
            {
                builder.Append(Token(DaxLexer.DESC));
            }
        }

        /// <summary>
        /// Separator styles for FormatMultiple. Comma and DebugComma also suppress FormatNode's own
        /// indent, and DdlProperty writes its line break before every item instead of between
        /// items.
        /// </summary>
        private enum ListMode
        {
            LineBreak,
            Space,
            DoubleLineBreak,
            CommaLineBreak,
            Comma,
            DebugComma,
            DdlProperty
        }

        /// <summary>
        /// Iterates the nodes of a sequence and inserts text between.
        /// </summary>
        /// <param name="nodes">The items to enumerate.</param>
        /// <param name="mode">Determines the separator that is inserted between the items.</param>
        /// <param name="indentLevel">The indent level used for each item.</param>
        /// <param name="onlyPairOnNameNode">For e.g. TOCSV where you need to create pairs when a value is on a new line.</param>
        private int FormatMultiple(IEnumerable<DaxBaseNode> nodes, ListMode mode, int indentLevel, int pairwiseAfter = -1, bool onlyPairOnNameNode = false, int pairCount = 2)
        {
            // Items after position pairwiseAfter start a group: the item is written, then up to
            // pairCount - 1 following items are pulled from the same enumerator and written on the
            // same line. Example: pairwiseAfter 1, pairCount 2 and items A to E give A, then B
            // with C, then D with E. The return value counts every item consumed, grouped ones
            // included.
            var en = nodes.GetEnumerator();
            int index = 0;

            while (en.MoveNext())
            {
                index++;
                DaxBaseNode node = en.Current;

                if (mode == ListMode.DdlProperty)
                {
                    // DdlProperty keeps a comma that preceded the property in the source and
                    // starts every property, including the first, on a new line.
                    int tokenIndex = GetFirstTokenIndex(node);
                    if (tokenIndex > 0 && codeTokens[tokenIndex - 1].Type == DaxLexer.COMMA)
                    {
                        builder.Append(",");
                    }
                    builder.Append('\n');
                }

                if (mode == ListMode.DebugComma && index == 1)
                {
                    // The first debug-comma item gets two extra spaces, so it lines up with later
                    // items, which start with a two-character separator.
                    builder.Append(Indent(indentLevel) + "  ");
                }

                if (index > 1)
                {
                    switch (mode)
                    {
                        case ListMode.Space:
                            builder.Append(' ');
                            break;
                        case ListMode.LineBreak:
                            builder.Append('\n');
                            break;
                        case ListMode.DoubleLineBreak:
                            builder.Append("\n\n");
                            break;
                        case ListMode.CommaLineBreak:
                            builder.Append((locale == Locale.en_US ? ",\n" : ";\n"));
                            break;
                        case ListMode.Comma:
                            builder.Append((locale == Locale.en_US ? ", " : "; "));
                            break;
                        case ListMode.DebugComma:
                            builder.Append('\n');
                            builder.Append(Indent(indentLevel));
                            builder.Append((locale == Locale.en_US ? ", " : "; "));
                            break;
                    }
                }

                // After Comma and DebugComma separators the output is already positioned, so
                // FormatNode must not add an indent.
                FormatNode(node, indentLevel, skipIndent: mode == ListMode.Comma || mode == ListMode.DebugComma);

                // With onlyPairOnNameNode set, only a ColumnNameNode starts a group.
                if (pairwiseAfter >= 0 && index > pairwiseAfter && (!onlyPairOnNameNode || node is ColumnNameNode))
                {
                    var lastNode = node;
                    for (int i = 1; i < pairCount; i++)
                    {
                        if (!en.MoveNext())
                        {
                            break;
                        }
                        index++;

                        node = en.Current;

                        // A grouped item moves to its own line one level deeper only when the pair
                        // exceeds the limit and the item is not a leaf; a leaf always stays on the
                        // line.
                        if (GetLineLength(new[] { lastNode, node }, 2) > maxCharsPerLine && !node.IsLeaf)
                        {
                            // Writes the locale separator.
                            builder.Append((locale == Locale.en_US ? ",\n" : ";\n"));
                            FormatNode(node, indentLevel + 1);
                        }
                        else
                        {
                            builder.Append((locale == Locale.en_US ? ", " : "; "));
                            FormatNode(node, indentLevel, skipIndent: true);
                        }
                    }
                }

            }

            return index;
        }

        private void FormatObjectDeclaration(DaxBaseNode node, int indentLevel)
        {
            // Writes the declaration's keyword, its table and object names, ' =', and its first
            // child as the expression. Measure and column names are bracketed with ']' doubled,
            // variable and function names are written bare, and a calculation item name is
            // double-quoted with inner quotes doubled.
            IToken firstToken = GetFirstToken(node);

            builder.Append(Token(firstToken.Type));

            builder.Append(' ');

            string? tableName = (node as MeasureDeclarationNode)?.TableName ?? (node as ColumnDeclarationNode)?.TableName ?? (node as TableDeclarationNode)?.TableName;
            if (tableName != null)
            {
                builder.Append(FormattingUtil.GetTableRef(tableName, options));
            }

            string? objectName = (node as MeasureDeclarationNode)?.MeasureName ?? (node as ColumnDeclarationNode)?.ColumnName ?? (node as VariableDeclarationNode)?.Name ?? (node as FunctionDeclarationNode)?.FunctionName;
            if (objectName != null)
            {
                builder.Append((node is VariableDeclarationNode or FunctionDeclarationNode) ? objectName : $"[{objectName.Replace("]", "]]")}]");
            }

            if (node is DdlCalcItemNode ddlObj)
            {
                builder.Append($"\"{ddlObj.Name.Replace("\"", "\"\"")}\"");
            }

            builder.Append(" =");

            if (node.Children.FirstOrDefault() is DaxBaseNode expr)
            {
                // The expression moves to the next line when its estimate plus the header's token
                // length exceeds the limit. For function declarations this happens only when
                // NewLineAfterFunction is set.
                if (GetLineLength(expr) + GetTokenLength(firstToken.TokenIndex, GetFirstTokenIndex(expr) - 1) > maxCharsPerLine
                    && (node is not FunctionDeclarationNode || options.NewLineAfterFunction))
                {
                    builder.Append('\n');
                    FormatNode(expr, indentLevel + 1);
                }
                else
                {
                    builder.Append(' ');
                    FormatNode(expr, indentLevel + 1, skipIndent: true);
                }
            }

            if (node is DdlCalcItemNode item && item.Properties.Count > 0)
            {
                FormatMultiple(item.Properties.Values, ListMode.DdlProperty, 1);
            }
        }

        /// <summary>
        /// Estimates the width a node would take on one line, for comparison with maxCharsPerLine.
        /// Incomplete nodes, DATATABLE and UDF parameters use raw token length; composite nodes add
        /// fixed widths between children. Example: SUM with one 3-character child gives 3 + 3 + 2 =
        /// 8, as in SUM([A]), or 10 with ParenthesisSpacing.
        /// </summary>
        private int GetLineLength(DaxBaseNode node)
        {
            if (node.Children.Any(c => c == null))
            {
                return GetTokenLength(node);
            }

            switch (node)
            {
                // Three characters between operands, matching a one-character operator with a
                // space on each side.
                case BinaryNode n: return GetLineLength(n.Children, 3);
                case DataTableNode n: return GetTokenLength(n);
                case DdlObjectPropertyNode n: return GetLineLength(n.PropertyExpression) + 3 + n.PropertyName.Length;
                case DdlCalcItemPropertyNode n: return GetLineLength(n.PropertyExpression) + 3 + n.PropertyName.Length;
                case FunctionNode n: return GetLineLength(n.Children, 2) + n.FunctionName.Length + (options.ParenthesisSpacing ? 4 : 2);
                case InNode n: return GetLineLength(n.Children, 4);
                case ColumnRefNode n:
                    // Without FixQualifiers, or when the node has an error, column and measure
                    // references are measured as written; otherwise they are measured by their
                    // rebuilt text.
                    if (!autoFormatSettings.FixQualifiers || n.HasError) return GetTokenLength(node);
                    return FormattingUtil.GetRef(n.Column, options).Length;
                case MeasureRefNode n:
                    if (!autoFormatSettings.FixQualifiers || n.HasError) return GetTokenLength(node);
                    return n.GetMeasureName().Length + 2;
                case VariableDeclarationBlockNode n: return GetLineLength(n.Children, 1) + 6;
                case VariableRefNode n: return GetFirstToken(n).Text.Length;
                case UdfParamDefinitionNode n: return GetTokenLength(n);
                default:
                    // A leaf measures the source span from its first to its last token; any other
                    // node joins its children with one space.
                    return node.IsLeaf ? GetLastToken(node).StopIndex - GetFirstToken(node).StartIndex + 1 : GetLineLength(node.Children, 1);
            }
        }

        /// <summary>
        /// Stops summing once the total passes maxCharsPerLine, so the result is exact only up to
        /// the limit. Beyond it, the value is just some number over the limit, which is all the
        /// threshold checks need.
        /// </summary>
        private int GetLineLength(IEnumerable<DaxBaseNode> nodes, int space)
        {
            int length = 0;
            foreach (DaxBaseNode node in nodes)
            {
                if (length > 0)
                {
                    length += space;
                }

                length += GetLineLength(node);

                // Optimalisation: Stop calculating when we're over the max line length
                if (length > maxCharsPerLine)
                {
                    break;
                }
            }

            return length;
        }

        private int GetTokenLength(DaxBaseNode node) => GetTokenLength(GetFirstTokenIndex(node), GetLastTokenIndex(node));
        /// <summary>
        /// Sums the source widths of the tokens in the inclusive range, counting any whitespace
        /// token as one character; an empty range gives 0. Example: SUM, '(', a three-space
        /// whitespace token, x and ')' give 3 + 1 + 1 + 1 + 1 = 7.
        /// </summary>
        private int GetTokenLength(int firstTokenIndex, int lastTokenIndex) => codeTokens.Skip(firstTokenIndex).Take(lastTokenIndex - firstTokenIndex + 1).Select(t => DaxParserHelper.IsWhitespace(t) ? 1 : t.StopIndex - t.StartIndex + 1).DefaultIfEmpty(0).Sum();

        private string Token(int tokenType)
        {
            // Keyword tokens use KeywordsCasing; the DaxFunction overload below uses
            // FunctionsCasing.
            return TokenHelpers.GetTokenName(tokenType, autoFormatSettings.KeywordsCasing);
        }
        private string Token(DaxFunction tokenType)
        {
            return TokenHelpers.GetTokenName(tokenType, autoFormatSettings.FunctionsCasing);
        }

        internal string Indent(int indentLevel)
        {
            return FormattingUtil.GetIndent(indentLevel, options);
        }

        private void FormatRaw(DaxBaseNode node, bool addSpaces = true)
        {
            FormatRaw(GetFirstTokenIndex(node), GetLastTokenIndex(node), addSpaces);
        }

        /// <summary>
        /// Copies a token range with one space between tokens. No space goes before '[' after a
        /// possible table reference, or before '(' after token types 125 or 126 when
        /// SpaceAfterFunction is off. With addSpaces false, tokens are joined without spaces.
        /// </summary>
        private void FormatRaw(int tokenIndexFrom, int tokenIndexTo, bool addSpaces = true)
        {
            IToken prevToken = DaxParserHelper.NotFoundToken.Instance;
            for (int i = tokenIndexFrom; i <=tokenIndexTo; i++)
            {
                var token = codeTokens[i];
                if (i > tokenIndexFrom && !(DaxParserHelper.IsMaybeTableRef(L(i - 1)) && token.Type == DaxLexer.LBRACK) &&
                    !(!options.SpaceAfterFunction && token.Type == DaxLexer.LPAREN && prevToken.Type is 125 or 126))
                {
                    if (addSpaces)
                    {
                        builder.Append(' ');
                    }
                }
                // A possible table reference not followed by '(' is rewritten through GetTableRef;
                // every other token goes through GetDax.
                builder.Append(DaxParserHelper.IsMaybeTableRef(codeTokens[i]) && L(i + 1).Type != DaxLexer.LPAREN ? FormattingUtil.GetTableRef(codeTokens[i].Text, options) : codeTokens[i].GetDax(autoFormatSettings));
                prevToken = token;
            }
        }

        /// <summary>
        /// Reformats a range of the full token list (both ends inclusive) as one line, from raw
        /// tokens rather than the tree. Source whitespace is dropped and spacing is rebuilt by
        /// token kind. The cursor position is shifted by the length changes of the tokens that end
        /// at or before it.
        /// </summary>
        public string GetFormattedLine(int firstToken, int lastToken, int cursorPos, out int newCursorPos)
        {
            string result = "";
            int cursorOffset = 0;
            IToken lastNonWhitespace = DaxParserHelper.NotFoundToken.Instance;
            for (int i = firstToken; i <= lastToken; i++)
            {
                IToken previous = i - 1 < firstToken ? DaxParserHelper.NotFoundToken.Instance : allTokens[i - 1];
                IToken token = allTokens[i];
                string text;

                if (DaxParserHelper.IsWhitespace(token))
                {
                    text = "";
                }
                else if (DaxParserHelper.IsComment(token))
                {
                    // A comment keeps the width of the whitespace before it, with each tab
                    // expanded to one indent unit. Without such whitespace it gets one space, or
                    // none at the start of the range.
                    int spaces = DaxParserHelper.IsWhitespace(previous)
                        ? previous.Text.Replace("\t", FormattingUtil.GetIndentC(1, options)).Length
                        : DaxParserHelper.Exists(lastNonWhitespace) ? 1 : 0;
                    text = new string(' ', spaces) + token.Text;
                }
                else if (DaxParserHelper.IsOperator(token) && DaxParserHelper.Exists(lastNonWhitespace))
                {
                    text = " " + token.Text;
                }
                else if (token.Type == DaxLexer.COMMA)
                {
                    text = token.Text;
                }
                else if (FormattingUtil.IsOpener(token))
                {
                    IToken next = DaxParserHelper.GetNextNonWhitespace(allTokens, i);
                    // An opener gets a leading space after a function name when SpaceAfterFunction
                    // is on, or after an operator. It gets an inner space under ParenthesisSpacing
                    // unless the next token is its matching closer.
                    text = (options.SpaceAfterFunction && DaxFunctionExtensions.IsFunction(lastNonWhitespace) || DaxParserHelper.IsOperator(lastNonWhitespace) ? " " : "")
                           + token.Text
                           + (options.ParenthesisSpacing && !FormattingUtil.IsAnti(next, token) ? " " : "");
                }
                else if (FormattingUtil.IsCloser(token))
                {
                    text = (options.ParenthesisSpacing && !FormattingUtil.IsAnti(lastNonWhitespace, token) ? " " : "") + token.Text;
                }
                else if (token.Type == 119)
                {
                    text = "dt\"" + token.Text + "\"";
                }
                else
                {
                    IToken next = DaxParserHelper.GetNextNonWhitespace(allTokens, i);
                    bool isFunction = DaxParserHelper.IsMaybeFunction(token) && next.Type == DaxLexer.LPAREN;
                    bool isKeyword = DaxParserHelper.IsKeyword(token, allTokens);
                    // Other tokens get one leading space, except at the start, after an opener,
                    // before a colon, next to a type 149 token, or for a column right after its
                    // table.
                    text = (DaxParserHelper.Exists(lastNonWhitespace)
                            && !FormattingUtil.IsFullyQualifiedColumn(token, lastNonWhitespace)
                            && !FormattingUtil.IsOpener(lastNonWhitespace)
                            && token.Type != 149
                            && lastNonWhitespace.Type != 149
                            && token.Type != DaxLexer.COLON ? " " : "")
                           + token.GetDax(autoFormatSettings, isKeyword, isFunction);
                }

                // Each token ending at or before the cursor adds its new length minus its source
                // length. Example: cursor 10, a 3-space whitespace token before it dropped (-3)
                // and an operator before it given a leading space (+1) give 8.
                if (token.StopIndex <= cursorPos)
                {
                    cursorOffset += text.Length - (token.StopIndex - token.StartIndex + 1);
                }

                result += text;

                // Whitespace never becomes lastNonWhitespace, so spacing decisions look past it.
                if (!DaxParserHelper.IsWhitespace(token))
                {
                    lastNonWhitespace = token;
                }
            }

            newCursorPos = cursorPos + cursorOffset;
            return result;
        }
    }
}
