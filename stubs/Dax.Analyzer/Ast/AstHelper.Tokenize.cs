// Stands in for the Dax.Analyzer library: turning DAX text into lexer tokens.
using System.Collections.Generic;
using Antlr4.Runtime;
using Dax.Analyzer.Internal;

namespace Dax.Analyzer.Ast
{
    public static partial class AstHelper
    {
        /// <summary>
        /// The tokens of a DAX text, without the EOF token. With hidden, whitespace and comments
        /// are kept; without, only code tokens. Each token's TokenIndex is its index in the list.
        /// </summary>
        public static List<IToken> Tokenize(this string text, DaxLocale locale = DaxLocale.English, bool hidden = false)
        {
            var lexer = new DaxLexer(new DaxCharStream(text, locale));
            lexer.RemoveErrorListeners();
            var result = new List<IToken>();
            for (var token = lexer.NextToken(); token.Type != TokenConstants.EOF; token = lexer.NextToken())
            {
                if (!hidden && token.Channel != TokenConstants.DefaultChannel) continue;
                var copy = new CommonToken(token) { TokenIndex = result.Count };
                result.Add(copy);
            }
            return result;
        }
    }
}
