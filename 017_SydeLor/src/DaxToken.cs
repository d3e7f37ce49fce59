/*
 * Wraps a token from the ANTLR-generated DAX lexer as a read-only record. It holds the character
 * span, the text, an index supplied by the caller, and a coarser DaxTokenType category. The public
 * constructor maps parser token types to categories, with the first match winning. It then falls
 * back on helper predicates for functions, keywords, comments and whitespace, and on Other last. A
 * shared EOF instance stands for the end of input.
 */
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Parser;

namespace SydeLor
{
    public class DaxToken
    {
        /// <summary>
        /// The end-of-input marker has -1 for its span and index and a null Text.
        /// </summary>
        public static DaxToken EOF { get; } = new DaxToken(-1, -1, -1, DaxTokenType.EOF);

        public readonly int From;
        public readonly string Text;
        public readonly int To;
        public readonly int Index;
        public readonly DaxTokenType Type;

        /// <summary>
        /// Used only for EOF, so Text stays null.
        /// </summary>
        private DaxToken(int from, int to, int index, DaxTokenType type)
        {
            From = from;
            To = to;
            Type = type;
            Index = index;
        }

        public DaxToken(IToken token, int index)
        {
            From = token.StartIndex;
            // ANTLR's StopIndex is inclusive, so To is one past the end. A token covering
            // characters 5 to 7 gives From 5 and To 8, a length of 3.
            To = token.StopIndex + 1;
            Text = token.Text;
            Index = index;

            switch (token.Type)
            {
                case DaxParser.IDENT_TABLE:
                    Type = DaxTokenType.Table;
                    return;
                case DaxParser.IDENT_MEASURE:
                    // This token type counts as a function when IsFunction says so, and as a
                    // measure otherwise.
                    Type = token.IsFunction() ? DaxTokenType.Function : DaxTokenType.Measure;
                    return;
                case DaxParser.IDENT_COLUMN:
                    Type = DaxTokenType.ColumnOrMeasure;
                    return;
                case DaxParser.LITERAL_INTEGER:
                    Type = DaxTokenType.IntegerLiteral;
                    return;
                case DaxParser.LITERAL_DOUBLE:
                    Type = DaxTokenType.RealLiteral;
                    return;
                case DaxParser.LITERAL_STRING:
                    Type = DaxTokenType.StringLiteral;
                    return;
                case DaxParser.PARENS_OPEN:
                    Type = DaxTokenType.OpenParens;
                    return;
                case DaxParser.PARENS_CLOSE:
                    Type = DaxTokenType.CloseParens;
                    return;
                case DaxParser.COMMA:
                    Type = DaxTokenType.Comma;
                    return;
                case DaxParser.HASH:
                    Type = DaxTokenType.Operator;
                    return;
                default:
                    // Both bounds are exclusive, so type numbers 133 through 147 become operators.
                    // This check runs before the function, keyword, comment and whitespace tests,
                    // so it wins over them.
                    if (token.Type > 132 && token.Type < 148)
                    {
                        Type = DaxTokenType.Operator;
                        return;
                    }

                    // The remaining tests run in order, so a token matching more than one
                    // predicate takes the first category.
                    if (token.IsFunction())
                    {
                        Type = DaxTokenType.Function;
                        return;
                    }

                    if (token.IsKeyword())
                    {
                        Type = DaxTokenType.Keyword;
                        return;
                    }

                    if (token.IsComment())
                    {
                        Type = DaxTokenType.Comment;
                        return;
                    }

                    if (token.IsWhitespace())
                    {
                        Type = DaxTokenType.Whitespace;
                        return;
                    }

                    Type = DaxTokenType.Other;
                    return;

            }


        }
    }
}
