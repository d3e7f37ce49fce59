using Antlr4.Runtime;
using Dax.Analyzer.Parser;

namespace SydeLor.Utilities
{
    public static class TokenExtensions
    {
        /// <summary>
        /// Puts back the delimiter for the token type, so Text is expected without it. The
        /// "ambiguous left" types get only the opening delimiter.
        /// </summary>
        public static string GetDax(this IToken token)
        {
            // Literals like strings and objects need to be wrapped in 
            //          double quotes, single quotes, or square brackets, 
            // And we need to see if the token needs to be wrapped in 
            //          double quotes, single quotes, or square brackets
            // respectively
            switch (token.Type)
            {
                case DaxLexer.STRING_LITERAL:
                    {
                        return @"""" + token.Text + @"""";
                    }
                case DaxLexer.TABLE_OR_VARIABLE:
                    {
                        return token.Text;
                    }
                case DaxLexer.TABLE:
                    {
                        return @"'" + token.Text + @"'";
                    }
                case DaxLexer.COLUMN_OR_MEASURE:
                    {
                        return @"[" + token.Text + @"]";
                    }
                case DaxLexer.COLUMN_OR_MEASURE_AMBIGUOUS_LEFT:
                    {
                        return @"[" + token.Text;
                    }
                case DaxLexer.STRING_LITERAL_AMBIGUOUS_LEFT:
                    {
                        return @"""" + token.Text;
                    }
                case DaxLexer.TABLE_AMBIGUOUS_LEFT:
                    {
                        return @"'" + token.Text;
                    }
                case 1:
                case 2:
                case DaxLexer.COLUMN_OR_MEASURE_AMBIGUOUS_RIGHT:
                    {
                        return token.Text;
                    }
                default:
                    {
                        return token.Text;
                    }
            }
        }

        public static int GetLength(this IToken token)
        {
            // Start and stop are both inclusive. StartIndex 4 and StopIndex 6 give a length of 3.
            return token.StopIndex - token.StartIndex + 1;
        }
    }
}
