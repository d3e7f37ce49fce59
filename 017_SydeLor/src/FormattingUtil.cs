/*
 * Formats DAX text in an editor and builds quoted references to tables, columns and measures.
 * Whole-document formatting runs a TextFormatter over the semantic analysis, re-tokenizes the
 * output and maps the old selection onto it by pairing code tokens index by index, so the
 * code-token counts before and after must agree. Typing-time formatting enters through
 * ApplyAutoFormat with the character just added. It first corrects the casing of the preceding
 * keyword, function, table, column, measure or variable, then reformats a brace span on ) or },
 * and re-indents on a newline or on a space after VAR or RETURN. The indentation helpers convert
 * between levels, counted in IndentWidth units or tabs, and widths in columns, where a tab counts
 * as IndentWidth columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;
using Microsoft.AnalysisServices.Tabular;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Features.Formatting;
using SydeLor.Shared.Localization;
using SydeLor.Utilities;

namespace SydeLor
{
    /// <summary>
    /// Localizable(false) marks the literal strings in this class as not meant for translation.
    /// </summary>
    [Localizable(false)]
    public static class FormattingUtil
    {
        // DAX lexer token types
        private const int EvaluateKeywordToken = 6;
        private const int MeasureKeywordToken = 7;
        private const int ColumnKeywordToken = 8;
        private const int TableKeywordToken = 9;
        private const int StartKeywordToken = 14;
        private const int AtKeywordToken = 15;
        private const int OrderKeywordToken = 16;
        private const int ByKeywordToken = 17;
        private const int ReturnKeywordToken = 20;
        private const int VarKeywordToken = 21;
        private const int QuotedTableToken = 123;
        private const int ColumnRefToken = 124;
        private const int IdentifierToken = 125;
        private const int CurlyOpenToken = 127;
        private const int CurlyCloseToken = 128;
        private const int ParenOpenToken = 129;
        private const int ParenCloseToken = 130;
        private const int CommaToken = 131;
        private const int LineCommentToken = 140;
        private const int InKeywordToken = 149;
        private const int NotKeywordToken = 150;

        /// <summary>
        /// Extract a piece of an expression text doing smart unindentation.
        /// </summary>        
        public static string ExtractExpressionWithoutIndentation(this ITextEditor editor, int tabWidth, int fromChar, int toChar)
        {
            // Returns the text from fromChar through toChar inclusive, hence the length toChar -
            // fromChar + 1 in every GetTextRange call. Unindentation happens only when the range
            // spans lines, only whitespace precedes fromChar on the first line, and every
            // non-blank line is indented.
            int fromLine = editor.LineFromPosition(fromChar);
            int toLine = editor.LineFromPosition(toChar);

            // Same line, unindentation does not make sense
            if (fromLine == toLine)
            {
                return editor.GetTextRange(fromChar, toChar - fromChar + 1);
            }

            // Determine the minimum indentation
            int minIndent = int.MaxValue;
            // Finds the smallest indentation among the non-blank lines in the range; blank lines
            // are ignored so that an empty line does not force the minimum to zero.
            for (int lineIndex = fromLine; lineIndex <= toLine; lineIndex++)
            {
                var line = editor.GetLine(lineIndex);
                var lineIndent = line.Indentation;

                // Text before the start on the first line: nothing to unindent
                if (lineIndex == fromLine &&
                    editor.GetTextRange(line.Position, fromChar - line.Position).Any(c => !char.IsWhiteSpace(c))) {
                    // Code before fromChar on the first line would leave the first line cut
                    // mid-line, so the raw range is returned unchanged.
                    return editor.GetTextRange(fromChar, toChar - fromChar + 1);
                }

                if (lineIndent < minIndent && !string.IsNullOrWhiteSpace(line.Text))
                {
                    minIndent = lineIndent;
                    if (minIndent == 0)
                    {
                        // Shortcut the loop since we're not going to remove anything anyway
                        return editor.GetTextRange(fromChar, toChar - fromChar + 1);
                    }
                }
            }

            // Rounds the common indent down to whole tab widths: with minIndent 6 and tabWidth 4,
            // 6 / 4 * 4 gives 4, so every line keeps 2 columns of relative indent.
            int maxIndentToRemove = minIndent / tabWidth * tabWidth; // remove in whole TABs only
            
            // Remove the common indentation from each line            
            var sb = new StringBuilder();

            // Add starting line (possibly truncated)
            var startLine = editor.GetLine(fromLine);
            // The first line is taken whole from its start; the check above guarantees that only
            // whitespace precedes fromChar, so that whitespace is part of the indent being
            // trimmed.
            sb.Append(RemoveIndent(tabWidth, startLine.Text, maxIndentToRemove));

            // Middle lines are appended as the editor returns them; no separator is added between
            // lines here.
            for (int lineIndex = fromLine + 1; lineIndex < toLine; lineIndex++)
            {
                sb.Append(RemoveIndent(tabWidth, editor.GetLineText(lineIndex), maxIndentToRemove));
            }

            // Add ending line (possibly truncated)
            var endLine = editor.GetLine(toLine);
            // The last line is cut after toChar: toChar - endLine.Position + 1 characters keeps
            // toChar itself, matching the inclusive end used in the single-line case.
            sb.Append(RemoveIndent(tabWidth, endLine.Text.Substring(0, toChar - endLine.Position + 1), maxIndentToRemove));

            return sb.ToString();
        }

        /// <summary>
        /// Drops leading whitespace until maxIndentToRemove columns are used up, counting a tab as
        /// tabWidth columns and any other whitespace as one. A tab is removed whole even when it
        /// passes the budget, so with tabWidth 4 and a budget of 2 the text "\tx" becomes "x". With
        /// a budget of 4, "\t  x" becomes "  x".
        /// </summary>
        private static string RemoveIndent(int tabWidth, string orgString, int maxIndentToRemove)
        {
            var removedChars = 0;

            for (int i = 0; i < orgString.Length; i++)
            {
                // When reach maximum
                if (removedChars >= maxIndentToRemove)
                {
                    return orgString.Substring(i);
                }

                var c = orgString[i];
                if (char.IsWhiteSpace(c))
                {
                    if (c == '\t')
                    {
                        removedChars += tabWidth;
                    }
                    else
                    {
                        removedChars++;
                    }
                }
                else
                {
                    return orgString.Substring(i);
                }
            }

            // Reached when the string holds only whitespace and ends before the budget stops the
            // loop; the result is empty.
            return string.Empty;
        }

        /// <summary>
        /// Builds the indent for a nesting level as one tab per level or level × indentWidth
        /// spaces, so level 2 with width 4 gives two tabs or eight spaces.
        /// </summary>
        public static string GetIndent(int indentationLevel, bool useTabs, int indentWidth)
        {
            return useTabs ? (new string('\t', indentationLevel)) : new string(' ', indentationLevel * indentWidth);
        }

        public static string GetIndent(int indentationLevel, IDaxFormattingOptions options)
        {
            return GetIndent(indentationLevel, options.UseTabs, options.IndentWidth);
        }

        /// <summary>
        /// Calculates the minimum indentation level in a multiline string.
        /// An indentation level equals the indent width of the options (a tab counts as one level).
        /// </summary>
        /// <param name="multiLineString">Lines of text separated by '\n'</param>
        /// <param name="options">The formatting options providing the indent width</param>
        /// <param name="lines">Multiple lines</param>
        /// <returns>Indentation level</returns>
        public static int GetMinimumIndentLevel(string multiLineString, IDaxFormattingOptions options, out string[] lines)
        {
            // lines stays null for null or whitespace-only input, which ResetIndent checks for.
            lines = null;

            if (string.IsNullOrWhiteSpace(multiLineString))
            {
                return 0;
            }

            // CRLF is turned into LF before splitting, so a lone CR that is not followed by LF
            // stays inside a line.
            lines = multiLineString.Replace("\r\n", "\n").Split('\n');
            // This query is deferred and runs twice, once in Any and once in Min; whitespace-only
            // lines never lower the minimum.
            var notBlankLines = lines.Where(line => !string.IsNullOrWhiteSpace(line));

            if (!notBlankLines.Any())
            {
                return 0;
            }

            // Measures each line's leading width with a tab worth IndentWidth columns, takes the
            // smallest and floors it to whole levels: with width 4, leading widths 6 and 9 give a
            // minimum of 6 and level 1.
            return notBlankLines.Min(line => line.TakeWhile(char.IsWhiteSpace).Sum(c => c == '\t' ? options.IndentWidth : 1)) / options.IndentWidth;
        }

        /// <summary>
        /// Corrects the indentation of a multi line string so that its indentation is based on the provided indentation level.
        /// </summary>
        /// <param name="multiLineString">The multi line string.</param>
        /// <param name="indentLevel">The indentation level.</param>
        /// <param name="options">The formatting options providing the indent width and tab usage.</param>
        /// <returns>Returns a corrected multi line string in the new indentation level.</returns>
        public static string ResetIndent(string multiLineString, int indentLevel, IDaxFormattingOptions options)
        {
            //Check if multiLineString is null or whitespace.
            if (string.IsNullOrWhiteSpace(multiLineString))
            {
                // The input is handed back unchanged, including null.
                return multiLineString;
            }

            //Get the minimumIndentLevel for the multiLineString and store it in minIndentLevel.
            var minIndentLevel = GetMinimumIndentLevel(multiLineString, options, out string[] lines);

            //Check if lines are null or not.
            if (lines == null || lines.Length == 0)
            {
                return multiLineString;
            }

            // Output lines are joined with AppendLine, which writes Environment.NewLine, so
            // LF-split input can come back with CRLF; no break follows the last line.
            var sb = new System.Text.StringBuilder();

            //Correct the indentation for each line of the multiLineString.
            for (var i = 0; i < lines.Length; i++)
            {
                var line = lines[i];

                if (string.IsNullOrWhiteSpace(line))
                {
                    // Whitespace-only lines are copied as they are and keep their original
                    // whitespace rather than the new indent.
                    sb.Append(line);
                }
                else
                {
                    //Get the length of the white space characters(indentation) for each line and store it in orgIndentLength.
                    var orgIndentLength = line.TakeWhile(char.IsWhiteSpace).Sum(c => c == '\t' ? options.IndentWidth : 1);

                    //Calculate the indent extra space relative to the minimum and store it in indentExtraSpaces.
                    var indentExtraSpaces = Math.Max(0, orgIndentLength - (minIndentLevel * options.IndentWidth));

                    // Example with width 4, target level 2 and lines indented by 4 and 6 spaces:
                    // the minimum level is 1 and the extras are 0 and 2, so the new widths are 8
                    // and 10. With tabs, GetIndentC renders these as two tabs, and two tabs plus
                    // two spaces.
                    var lineTrimmed = line.TrimStart();

                    //Calculate the indent with use of the specified indentation level and store it in indent.
                    var indent = GetIndentC(indentLevel * options.IndentWidth + indentExtraSpaces, options);

                    // Width beyond the floored minimum level survives as relative indentation, so
                    // offsets smaller than a full level are kept.
                    sb.Append(indent + lineTrimmed);
                }

                if (i < lines.Length - 1)
                {
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Renders a width given in columns. With tabs it writes width / indentWidth tabs followed
        /// by width % indentWidth spaces, so 10 columns at width 4 become two tabs and two spaces.
        /// A width of zero or less gives an empty string.
        /// </summary>
        public static string GetIndentC(int indentationCharacters, bool useTabs, int indentWidth)
        {
            if (indentationCharacters <= 0)
            {
                return string.Empty;
            }

            return useTabs ? ((new string('\t', indentationCharacters / indentWidth)) + (new string(' ', indentationCharacters % indentWidth))) : new string(' ', indentationCharacters);
        }

        public static string GetIndentC(int indentationCharacters, IDaxFormattingOptions options)
        {
            return GetIndentC(indentationCharacters, options.UseTabs, options.IndentWidth);
        }

        /// <summary>
        /// Indents the first line and every line after an LF by the given level. A trailing LF also
        /// gets the indent after it, and CRLF input keeps its CR in front of the inserted indent.
        /// </summary>
        public static string IndentCode(string expression, int indentationLevel, IDaxFormattingOptions options)
        {
            var indent = GetIndent(indentationLevel, options);

            return indent + expression.Replace("\n", "\n" + indent);
        }

        /// <summary>
        /// Fully Qualified Column is a Column ref as <Table[Column]>. In case the table is a Table ref (UNQUOTEIDENTIFIER or QUOTEIDENTIFIER) the Table ref should be treated as a Column ref.
        /// </summary>
        /// <returns>true if current is a Column ref after the last non-Ws is a TableRef</returns>
        public static bool IsFullyQualifiedColumn(IToken current, IToken lastNonWs)
        {
            // True only for a column reference token; whether the preceding non-whitespace token
            // can be a table is left to DaxParserHelper.IsMaybeTableRef.
            return current.Type == ColumnRefToken && DaxParserHelper.IsMaybeTableRef(lastNonWs);
        }

        public static void FormatLine(IDaxEditor editor, IAutoFormatSettings autoFormatSettings, int lineNumber)
        {
            // Reformats one line in place under the long line limit. The formatter gets the tokens
            // from the first one after the indentation to the one covering the line's last
            // character, and it also reports where the caret should land.
            var formatter = new TextFormatter(editor, autoFormatSettings, editor.DaxFormattingOptions.LongFormatMaxChars);
            var lineInfo = editor.GetLine(lineNumber);
            var firstTokenIndex = editor.GetTokenIndexAtPos(lineInfo.Position + lineInfo.Indentation);
            var lastTokenIndex = editor.GetTokenIndexAtPos(lineInfo.EndPosition - 1);
            var newPos = 0;

            // The line keeps its current indentation width, re-rendered in the configured tab or
            // space style by GetIndentC.
            var replaceWith = $"{GetIndentC(lineInfo.Indentation, editor.DaxFormattingOptions)}{formatter.GetFormattedLine(firstTokenIndex, lastTokenIndex, editor.Position, out newPos)}";

            // A line break is appended for every line except the document's last.
            replaceWith += lineInfo.Index == editor.LineCount - 1 ? "" : "\n";

            editor.ReplaceRange(lineInfo.Position, lineInfo.EndPosition, replaceWith);
            // newPos comes from the formatter's out parameter, computed from the editor position
            // before the replacement.
            editor.Position = newPos;
        }

        public static FormatResult FormatDocument(IDaxEditor editor, IAutoFormatSettings autoFormatSettings, bool shortLines, bool debugCommas)
        {
            // Blank text or a missing model ends with FormatResult.Fail before any tokenizing is
            // done.
            if (string.IsNullOrWhiteSpace(editor.Text))
                return FormatResult.Fail;

            if (editor.Model == null)
                return FormatResult.Fail;

            // Selection mapping works on code tokens only: whitespace, comments and the table part
            // of Table[Column] are dropped, so spacing changes made by the formatter leave the
            // token indices aligned between the old and new text.
            var orgTokens = GetNonPrefixCodeTokens(editor.Tokens);

            // We use the start of the selection to find the code token containing the selection.
            var formattedNodeIndex = FindNear(orgTokens, editor.SelectionStart);


            // FindNear returns -1 only when the token list is empty.
            if (formattedNodeIndex < 0)
            {
                return FormatResult.Fail;
            }

            // Check if the next token starts at the same offset.
            if (editor.SelectionStart < editor.SelectionEnd &&
                formattedNodeIndex + 1 < orgTokens.Count &&
                orgTokens[formattedNodeIndex + 1].StartIndex == editor.SelectionStart)
            {
                // FindNear prefers a token that ends right at the position. For a non-empty
                // selection that starts exactly where the next token begins, the selection really
                // starts in that next token.
                formattedNodeIndex++;
            }

            // Offset of the selection start inside its token, clamped to 0 when the selection
            // starts in whitespace before the token; a selection starting at 123 in a token that
            // starts at 120 gives 3.
            var startCharacterDelta = Math.Max(editor.SelectionStart - orgTokens[formattedNodeIndex].StartIndex, 0);

            // Find the last node corresponding to the last character in the selection range
            var manageLastCharacter = editor.SelectionStart != editor.SelectionEnd; // No range, no last character.
            // The end is looked up at SelectionEnd - 1, the last selected character, so a
            // selection that ends just after a token maps to that token. An empty selection reuses
            // the start token and its delta.
            var formattedNodeEndIndex = manageLastCharacter ? FindNear(orgTokens, editor.SelectionEnd - 1) : formattedNodeIndex;
            var endCharacterDelta = manageLastCharacter ? Math.Max(editor.SelectionEnd - orgTokens[formattedNodeEndIndex].StartIndex, 0) : startCharacterDelta;

            // shortLines picks the short line-length limit instead of the long one; debugCommas is
            // passed on to the formatter.
            var formatter = new TextFormatter(editor, autoFormatSettings, shortLines ? editor.DaxFormattingOptions.ShortFormatMaxChars : editor.DaxFormattingOptions.LongFormatMaxChars, debugCommas);
            SemanticAnalysis semanticAnalysis = editor.GetSemanticAnalysis();

            // The whole document is formatted from the semantic analysis, not only the selection.
            var formattedDocument = formatter.GetFormattedText(semanticAnalysis);

            var indentUpdatedTokens = GetNonPrefixCodeTokens(AstHelper.Tokenize(formattedDocument, (DaxLocale)editor.Locale, false));
            // Different code-token counts would make the index-by-index mapping below point at
            // unrelated tokens, so formatting is refused with an exception rather than a Fail
            // result.
            if (orgTokens.Count != indentUpdatedTokens.Count)
            {
                throw new CannotFormatException(Strings.ParseErrorUnexpected);
            }

            // Each selection edge moves with its token: if that token started at 120 and now
            // starts at 140, a delta of 3 puts the edge at 143.
            return new FormatResult
            {
                Success = true,
                FormattedText = formattedDocument,
                SelectionRange = new Dax.Analyzer.Util.Range(indentUpdatedTokens[formattedNodeIndex].StartIndex + startCharacterDelta, indentUpdatedTokens[formattedNodeEndIndex].StartIndex + endCharacterDelta)
            };
        }

        /// <summary>
        /// Binary search over tokens ordered by position for the first token with StopIndex + 1
        /// &gt;= charIndex, so a token ending just before charIndex still matches. With tokens at
        /// 0..3 and 5..7, charIndex 4 gives index 0 and charIndex 5 gives index 1. A charIndex
        /// beyond every token gives the last index, and an empty list gives -1.
        /// </summary>
        private static int FindNear(IReadOnlyList<IToken> tokens, int charIndex)
        {
            var low = 0;
            var high = tokens.Count - 1;
            while (low <= high)
            {
                var mid = low + (high - low) / 2;

                if (tokens[mid].StopIndex + 1 >= charIndex)
                {
                    // Stops only when the previous token ends before charIndex, which makes mid
                    // the first match and not just any match.
                    if (mid == 0 || tokens[mid - 1].StopIndex < charIndex)
                    {
                        return mid;
                    }

                    high = mid - 1;
                }
                else
                {
                    low = mid + 1;
                }
            }

            return tokens.Count - 1;
        }

        /// <summary>
        /// Uses the indexed Where overload because IsPrefix needs the token's position in the full
        /// list to look ahead.
        /// </summary>
        public static List<IToken> GetNonPrefixCodeTokens(IReadOnlyList<IToken> allTokens)
        {
            return allTokens.Where((t, i) => !t.IsWhitespace() && !t.IsComment() && !IsPrefix(allTokens, i)).ToList();
        }

        /// <summary>
        /// A token counts as a prefix when it may be a table name and the next non-whitespace token
        /// is a column reference, as Sales in Sales[Amount].
        /// </summary>
        private static bool IsPrefix(IReadOnlyList<IToken> tokens, int index)
        {
            return DaxParserHelper.IsMaybeTableRef(tokens[index]) &&
                DaxParserHelper.GetNextNonWhitespace(tokens, index).Type == ColumnRefToken;
        }

        public static bool IsOpener(this IToken token)
        {
            return token.Type == ParenOpenToken || token.Type == CurlyOpenToken;
        }

        public static bool IsCloser(this IToken token)
        {
            return token.Type == ParenCloseToken ||
                    token.Type == CurlyCloseToken;
        }

        /// <summary>
        /// True when other is the counterpart brace of token, such as ) for (; types that are not
        /// braces map to -1.
        /// </summary>
        public static bool IsAnti(this IToken token, IToken other)
        {
            return AntiType(token.Type) == other.Type;
        }

        /// <summary>
        /// Maps each parenthesis and curly brace type to its counterpart, and any other type to -1.
        /// </summary>
        private static int AntiType(int braceType)
        {
            switch (braceType)
            {
                case ParenCloseToken:
                    return ParenOpenToken;

                case ParenOpenToken:
                    return ParenCloseToken;
            }

            switch (braceType)
            {
                case CurlyCloseToken:
                    return CurlyOpenToken;

                case CurlyOpenToken:
                    return CurlyCloseToken;
            }

            return -1;
        }

        /// <summary>
        /// Search the matching brace based on the Antitype, forward for an opener and backward for a closer.
        /// </summary>
        private static IToken FindMatchingBraceToken(IReadOnlyList<IToken> tokens, int searchFromIndex, int startType)
        {
            var anti = AntiType(startType);

            // Openers search forward and every other type searches backward, so a closer finds its
            // opener. A type that is not a brace has anti -1, never matches, and ends with
            // NotFoundToken.
            var stepIndex = startType == ParenOpenToken || startType == CurlyOpenToken ? 1 : -1;

            var searchIndex = searchFromIndex + stepIndex;

            // Depth counter that starts at 1 for the brace itself. Same-type braces go one level
            // deeper and counterpart braces close a level; depth 0 is the match. In ( ( ) )
            // searched from index 0 the depth goes 2, 1, 0 and the match is index 3.
            var closerIndex = 1;

            while (searchIndex >= 0 && searchIndex < tokens.Count)
            {
                var searchToken = tokens[searchIndex];

                if (searchToken.Type == startType)
                {
                    closerIndex++;
                }

                if (searchToken.Type == anti)
                {
                    closerIndex--;

                    if (closerIndex == 0)
                    {
                        return searchToken;
                    }
                }

                searchIndex += stepIndex;
            }

            return DaxParserHelper.NotFoundToken.Instance;
        }

        private static IToken FindOpeningBrace(IReadOnlyList<IToken> tokens, IToken searchFrom)
        {
            // Walks backward from the token before searchFrom with separate depth counters for
            // parentheses and curly braces, each starting at 1, and returns the first opener of
            // either kind left unmatched. In { ( x ) , the ) and ( cancel out, then { drops the
            // curly count to 0 and is returned.
            var searchIndex = searchFrom.TokenIndex - 1;
            var closerIndex = 1;
            var parenthCount = 1;

            while (searchIndex >= 0 && searchIndex < tokens.Count)
            {
                var searchToken = tokens[searchIndex];
                switch (searchToken.Type)
                {
                    case CurlyCloseToken:
                        parenthCount++;
                        break;
                    case CurlyOpenToken:
                        parenthCount--;
                        break;
                    case ParenCloseToken:
                        closerIndex++;
                        break;
                    case ParenOpenToken:
                        closerIndex--;
                        break;
                }

                if (closerIndex == 0 || parenthCount == 0)
                {
                    return searchToken;
                }

                searchIndex--;
            }

            // Returned when the position is inside no brace; callers treat a negative TokenIndex
            // as not found.
            return DaxParserHelper.NotFoundToken.Instance;
        }

        private static IToken FindMatchingBraceToken(IReadOnlyList<IToken> tokens, IToken token)
        {
            // Searches from the token's own TokenIndex, so tokens must be the full list that index
            // refers to.
            return FindMatchingBraceToken(tokens, token.TokenIndex, token.Type);
        }

        public static string GetRef(this Table table, IDaxFormattingOptions formattingOptions)
        {
            // The table part is quoted according to AlwaysQuoteTables.
            return GetTableRef(table.Name, formattingOptions.AlwaysQuoteTables);
        }

        public static string GetRef(this DaxColumn column)
        {
            return GetRef(column, DaxFormattingOptions.Default);
        }

        public static string GetTableRef(this DaxColumn column, bool alwaysQuote)
        {
            return GetTableRef(column.TableName, alwaysQuote);
        }

        public static string GetRef(this Calendar calendar, bool alwaysQuote)
        {
            return GetTableRef(calendar.Name, alwaysQuote);
        }

        /// <summary>
        /// A null options argument falls back to DaxFormattingOptions.Default.
        /// </summary>
        public static string GetRef(this Calendar calendar, IDaxFormattingOptions formattingOptions = null)
        {
            formattingOptions = formattingOptions ?? DaxFormattingOptions.Default;

            return GetTableRef(calendar.Name, formattingOptions);
        }

        public static string GetRef(this DaxColumn column, IDaxFormattingOptions formattingOptions = null)
        {
            // Extension columns without an extension table name are written as a bare [Name]
            // unless AlwaysPrefixExtensionColumns is set. Closing brackets in the name are
            // doubled, so A]B becomes [A]]B].
            formattingOptions = formattingOptions ?? DaxFormattingOptions.Default;

            // Expected format: 'MEASURES'[Calculated]
            return (column.IsExtensionColumn && string.IsNullOrEmpty(column.ExtensionColumnTableName) && !formattingOptions.AlwaysPrefixExtensionColumns ? "" : GetTableRef(column.TableName, formattingOptions.AlwaysQuoteTables)) + "[" + column.Name.Replace("]", "]]") + "]";
        }

        public static string GetDisplayRef(this DaxColumn column, IDaxFormattingOptions formattingOptions = null)
        {
            // Display form with raw table and column names and no quoting or bracket escaping, so
            // names that contain quotes, spaces or brackets can give text that does not parse as
            // DAX.
            formattingOptions = formattingOptions ?? DaxFormattingOptions.Default;

            // Expected format: 'MEASURES'[Calculated]
            return (column.IsExtensionColumn && string.IsNullOrEmpty(column.ExtensionColumnTableName) && !formattingOptions.AlwaysPrefixExtensionColumns ? "" : (column.TableName)) + "[" + column.Name + "]";
        }

        public static string GetRef(this Measure measure, ReferenceType refType = ReferenceType.Default)
        {
            // Status, Trend and Goal select derived names of the form [_Name Suffix], so measure
            // Sales with Status gives [_Sales Status]; the default gives [Sales]. Every form
            // doubles closing brackets.
            var refName = refType switch
            {
                ReferenceType.Status => "[_" + measure.Name.Replace("]", "]]") + " Status]",
                ReferenceType.Trend => "[_" + measure.Name.Replace("]", "]]") + " Trend]",
                ReferenceType.Goal => "[_" + measure.Name.Replace("]", "]]") + " Goal]",
                _ => "[" + measure.Name.Replace("]", "]]") + "]",
            };
            return refName;
        }

        public static string GetRef(this Measure measure, bool fullyQualified, IDaxFormattingOptions formattingOptions, ReferenceType refType = ReferenceType.Default)
        {
            // The table prefix is added only when fullyQualified is set, and a null table
            // reference becomes empty.
            string tableRef = !fullyQualified ? "" : (measure.Table.GetRef(formattingOptions) ?? "");

            return tableRef + measure.GetRef(refType);
        }

        public static string GetRef(this Microsoft.AnalysisServices.Tabular.Column column, IDaxFormattingOptions formattingOptions)
        {
            // The table part follows AlwaysQuoteTables, and the column name is bracketed with ]
            // doubled.
            return GetTableRef(column.Table.Name, formattingOptions.AlwaysQuoteTables) + "[" + column.Name.Replace("]", "]]") + "]";
        }

        public static string GetRef(this Microsoft.AnalysisServices.Tabular.Column column)
        {
            // Without options the table name is always quoted, as in 'Sales'[Amount].
            return GetTableRef(column.Table.Name, true) + "[" + column.Name.Replace("]", "]]") + "]";
        }

        public static string GetDisplayRef(this Microsoft.AnalysisServices.Tabular.Column column, IDaxFormattingOptions formattingOptions)
        {
            // Display form with raw names and no quoting or escaping.
            return (column.Table.Name) + "[" + column.Name + "]";
        }
        public static string GetDisplayRef(this Microsoft.AnalysisServices.Tabular.Column column)
        {
            return (column.Table.Name) + "[" + column.Name + "]";
        }

        public static string GetRef(this Table table, bool alwaysQuote)
        {
            return GetTableRef(table.Name, alwaysQuote);
        }

        public static string GetTableRef(string unquotedTableName, IDaxFormattingOptions formattingOptions)
        {
            return FormattingUtil.GetTableRef(unquotedTableName, formattingOptions.AlwaysQuoteTables);
        }

        public static string GetTableRef(string unquotedTableName, bool alwaysQuote)
        {
            // A null or empty name gives '', the quoted empty table name.
            if (string.IsNullOrEmpty(unquotedTableName))
            {
                return "''";
            }

            // Always quote means: Single quote with escaping
            var quoted = "'" + unquotedTableName.Replace("'", "''") + "'";

            // Single quotes inside the name are doubled, so O'Brien becomes 'O''Brien'.
            if (alwaysQuote)
            {
                return quoted;
            }

            // Without forced quoting, the quoted form is still used for any name that
            // DaxMetadata.IsValidUnquotedTableName rejects; otherwise the bare name is returned.
            if (!DaxMetadata.IsValidUnquotedTableName(unquotedTableName))
            {
                return quoted;
            }

            return unquotedTableName;
        }

        public static void ApplyAutoFormat(IDaxEditor editor, IAutoFormatSettings autoFormatSettings, char added)
        {
            // Called after a character is typed, with that character in added. Tokens, caret and
            // current line are captured before any edit, and later steps still use offsets and
            // token indices from that captured list after earlier steps have changed the text.
            var formattingOptions = editor.DaxFormattingOptions;
            var formatter = new TextFormatter(editor, autoFormatSettings, editor.DaxFormattingOptions.LongFormatMaxChars);
            var orgTokens = editor.Tokens;
            var orgPos = editor.Position;
            var orgLineIndex = editor.LineFromPosition(orgPos);
            var orgLine = editor.GetLine(orgLineIndex);

            // Nothing to do on an empty document.
            if (orgTokens.Count == 0)
            {
                return;
            }

            // The token at orgPos - 1 covers the character just typed. When that token is
            // whitespace and the token before it ends exactly at orgPos - 1, the earlier token is
            // used instead.
            var cursorToken = orgTokens.GetTokenAtPos(orgPos - 1);
            if (cursorToken.IsWhitespace() && cursorToken.TokenIndex > 0 &&
                orgTokens[cursorToken.TokenIndex - 1].StopIndex == orgPos - 1)
            {
                cursorToken = orgTokens[cursorToken.TokenIndex - 1];
            }

            var prevToken = cursorToken.GetPrev(orgTokens);
            // True when prevToken ends at or after the start of the caret's line.
            var isPrevOnSameLine = prevToken.StopIndex >= orgLine.Position;

            // Casing correction runs before any layout change.
            CorrectCasings(editor, formattingOptions, autoFormatSettings, added, prevToken, cursorToken, orgTokens);

            // Replace space between 'function name' and open paren '('
            if (formattingOptions.SpaceAfterFunction && added == '(' && prevToken.IsFunction() && isPrevOnSameLine)
            {
                // Reached only with SpaceAfterFunction on, so the gap between the function name
                // and the typed ( becomes one space; an empty gap is replaced too, so SUM( becomes
                // SUM (.
                editor.ReplaceRange(prevToken.StopIndex + 1, orgPos - 1, formattingOptions.SpaceAfterFunction ? " " : "");
            }

            if (autoFormatSettings.AutoFormatOnClose)
            {
                // Unconditionally format on closing brace
                if (added == '}' || added == ')')
                {
                    // The closer just typed is cursorToken, and a backward search over the
                    // original tokens finds its opener.
                    var openerToken = FindMatchingBraceToken(orgTokens, cursorToken);
                    if (openerToken.TokenIndex >= 0)
                    {
                        var firstLine = openerToken.Line;
                        var lastLine = cursorToken.Line;
                        var opener = openerToken.GetPrev(orgTokens);
                        // When a function name sits just before the opener on the same line,
                        // formatting starts at the function so that SUM( ... ) is reformatted as a
                        // whole.
                        var startToken = opener.TokenIndex >= 0 && opener.IsFunction() && opener.Line == openerToken.Line ? opener : openerToken;
                        if (firstLine == lastLine)
                        {

                            // Single-line span: the tokens from startToken to the closer are
                            // reformatted and replace the text up to the caret, and the caret
                            // moves to the position the formatter returned.
                            var replaceWith = formatter.GetFormattedLine(startToken.TokenIndex, cursorToken.TokenIndex, orgPos, out int newPos);
                            editor.ReplaceRange(startToken.StartIndex, orgPos, replaceWith);
                            editor.Position = newPos;
                        }
                        else
                        {
                            // Multi-line span: checks whether code follows the opener on its line
                            // and whether code precedes the closer on its line.
                            var isOpenerLineNotEmpty = openerToken.GetNext(orgTokens).Line == openerToken.Line;
                            var isCursorLineNotEmpty = cursorToken.GetPrev(orgTokens).Line == cursorToken.Line;

                            var newLinesInserted = 0;
                            if (isOpenerLineNotEmpty)
                            {
                                // Breaks the line right after the opener. This shifts the closer's
                                // offset by one, which newLinesInserted carries into the next
                                // insertion, and lastLine grows with each inserted break.
                                editor.ReplaceRange(openerToken.StartIndex + 1, openerToken.StartIndex + 1, "\n", false);
                                newLinesInserted++;
                                lastLine++;
                            }

                            if (isCursorLineNotEmpty)
                            {
                                editor.ReplaceRange(cursorToken.StartIndex + newLinesInserted, cursorToken.StartIndex + newLinesInserted, "\n", false);
                                lastLine++;
                            }

                            if (isOpenerLineNotEmpty || isCursorLineNotEmpty)
                            {
                                // Re-tokenizes after the inserted breaks so the line lookups below
                                // see the new lines.
                                editor.Tokenize();
                            }

                            var indentLevel = editor.GetIndent(openerToken.Line);

                            var subIndentLevel = 0;
                            var prevDelta = 0;
                            var prevCut = false;
                            // Lines are reformatted bottom-up so that replacing one line does not
                            // move the offsets of the lines above it that are still to be
                            // processed.
                            for (var lineIndex = lastLine; lineIndex >= firstLine; lineIndex--)
                            {
                                var line = editor.GetLine(lineIndex);
                                var tokenIndex = editor.GetTokenIndexAtPos(line.Position);
                                var lastTokenIndex = editor.GetTokenIndexAtPos(line.EndPosition - 1);
                                var replaceFrom = line.Position;
                                var replaceTo = line.EndPosition;
                                // Each line gets its break back except the document's last line
                                // and a line whose end was cut for the line below.
                                var newLineBreak = line.Index != editor.LineCount - 1 && !prevCut;

                                // When the line below took over this line's end, this line's last
                                // token is dropped and the replacement stops at the end of the
                                // token before it; a line whose last token index is 0 is skipped.
                                if (prevCut)
                                {
                                    if (lastTokenIndex == 0)
                                    {
                                        continue;
                                    }

                                    lastTokenIndex--;
                                    replaceTo = orgTokens[lastTokenIndex].StopIndex + 1;
                                }

                                var replaceWith = formatter.GetFormattedLine(tokenIndex, lastTokenIndex, orgPos, out int _).Trim();

                                var numberOfNewLines = replaceWith.Count(c => c.Equals('\n'));
                                // A formatted line holding n line breaks skips n lines upward, or
                                // n - 1 when the token before the line's first token is on that
                                // same line. The replacement then starts at the first token
                                // instead of the line start, and prevCut tells the next, upper
                                // line to give up its last token.
                                if (numberOfNewLines > 0)
                                {
                                    var firstTokenOnLine = orgTokens[tokenIndex];
                                    var prevOnSameLine = firstTokenOnLine.GetPrev(orgTokens);
                                    var commaOnPrevLine = prevOnSameLine != null && prevOnSameLine.Line == firstTokenOnLine.Line;
                                    var correctedNumberOfNewLine = commaOnPrevLine ? numberOfNewLines - 1 : numberOfNewLines;

                                    lineIndex -= correctedNumberOfNewLine;

                                    replaceFrom = orgTokens[tokenIndex].StartIndex;
                                    prevCut = commaOnPrevLine;
                                }
                                else
                                {
                                    prevCut = false;
                                }

                                replaceWith += newLineBreak ? "\n" : string.Empty;
                                editor.ReplaceRange(replaceFrom, replaceTo, replaceWith, false);
                            }

                            // The bottom-up replacements changed line offsets, so the editor is
                            // tokenized again before indents are set.
                            editor.Tokenize(); // need to recalc line offset

                            // Top-down pass in which each line's net brace count (+1 per opener,
                            // -1 per closer) sets its nesting. A line after one that opened more
                            // than it closed goes one level deeper, and a line that closes more
                            // than it opens goes back one level. With width 4 and opener-line
                            // indent 4, the lines SUM(, x and ) get 4, 8 and 4.
                            for (var lineIndex = firstLine; lineIndex <= lastLine; lineIndex++)
                            {
                                var delta = editor.Tokens
                                    .Where(t => t.Line == lineIndex && (t.IsOpener() || t.IsCloser()))
                                    .Aggregate(0, (v, t) => v + (t.IsOpener() ? 1 : -1));

                                if (prevDelta > 0)
                                {
                                    subIndentLevel++;
                                }

                                if ((delta < 0) && (subIndentLevel > 0))
                                {
                                    subIndentLevel--;
                                }

                                // The indent is the opener line's indent from editor.GetIndent,
                                // with IndentWidth added for each nesting level.
                                var lineIndent = indentLevel + formattingOptions.IndentWidth * subIndentLevel;

                                editor.SetIndent(lineIndex, lineIndent, formattingOptions);
                                prevDelta = delta;
                            }

                            //Set position at next new line if it's the last line otherwise before newline
                            editor.Position = editor.GetLine(lastLine).EndPosition - (lastLine != editor.LineCount - 1 ? 1 : 0);
                        }
                    }
                }
            }

            if (autoFormatSettings.AutoIndentNewline && added == '\n')
            {
                // Enter was pressed, and the nearest unclosed brace before the caret decides the
                // new line's indent.
                var openBrace = FindOpeningBrace(orgTokens, cursorToken);
                if (openBrace.TokenIndex >= 0)
                {
                    // If auto closing brace (e.g. ')' directly after '(' or '}' after '{') 
                    // We move the cursor to right after the opener and insert a new-line
                    var closeBrace = FindMatchingBraceToken(orgTokens, openBrace);
                    var openerLineIndent = editor.GetIndent(openBrace.Line);
                    // Directly below the opener the new line goes one IndentWidth deeper than the
                    // opener's line; further down it copies the indent of the line above.
                    var lineIndent = orgLine.Index == openBrace.Line + 1 ? openerLineIndent + formattingOptions.IndentWidth : editor.GetIndent(orgLine.Index - 1); // Default with just adding "+ 1" as an regular "Auto Indentation" would be

                    // A closer on the line right after the opener means Enter split a pair such as
                    // SUM(|). A second break is inserted before the closer and its new line gets
                    // the opener's indent, so the caret line sits indented between SUM( and a ) on
                    // its own line.
                    if (closeBrace != null && closeBrace.Line == openBrace.Line + 1)
                    {
                        var prevToCloseBrace = closeBrace.GetPrev(orgTokens);
                        // The break starts at the caret or after the last token before the closer,
                        // whichever is later, so the replaced range covers only the whitespace in
                        // front of the closer.
                        var position = orgPos > prevToCloseBrace.StopIndex + 1 ? orgPos : prevToCloseBrace.StopIndex + 1; //Check if invisible comma
                        editor.ReplaceRange(position, closeBrace.StartIndex, "\n", false);
                        editor.SetIndent(closeBrace.Line + 1, openerLineIndent, formattingOptions);
                    }

                    // The line is read again because the insertion above can change its extent,
                    // and the caret then goes right after the new indent.
                    orgLine = editor.GetLine(orgLineIndex);
                    editor.SetIndent(orgLineIndex, lineIndent, formattingOptions);
                    editor.Position = orgLine.Position +
                                      GetIndentC(lineIndent, formattingOptions).Length;
                }
                else
                {
                    // Outside any brace, the code token before the caret chooses the rule.
                    var prevCodeToken = cursorToken.GetPrev(orgTokens);

                    // After RETURN the next line is indented one IndentWidth deeper than the
                    // RETURN line.
                    if (prevCodeToken.Type == ReturnKeywordToken)
                    {
                        // Indent after the keyword
                        var lineIndent = editor.GetIndent(prevCodeToken.Line) + formattingOptions.IndentWidth;
                        orgLine = editor.GetLine(orgLineIndex);
                        editor.SetIndent(orgLineIndex, lineIndent, formattingOptions);
                        editor.Position = orgLine.Position +
                                          GetIndentC(lineIndent, formattingOptions).Length;
                    }
                    else if (prevCodeToken.Type == LineCommentToken)
                    {
                        var prevOnCommentLine = prevCodeToken.GetPrev(orgTokens);
                        var prevOnPrevOnCommentLine = prevOnCommentLine.GetPrev(orgTokens);
                        // A line that ends in a comment after VAR name indents the next line one
                        // IndentWidth deeper than that line; after any other comment the indent is
                        // left as it is.
                        if (prevOnCommentLine.Type == IdentifierToken && prevOnPrevOnCommentLine.Type == VarKeywordToken)
                        {
                            // Special case for a variable name followed by a comment
                            var lineIndent = editor.GetIndent(prevOnCommentLine.Line) + formattingOptions.IndentWidth;
                            orgLine = editor.GetLine(orgLineIndex);
                            editor.SetIndent(orgLineIndex, lineIndent, formattingOptions);
                            editor.Position = orgLine.Position + GetIndentC(lineIndent, formattingOptions).Length;
                        }
                    }
                    else if (orgLineIndex > 0)
                    {
                        // Just enter next line with indentation equal to the previous line
                        var lineIndent = editor.GetIndent(orgLineIndex - 1);
                        editor.SetIndent(orgLineIndex, lineIndent, formattingOptions);
                        editor.Position = orgLine.Position +
                                          GetIndentC(lineIndent, formattingOptions).Length;
                    }
                }
            }

            // Only do the auto indentation on a space if the prev token is the first on its line
            if (autoFormatSettings.AutoIndentNewline && added == ' ' && (prevToken.Type == VarKeywordToken || prevToken.Type == ReturnKeywordToken) &&
                (prevToken.IsFirstOnLine(orgTokens) &&
                 prevToken.IsPrevOfType(orgTokens, VarKeywordToken, ReturnKeywordToken, out var prevOfOnSameLine)) &&
                !IsExpressionOpener(orgTokens.GetPrevNonWhitespace(prevToken.TokenIndex), orgTokens, editor.Position))
            {
                // Aligns a VAR or RETURN that starts its line with the indent of the earlier VAR
                // or RETURN that IsPrevOfType reports, as when RETURN is typed after a block of
                // VARs. This is skipped when the token before the keyword opens an expression,
                // such as ( or a comma.
                editor.SetIndent(prevToken.Line, editor.GetIndent(prevOfOnSameLine.Line), formattingOptions);
            }
        }

        public static bool IsExpressionOpener(this IToken token, IReadOnlyList<IToken> tokens, int cursorPos)
        {
            // Operators are treated like the start of input, so whatever follows them begins a new
            // expression.
            if (token.Type == TokenConstants.EOF || token.IsOperator())
            {
                // Beginning of input is always an expression opener
                return true;
            }

            switch (token.Type)
            {
                case CurlyOpenToken:
                case ParenOpenToken:
                case CommaToken:
                case InKeywordToken:
                case NotKeywordToken:
                    return true;
                case ColumnRefToken:
                    return true;
                case EvaluateKeywordToken:
                case MeasureKeywordToken:
                case ColumnKeywordToken:
                case TableKeywordToken:
                case StartKeywordToken:
                case AtKeywordToken:
                case ReturnKeywordToken:
                    // Statement keywords count only when the cursor is beyond the character right
                    // after them: RETURN at 10..15 gives true with the cursor at 17 and false at
                    // 16.
                    return token.StopIndex + 1 < cursorPos;
                case ByKeywordToken:
                    // BY opens an expression only as part of ORDER BY.
                    return token.GetPrev(tokens).Type == OrderKeywordToken;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Fixes the spelling of what was just typed, choosing one of three branches from the typed
        /// character and the tokens around the caret.
        /// </summary>
        static void CorrectCasings(IDaxEditor editor, IDaxFormattingOptions formattingOptions, IAutoFormatSettings autoFormatSettings, char added, IToken prevToken, IToken cursorToken, IReadOnlyList<IToken> orgTokens)
        {
            // In DDL mode, DDL keywords count as keywords as well.
            var wasPrevKeyword = prevToken.IsKeyword(orgTokens) || (editor.Mode == DaxEditMode.DDL && prevToken.IsDdlKeyword(orgTokens));
            var correctKeywordFunctionCasing = autoFormatSettings.CorrectKeywordFunctionCasing;
            // Keyword and function casing is corrected only when ( follows a function, or a
            // separator (space, tab, newline, parenthesis or comma) follows a keyword; otherwise
            // the flag is switched off for this call.
            if (correctKeywordFunctionCasing &&
                !(prevToken.IsFunction() && added == '(') &&
                !(wasPrevKeyword && (added == ' ' || added == '\t' || added == '\n' ||
                                    added == '(' || added == ')' || added == ',')))
            {
                correctKeywordFunctionCasing = false;
            }

            // The keyword or function token is rewritten with the name GetTokenName returns,
            // unless the caret token is a column or measure reference.
            if (correctKeywordFunctionCasing && !cursorToken.IsColumnOrMeasureRef())
            {
                editor.ReplaceRange(prevToken.StartIndex, prevToken.StopIndex + 1, prevToken.GetTokenName(autoFormatSettings));
            }
            else if (autoFormatSettings.CorrectObjectCasing && // Validate table casing
                (added == '[' || added == '\'' || added == ' ' || added == '\t' || added == '\n'
                    || added == ')' || cursorToken.IsOperator() || cursorToken.Type == CommaToken)) //Support for: Sum(_some text|)
            {
                // The cursor pos and cursor token may be the same, if the cursor is adjacent to the cursor token
                var tokenToReplace = added == '\'' && cursorToken.Type == QuotedTableToken ?
                    cursorToken : prevToken;
                // A quoted table closed by the typed quote, or a bare name followed by a
                // delimiter, is looked up in the model's tables by its text.
                var table = editor.Model.Tables.Find(tokenToReplace.Text);
                // Replaced with the model's table reference only when prevToken may be a table, a
                // table matched and prevToken was not a keyword; a quoted token is kept quoted.
                if (prevToken.IsMaybeTableRef() && table != null && !wasPrevKeyword)
                {
                    var objectRef = tokenToReplace.Type == QuotedTableToken ?
                        table.GetRef(true) : table.GetRef(formattingOptions);
                    editor.ReplaceRange(tokenToReplace.StartIndex, tokenToReplace.StopIndex + 1, objectRef);
                }
                else if (!(added == '[' || added == '\'' || tokenToReplace.Type != IdentifierToken))
                {
                    // Otherwise an identifier is compared case-insensitively with earlier VAR
                    // declarations, walking back from the caret, and takes the spelling of the
                    // nearest one: after VAR TotalSales, typing totalsales followed by a space
                    // gives TotalSales.
                    for (int i = cursorToken.TokenIndex - 1; i >= 0; i--)
                    {
                        if (orgTokens[i].Type == IdentifierToken && orgTokens.GetPrevNonWhitespace(i).Type == VarKeywordToken && DaxObjectNameComparison.EqualsI(orgTokens[i].Text, prevToken.Text))
                        {
                            editor.ReplaceRange(tokenToReplace.StartIndex, tokenToReplace.StopIndex + 1, orgTokens[i].Text);
                            break;
                        }
                    }
                }
            }
            else if ((autoFormatSettings.CorrectObjectCasing || autoFormatSettings.FixQualifiers) && (added == ']' && cursorToken.Type == ColumnRefToken)) // Validate Table[Column] objects
            {
                // Typing the ] that closes a column reference. With a table before it, the pair is
                // checked against that table's columns and then its measures; without one, against
                // the edited object's table and then every measure.
                if (prevToken.IsMaybeTableRef())
                {
                    // OK, so the previous is a table
                    var table = editor.Model.Tables.Find(prevToken.Text);

                    if (table != null)
                    {
                        // With CorrectObjectCasing the table is written with the model's spelling;
                        // without it the typed text is kept but re-quoted, with quoting forced for
                        // a quoted token.
                        var tableRef = prevToken.Type == QuotedTableToken ?
                            (autoFormatSettings.CorrectObjectCasing ? table.GetRef(true) : FormattingUtil.GetTableRef(prevToken.Text, true)) :
                            (autoFormatSettings.CorrectObjectCasing ? table.GetRef(formattingOptions) : FormattingUtil.GetTableRef(prevToken.Text, false));
                        var column = table.Columns.Find(cursorToken.Text);

                        if (column != null)
                        {
                            if (autoFormatSettings.CorrectObjectCasing)
                            {
                                // Table and column are both rewritten with the model's spelling,
                                // and ] in the column name is doubled.
                                editor.ReplaceRange(prevToken.StartIndex, cursorToken.StopIndex + 1, tableRef + "[" + column.Name.Replace("]", "]]") + "]");
                            }
                        }
                        else
                        {
                            var prevOfPrev = prevToken.GetPrev(orgTokens);
                            // Skipped after the MEASURE keyword, where Table[Name] defines a
                            // measure rather than referring to one.
                            if (prevOfPrev.Type != MeasureKeywordToken)
                            {
                                var pbiMeasure = table.Measures.Find(cursorToken.Text);

                                if (pbiMeasure != null)
                                {
                                    if (autoFormatSettings.CorrectObjectCasing)
                                    {
                                        // FixQualifiers drops the table from a measure reference,
                                        // so Sales[Total] becomes [Total]; without it the table is
                                        // kept.
                                        editor.ReplaceRange(prevToken.StartIndex, cursorToken.StopIndex + 1, (autoFormatSettings.FixQualifiers ? "" : tableRef) + "[" + pbiMeasure.Name.Replace("]", "]]") + "]");
                                    }
                                    else if (autoFormatSettings.FixQualifiers)
                                    {
                                        // With only FixQualifiers set, the table token is deleted
                                        // and the typed measure name is left as it is.
                                        editor.ReplaceRange(prevToken.StartIndex, prevToken.StopIndex + 1, "");
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Look for the column in the table of the edited object
                    var anyTable = (editor.Object?.TomObject is Microsoft.AnalysisServices.Tabular.CalculatedColumn calcColumn &&
                        calcColumn.Table.Columns.ContainsName(cursorToken.Text)) ? calcColumn.Table :
                        (editor.Object?.TomObject is Measure measure && measure.Table.Columns.ContainsName(cursorToken.Text)) ?
                            measure.Table : null;

                    // anyTable is the table of the calculated column or measure being edited, and
                    // it is found only when that table has a column with the typed name.
                    if (anyTable != null)
                    {
                        // Indexing by name happens only after ContainsName confirmed that the
                        // column exists.
                        var anyColumn = anyTable.Columns[cursorToken.Text];
                        if (autoFormatSettings.CorrectObjectCasing)
                        {
                            // FixQualifiers adds the table to an unqualified column, the reverse
                            // of what it does for measures.
                            editor.ReplaceRange(cursorToken.StartIndex, cursorToken.StopIndex + 1, (autoFormatSettings.FixQualifiers ? anyTable.GetRef(formattingOptions) : "") + "[" + anyColumn.Name.Replace("]", "]]") + "]");
                        }
                        else if (autoFormatSettings.FixQualifiers)
                        {
                            // Without casing correction, only the table reference is inserted in
                            // front of the column.
                            editor.ReplaceRange(cursorToken.StartIndex, cursorToken.StartIndex, anyTable.GetRef(formattingOptions));
                        }
                    }
                    else if (autoFormatSettings.CorrectObjectCasing)
                    {
                        // Iterate through measures and compare with current text
                        foreach (var table2 in editor.Model.Tables)
                        {
                            // Measures are searched table by table, and the first match wins.
                            var pbiMeasure2 = table2.Measures.Find(cursorToken.Text);

                            if (pbiMeasure2 != null)
                            {
                                editor.ReplaceRange(cursorToken.StartIndex, cursorToken.StopIndex + 1, "[" + pbiMeasure2.Name.Replace("]", "]]") + "]");
                                break;
                            }
                        }
                    }
                }
            }
        }
    }        
}
