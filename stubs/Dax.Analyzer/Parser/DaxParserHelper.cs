// Stands in for the Dax.Analyzer library: helpers over the token lists the DAX lexer produces
// (neighbours, the token at a caret position, token classes).
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Util;

namespace Dax.Analyzer.Parser
{
    public static class DaxParserHelper
    {
        /// <summary>The token returned when none is found: type EOF, no position, empty text.</summary>
        public sealed class NotFoundToken : IToken
        {
            public static IToken Instance { get; } = new NotFoundToken();
            public NotFoundToken() { }
            public string Text => "";
            public int Type => TokenConstants.EOF;
            public int Line => 0;
            public int Column => -1;
            public int Channel => TokenConstants.DefaultChannel;
            public int TokenIndex => -1;
            public int StartIndex => -1;
            public int StopIndex => -2;
            public ITokenSource TokenSource => null;
            public ICharStream InputStream => null;
            public override string ToString() => "<not found>";
        }

        // ---- token classes

        /// <summary>A keyword: a reserved word of the lexer (DEFINE, EVALUATE, VAR, ASC, IN, NOT...).</summary>
        public static bool IsKeyword(IToken token) =>
            token != null && (token.Type >= DaxLexer.DEFINE && token.Type < DaxLexer.TOKEN_DATETIME || token.Type == DaxLexer.IN || token.Type == DaxLexer.NOT);

        /// <summary>A keyword that is not used as a function call (NOT( and ALL( are calls).</summary>
        public static bool IsKeyword(this IToken token, IReadOnlyList<IToken> tokens) =>
            IsKeyword(token) && !(IsFunction(token) && GetNext(token, tokens).Type == DaxLexer.LPAREN);

        /// <summary>The token names a built-in function.</summary>
        public static bool IsFunction(IToken token) => token != null && IsMaybeFunction(token) && !IsStatementKeyword(token) && DaxMetadata.TryGetMetadata(token.Text, out _);

        // DEFINE, EVALUATE, MEASURE, VAR, RETURN...: never a call, even where a function shares the name.
        private static bool IsStatementKeyword(IToken token) => token.Type >= DaxLexer.DEFINE && token.Type <= DaxLexer.VAR;

        /// <summary>The token names a built-in function and is followed by "(".</summary>
        /// <summary>True when the token names the given built-in function.</summary>
        public static bool IsFunction(this IToken token, DaxFunction function) =>
            IsFunction(token) && DaxMetadata.TryGetFunction(token.Text, out var f) && f == function;

        public static bool IsFunction(this IToken token, IReadOnlyList<IToken> tokens) =>
            IsFunction(token) && GetNext(token, tokens).Type == DaxLexer.LPAREN;

        /// <summary>A plain name that could be a function, built-in or user-defined.</summary>
        public static bool IsMaybeFunction(IToken token) => token != null && (token.Type == DaxLexer.ID || IsKeyword(token));

        /// <summary>A quoted table name or an unquoted name that could be a table.</summary>
        public static bool IsMaybeTableRef(this IToken token) => token != null && (token.Type == DaxLexer.TABLE_QUOTED || token.Type == DaxLexer.ID);

        public static bool IsUnquotedIdentifier(IToken token) => token != null && token.Type == DaxLexer.ID;

        /// <summary>A [column] whose previous code token is a table name.</summary>
        public static bool IsFullColumnRef(IToken token, IReadOnlyList<IToken> tokens) =>
            token != null && token.Type == DaxLexer.COLUMN_REF && IsMaybeTableRef(GetPrev(token, tokens)) && GetPrev(token, tokens).StopIndex + 1 == token.StartIndex;

        public static bool IsWhitespace(this IToken token) => token != null && token.Type == DaxLexer.WS;

        public static bool IsComment(this IToken token) => token != null && (token.Type == DaxLexer.LINE_COMMENT || token.Type == DaxLexer.BLOCK_COMMENT);

        /// <summary>Whitespace or a comment: a token off the default channel.</summary>
        public static bool IsIgnored(this IToken token) => token != null && token.Channel != TokenConstants.DefaultChannel;

        public static bool IsOperator(this IToken token) =>
            token != null && (token.Type >= DaxLexer.PLUS && token.Type <= DaxLexer.EQEQ && token.Type != DaxLexer.LINE_COMMENT);

        public static bool IsLiteral(IToken token) => token != null && token.Type is DaxLexer.INTEGER_LITERAL or DaxLexer.REAL_LITERAL
            or DaxLexer.STRING_LITERAL or DaxLexer.UNTERMINATED_STRING or DaxLexer.TOKEN_DATETIME;

        /// <summary>A string (or date) literal, where the caret is inside text.</summary>
        public static bool IsText(IToken token) => token != null && token.Type is DaxLexer.STRING_LITERAL or DaxLexer.UNTERMINATED_STRING or DaxLexer.TOKEN_DATETIME;

        /// <summary>A string, name or comment whose closing delimiter is missing.</summary>
        public static bool IsIncomplete(IToken token) => token != null && (token.Type is DaxLexer.UNTERMINATED_STRING or DaxLexer.UNTERMINATED_QUOTED or DaxLexer.UNTERMINATED_BRACKET
            || token.Type == DaxLexer.BLOCK_COMMENT && (token.Text.Length < 4 || !token.Text.EndsWith("*/")));

        /// <summary>A type hint of a user-defined function parameter (SCALAR, TABLE, VAL, EXPR, INT64...).</summary>
        public static bool IsUdfParamSpec(IToken token) => token != null && (token.Type is DaxLexer.SCALAR or DaxLexer.TABLE or DaxLexer.ANYVAL or DaxLexer.ANYREF
            or DaxLexer.VAL or DaxLexer.EXPR or DaxLexer.COLUMNREF or DaxLexer.TABLEREF or DaxLexer.MEASUREREF or DaxLexer.CALENDARREF
            or DaxLexer.INT64TYPE or DaxLexer.DOUBLETYPE or DaxLexer.STRINGTYPE or DaxLexer.BOOLEANTYPE or DaxLexer.DATETYPE or DaxLexer.VARIANTTYPE
            or DaxLexer.NUMERICTYPE or DaxLexer.DECIMALTYPE or DaxLexer.CURRENCYTYPE
            || token.Type == DaxLexer.ID && token.Text.Equals("INT64", System.StringComparison.OrdinalIgnoreCase));

        public static bool IsOneOf(this IToken token, params int[] types) => token != null && types.Contains(token.Type);

        /// <summary>True when only whitespace stands between the start of the token's line and the token.</summary>
        public static bool IsFirstOnLine(this IToken token, IReadOnlyList<IToken> tokens)
        {
            for (int i = token.TokenIndex - 1; i >= 0 && i < tokens.Count; i--)
            {
                var t = tokens[i];
                if (t.Type != DaxLexer.WS) return false;
                if (t.Text.Contains('\n')) return true;
            }
            return true;
        }

        /// <summary>A [name] token: a column or a measure.</summary>
        public static bool IsColumnOrMeasureRef(this IToken token) => token != null && token.Type == DaxLexer.COLUMN_REF;

        public static bool Exists(IToken token) => token != null && token.Type != TokenConstants.EOF && token.TokenIndex >= 0;

        /// <summary>
        /// Walks back over code tokens from the token: true when one of the given type comes before
        /// one of the stop type; that token is returned.
        /// </summary>
        public static bool IsPrevOfType(this IToken token, IReadOnlyList<IToken> tokens, int type, int stopType, out IToken found)
        {
            for (var prev = GetPrev(token, tokens); Exists(prev); prev = GetPrev(prev, tokens))
            {
                if (prev.Type == type) { found = prev; return true; }
                if (prev.Type == stopType) break;
            }
            found = NotFoundToken.Instance;
            return false;
        }

        // ---- neighbours (the token lists are indexed by TokenIndex)

        private static int IndexOf(IToken token, IReadOnlyList<IToken> tokens)
        {
            if (token == null || tokens == null) return -1;
            if (token.TokenIndex >= 0 && token.TokenIndex < tokens.Count && ReferenceEquals(tokens[token.TokenIndex], token)) return token.TokenIndex;
            for (int i = 0; i < tokens.Count; i++)
                if (tokens[i].StartIndex == token.StartIndex && tokens[i].Type == token.Type) return i;
            return token.TokenIndex;
        }

        /// <summary>The previous code token (whitespace and comments skipped), or NotFoundToken.</summary>
        public static IToken GetPrev(this IToken token, IReadOnlyList<IToken> tokens)
        {
            for (int i = IndexOf(token, tokens) - 1; i >= 0 && i < tokens.Count; i--)
                if (!IsIgnored(tokens[i])) return tokens[i];
            return NotFoundToken.Instance;
        }

        /// <summary>The next code token (whitespace and comments skipped), or NotFoundToken.</summary>
        public static IToken GetNext(this IToken token, IReadOnlyList<IToken> tokens)
        {
            int start = IndexOf(token, tokens);
            if (start < 0) return NotFoundToken.Instance;
            for (int i = start + 1; i < tokens.Count; i++)
                if (!IsIgnored(tokens[i])) return tokens[i];
            return NotFoundToken.Instance;
        }

        /// <summary>The previous token that is not whitespace (comments count).</summary>
        public static IToken GetPrevInclComments(IToken token, IReadOnlyList<IToken> tokens) => GetPrevNonWhitespace(tokens, IndexOf(token, tokens) - 1);

        /// <summary>The token at index or before it that is not whitespace.</summary>
        public static IToken GetPrevNonWhitespace(this IReadOnlyList<IToken> tokens, int index)
        {
            for (int i = System.Math.Min(index, tokens.Count - 1); i >= 0; i--)
                if (!IsWhitespace(tokens[i])) return tokens[i];
            return NotFoundToken.Instance;
        }

        /// <summary>The first token after index that is not whitespace.</summary>
        public static IToken GetNextNonWhitespace(this IReadOnlyList<IToken> tokens, int index)
        {
            for (int i = System.Math.Max(index + 1, 0); i < tokens.Count; i++)
                if (!IsWhitespace(tokens[i])) return tokens[i];
            return NotFoundToken.Instance;
        }

        /// <summary>The last token that is not whitespace and starts before pos (the caret may be inside it).</summary>
        public static IToken GetNonWsTokenBefore(IReadOnlyList<IToken> tokens, int pos)
        {
            for (int i = tokens.Count - 1; i >= 0; i--)
                if (tokens[i].StartIndex < pos && !IsWhitespace(tokens[i])) return tokens[i];
            return NotFoundToken.Instance;
        }

        /// <summary>The first token that is not whitespace and starts at pos or later.</summary>
        public static IToken GetNonWsTokenAfter(IReadOnlyList<IToken> tokens, int pos)
        {
            foreach (var token in tokens)
                if (token.StartIndex >= pos && !IsWhitespace(token)) return token;
            return NotFoundToken.Instance;
        }

        /// <summary>
        /// The index of the token holding the character at pos, or -1. With caretAtEnd, a caret
        /// just after a token (pos == StopIndex + 1) also counts for that token.
        /// </summary>
        public static int GetTokenIndexAtPos(this IReadOnlyList<IToken> tokens, int pos, bool caretAtEnd = false)
        {
            if (tokens == null) return -1;
            int lo = 0, hi = tokens.Count - 1;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                var t = tokens[mid];
                if (pos < t.StartIndex) hi = mid - 1;
                else if (pos > t.StopIndex) lo = mid + 1;
                else return caretAtEnd && pos == t.StartIndex && mid > 0 && tokens[mid - 1].StopIndex + 1 == pos ? mid - 1 : mid;
            }
            if (caretAtEnd && hi >= 0 && tokens[hi].StopIndex + 1 == pos) return hi;
            return -1;
        }

        /// <summary>The token holding the character at pos, or NotFoundToken.</summary>
        public static IToken GetTokenAtPos(this IReadOnlyList<IToken> tokens, int pos)
        {
            int i = GetTokenIndexAtPos(tokens, pos, false);
            return i >= 0 ? tokens[i] : NotFoundToken.Instance;
        }

        /// <summary>The index of the code or comment token at pos, or of the nearest one before it; -1 when none.</summary>
        public static int GetTextTokenIndexNear(IReadOnlyList<IToken> tokens, int pos)
        {
            for (int i = tokens.Count - 1; i >= 0; i--)
                if (tokens[i].StartIndex <= pos && !IsWhitespace(tokens[i])) return i;
            return -1;
        }
    }
}
