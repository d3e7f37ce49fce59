/*
 * Wraps an ANTLR lexer token as a read-only record holding its character span, text, index in the
 * token list and a coarser DaxTokenType. From is the start offset and To is one past the last
 * character, so To minus From is the token's length. A shared EOF instance with all positions at
 * -1 stands for no token.
 */
using Antlr4.Runtime;
using Dax.Analyzer.Parser;

namespace SydeLor
{
    /// <summary>
    /// Represents a found token, along with its position.
    /// </summary>
    public class DaxToken
    {
        public readonly int From;
        public readonly string Text;
        public readonly int To;
        public readonly int Index;
        public readonly DaxTokenType Type;

        /// <summary>
        /// Returned when a lookup finds no token; its Text is null.
        /// </summary>
        internal static DaxToken EOF { get; } = new DaxToken(-1, -1, -1, DaxTokenType.EOF);

        private DaxToken(int from, int to, int index, DaxTokenType type)
        {
            From = from;
            To = to;
            Type = type;
            Index = index;
        }

        internal DaxToken(IToken token, int index)
        {
            From = token.StartIndex;
            // ANTLR's StopIndex is inclusive, so adding 1 makes To exclusive: a token covering
            // offsets 5 to 7 gets From 5 and To 8.
            To = token.StopIndex + 1;
            Text = token.Text;
            Index = index;

            switch (token.Type)
            {
                case DaxLexer.TABLE:
                    Type = DaxTokenType.Table;
                    break;
                case DaxLexer.TABLE_OR_VARIABLE:
                    Type = DaxTokenType.TableOrVariable;
                    break;
                case DaxLexer.COLUMN_OR_MEASURE:
                    Type = DaxTokenType.ColumnOrMeasure;
                    break;
                case DaxLexer.INTEGER_LITERAL:
                    Type = DaxTokenType.IntegerLiteral;
                    break;
                case DaxLexer.REAL_LITERAL:
                    Type = DaxTokenType.RealLiteral;
                    break;
                case DaxLexer.STRING_LITERAL:
                    Type = DaxTokenType.StringLiteral;
                    break;
                case DaxLexer.PAREN_OPEN:
                    Type = DaxTokenType.OpenParens;
                    break;
                case DaxLexer.PAREN_CLOSE:
                    Type = DaxTokenType.CloseParens;
                    break;
                case DaxLexer.COMMA:
                    Type = DaxTokenType.Comma;
                    break;
                // BLANK is classed as an operator.
                case DaxLexer.BLANK:
                    Type = DaxTokenType.Operator;
                    break;
                default:
                    // Token types strictly between 422 and 438 become operators before any helper
                    // check runs.
                    if ((token.Type > 422 && token.Type < 438))
                    {
                        Type = DaxTokenType.Operator;
                    }
                    else if (DaxParserHelper.IsFunction(token))
                    {
                        Type = DaxTokenType.Function;
                    }
                    else if (DaxParserHelper.IsKeyword(token))
                    {
                        Type = DaxTokenType.Keyword;
                    }
                    else if (DaxParserHelper.IsComment(token))
                    {
                        Type = DaxTokenType.Comment;
                    }
                    else if (DaxParserHelper.IsWhitespace(token))
                    {
                        Type = DaxTokenType.Whitespace;
                    }
                    else
                    {
                        // The helper checks run in order, so a token matching more than one gets
                        // the first match, and a token matching none becomes Other.
                        Type = DaxTokenType.Other;
                    }
                    break;
            }
        }
    }
}
