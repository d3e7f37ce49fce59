// Stands in for the Dax.Analyzer library: the hand-written half of the generated DAX lexer
// (delimiter stripping and the other names the callers use for the same token types).
using System.Text;
using Antlr4.Runtime;

namespace Dax.Analyzer.Internal
{
    public partial class DaxLexer
    {
        /// <summary>End of input, as the token type of the EOF token.</summary>
        public const int Eof = TokenConstants.EOF;

        // Other names for the token types above.
        public const int TOKEN_STRING = STRING_LITERAL;
        public const int TOKEN_SINGLEQUOTED_IDENTIFIER = TABLE_QUOTED;
        public const int TOKEN_BRACKETED_IDENTIFIER = COLUMN_REF;
        public const int LBRACK = COLUMN_REF;
        public const int STATE_DOUBLEQUOTED_STRING = UNTERMINATED_STRING;
        public const int STATE_SINGLEQUOTED_IDENTIFIER = UNTERMINATED_QUOTED;
        public const int STATE_BRACKETED_IDENTIFIER = UNTERMINATED_BRACKET;
        public const int TOKEN_COMMENT = LINE_COMMENT;
        public const int TOKEN_COMMENT_MULTILINE = BLOCK_COMMENT;
        public const int TOKEN_DIVIDE = SLASH;
        public const int TOKEN_MULTIPLY = STAR;
        public const int TOKEN_OPEN_PARENS = LPAREN;
        public const int TOKEN_CLOSE_PARENS = RPAREN;
        // A call's "(" is the same token as any other "(": the name before it tells a call apart.
        public const int TOKEN_FUN_START = LPAREN;
        // The grammar names the SKIP keyword SKIP_ (skip is a lexer command in ANTLR).
        public const int SKIP = SKIP_;

        /// <summary>
        /// Drops the opening and closing delimiters from the token text and undoubles the escaped
        /// closing character, so 'Sales' gives Sales, [A]]B] gives A]B and "x""y" gives x"y. The
        /// token keeps its character positions.
        /// </summary>
        private void StripDelimiters(int open, int close, char escaped)
        {
            var text = Text;
            var inner = text.Substring(open, text.Length - open - close);
            var doubled = new string(escaped, 2);
            Text = inner.Replace(doubled, escaped.ToString());
        }
    }
}
