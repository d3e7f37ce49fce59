/*
 * Turns lexer tokens back into DAX text. The single-token GetDax restores the quotes, brackets and
 * escapes that the token text lacks, and applies the configured keyword or function casing.
 * GetDaxInternal drops whitespace tokens and rejoins the rest with its own spacing rules, calling
 * the single-token form for each one. The public list overloads first filter out comments or cut a
 * character range down to token indices, then pass the tokens to GetDaxInternal, so every
 * multi-token path shares the same spacing and casing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;
using SydeLor.Configuration;
using SydeLor.Utilities;

#nullable disable

namespace SydeLor;

[System.ComponentModel.Localizable(false)]
public static class TokenExtensions
{
    /// <summary>
    /// isKeyword and isFunction carry context from the caller: isFunction false with isKeyword not
    /// true keeps the text as typed, isKeyword true skips the function lookup, and null for both
    /// lets the token's own lookup decide.
    /// </summary>
    public static string GetDax(this IToken token,
                                IAutoFormatSettings casingSettings,
                                bool? isKeyword = null,
                                bool? isFunction = null)
    {
        switch (token.Type)
        {
            case DaxLexer.TOKEN_DATETIME:
                // Embedded double quotes are doubled, so the text a"b comes out as dt"a""b".
                return "dt\"" + token.Text.Replace("\"", "\"\"") + "\"";
            case DaxLexer.TOKEN_STRING:
                return "\"" + token.Text.Replace("\"", "\"\"") + "\"";
            case DaxLexer.TOKEN_COMMENT_MULTILINE:
                return token.Text;
            case DaxLexer.TOKEN_SINGLEQUOTED_IDENTIFIER:
                return "'" + token.Text.Replace("'", "''") + "'";
            case DaxLexer.TOKEN_BRACKETED_IDENTIFIER:
                return "[" + token.Text.Replace("]", "]]") + "]";
            // These three cases add only the opening delimiter and do no escaping, so the result
            // has no closing delimiter.
            case DaxLexer.STATE_BRACKETED_IDENTIFIER:
                return "[" + token.Text;
            case DaxLexer.STATE_DOUBLEQUOTED_STRING:
                return "\"" + token.Text;
            case DaxLexer.STATE_SINGLEQUOTED_IDENTIFIER:
                return "'" + token.Text;
            case DaxLexer.TOKEN_COMMENT:
                return token.Text;     
            case DaxLexer.TOKEN_COMMENT_INLINE:
                return token.Text;
            case DaxLexer.TOKEN_DIVIDE:
            case DaxLexer.TOKEN_MULTIPLY:
                return token.Text;
            default:
                if (token.IsOperator())
                {
                    return token.Text;
                }

                if (isFunction is false && isKeyword is not true)
                {
                    return token.Text;
                }

                // A token that resolves to a function gets function casing ahead of keyword casing
                // unless isKeyword is true; null counts as false here.
                if (casingSettings.CorrectKeywordFunctionCasing && Dax.Analyzer.DaxFunctionExtensions.TryGetFunction(token, out var function) && !isKeyword.GetValueOrDefault())
                {
                    return TokenHelpers.GetTokenName(function, casingSettings.FunctionsCasing);
                }
                else if (casingSettings.CorrectKeywordFunctionCasing && token.IsKeyword())
                {
                    return TokenHelpers.GetTokenName(token.Type, casingSettings.KeywordsCasing);
                }

                return token.Text;
        }
    }

    /// <summary>
    /// The token as DAX. With capitalize, keyword and function casing is corrected as the settings
    /// say; without, the name is written as typed. With skipSpace, surrounding blanks are dropped.
    /// </summary>
    public static string GetDax(this IToken token, IAutoFormatSettings casingSettings, bool capitalize, bool skipSpace)
    {
        var dax = token.GetDax(casingSettings, isKeyword: capitalize ? null : false, isFunction: capitalize ? null : false);
        return skipSpace ? dax.Trim() : dax;
    }

    public static int GetLength(this IToken token)
    {
        // StopIndex is inclusive, so a token spanning 4 to 6 has length 3.
        return token.StopIndex - token.StartIndex + 1;
    }

    private static string GetDaxInternal(this IEnumerable<IToken> tokens, IAutoFormatSettings casingSettings)
    {
        var Result = new StringBuilder();

        // Whitespace tokens are dropped and spacing is rebuilt below, so the input's own layout is
        // not kept.
        var listTokens = tokens.Where(t => !t.IsWhitespace()).ToList();
        // Starting true means no space is written before the first token.
        var prevWasFunction = true;

        for (var i = 0; i < listTokens.Count; i++)
        {
            var prevToken = i > 0 ? listTokens[i - 1] : null;
            var token = listTokens[i];

            // A keyword name followed by a function start is not treated as a keyword, and a
            // function name counts as a function only when a function start follows it.
            var isKeyword = token.IsKeyword() && (i == listTokens.Count - 1 || listTokens[i + 1].Type != DaxLexer.TOKEN_FUN_START);
            var isFunction = token.IsFunction() && i < listTokens.Count - 1 && listTokens[i + 1].Type == DaxLexer.TOKEN_FUN_START;

            if (prevWasFunction)
            {
                prevWasFunction = false;
            }
            else if (i > 0)
            {
                if (token.Type == DaxLexer.TOKEN_FUN_START)
                {
                    // A function start right after a function name stays attached, as in SUM(;
                    // after anything else, such as a closing paren, a space is added first.
                    if (prevToken.IsFunction() is false)
                    {
                        Result.Append(" "); // for instance: () [space] ()
                    }
                    prevWasFunction = true;
                }
                else if (token.Type != DaxLexer.TOKEN_CLOSE_PARENS
                    && token.Type != DaxLexer.TOKEN_EVAL_VAR
                    && prevToken.Type != DaxLexer.TOKEN_COMMENT)
                {
                    // No space goes before a closing paren or an EVAL_VAR token, or after a
                    // TOKEN_COMMENT, which already ends in a newline; otherwise a space is added
                    // only next to an operator or keyword, or after a TOKEN_EXCL.
                    if (token.IsOperator() || prevToken.IsOperator() || token.IsKeyword() || prevToken.IsKeyword() || prevToken.Type == DaxLexer.TOKEN_EXCL)
                    {
                        Result.Append(" "); // for instance: x [space] in () --> Or X [space] > Y
                    }
                }
            }

            // Setting the flag here means the next token is written with no space after the
            // opening paren or function start, because the next pass only clears the flag.
            if (token.Type == DaxLexer.TOKEN_OPEN_PARENS || token.Type == DaxLexer.TOKEN_FUN_START)
            {
                prevWasFunction = true;
            }

            Result.Append(listTokens[i].GetDax(casingSettings ?? DaxCodeAssistSettings.Default, isKeyword, isFunction));

            // Each TOKEN_COMMENT is followed by a newline, which is why the spacing step skips the
            // space after it.
            if (token.Type == DaxLexer.TOKEN_COMMENT)
            {
                Result.Append("\n");
            }           
        }
        return Result.ToString();
    }

    public static string GetDax(this IEnumerable<IToken> tokens, IAutoFormatSettings casingSettings = null, bool includeComments = true)
    {
        // Comments are removed before spacing, so the result contains no comment newlines.
        return !includeComments
            ? tokens.Where(t => !t.IsComment()).GetDaxInternal(casingSettings)
            : tokens.GetDaxInternal(casingSettings);
    }

    public static string GetDax(this IReadOnlyList<IToken> tokens, int fromChar, int toChar, IAutoFormatSettings casingSettings = null, bool includeComments = true)
    {
        // Both positions map to token indices, and the slice includes both end tokens; if toIdx is
        // below fromIdx, Take receives zero or less and the result is empty.
        var fromIdx = DaxParserHelper.GetTokenIndexAtPos(tokens, fromChar, false);
        var toIdx = DaxParserHelper.GetTokenIndexAtPos(tokens, toChar, false);

        return tokens
            .Skip(fromIdx)
            .Take(toIdx - fromIdx + 1)
            .GetDax(casingSettings, includeComments);
    }

    public static string GetDax(this IReadOnlyList<IToken> tokens, DaxBaseNode node, IAutoFormatSettings casingSettings = null, bool includeComments = true)
    {
        // Slices the same way as the character-range overload, using the node's FromChar and
        // ToChar.
        var fromIdx = DaxParserHelper.GetTokenIndexAtPos(tokens, node.FromChar, false);
        var toIdx = DaxParserHelper.GetTokenIndexAtPos(tokens, node.ToChar, false);

        return tokens
            .Skip(fromIdx)
            .Take(toIdx - fromIdx + 1)
            .GetDax(casingSettings, includeComments);
    }
}
