// Stands in for the Dax.Analyzer library: the hand-written half of the generated DAX parser (the
// other names the callers use for token types and channels).
using Dax.Analyzer.Internal;

namespace Dax.Analyzer.Parser
{
    public partial class DaxParser
    {
        /// <summary>The channel of whitespace.</summary>
        public const int Hidden = Antlr4.Runtime.Lexer.Hidden;
        /// <summary>The channel of comments.</summary>
        public const int Comments = DaxLexer.COMMENTS;

        public const int IDENT_TABLE = TABLE_QUOTED;
        public const int IDENT_COLUMN = COLUMN_REF;
        // An unquoted name: a function, a table, a variable or a measure without brackets.
        public const int IDENT_MEASURE = ID;
        public const int LITERAL_INTEGER = INTEGER_LITERAL;
        public const int LITERAL_DOUBLE = REAL_LITERAL;
        public const int LITERAL_STRING = STRING_LITERAL;
        public const int PARENS_OPEN = LPAREN;
        public const int PARENS_CLOSE = RPAREN;
        public const int BRACKETED_IDENTIFIER = COLUMN_REF;

        // The functions callers match a call's function against.
        public const DaxFunction CALCULATE = DaxFunction.CALCULATE;
        public const DaxFunction CALCULATETABLE = DaxFunction.CALCULATETABLE;

        /// <summary>Whether the token may name a table ('T' or a plain name); callable by its simple name.</summary>
        public static bool IsMaybeTableRef(Antlr4.Runtime.IToken token) => DaxParserHelper.IsMaybeTableRef(token);
    }

    /// <summary>Other names for the lexer's token types.</summary>
    public static class TokenTypes
    {
        public const int EOF = Antlr4.Runtime.TokenConstants.EOF;
        public const int NAME = DaxLexer.ID;
        public const int TABLE = DaxLexer.TABLE_QUOTED;
        public const int TABLE_OR_VARIABLE = DaxLexer.ID;
        public const int COLUMN_OR_MEASURE = DaxLexer.COLUMN_REF;
        public const int STRING = DaxLexer.STRING_LITERAL;
        public const int UNTERMINATED_STRING = DaxLexer.UNTERMINATED_STRING;
        public const int COMMA = DaxLexer.COMMA;
        public const int OPEN_PARENS = DaxLexer.LPAREN;
        public const int CLOSE_PARENS = DaxLexer.RPAREN;
        public const int OPEN_CURLY = DaxLexer.LCURLY;
        public const int CLOSE_CURLY = DaxLexer.RCURLY;
        public const int ABS = DaxLexer.ABS_;
        public const int REL = DaxLexer.REL;
    }
}
