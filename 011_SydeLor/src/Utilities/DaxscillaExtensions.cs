using Dax.Analyzer.Parser;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Designer;

namespace SydeLor.Utilities
{
    public static class DaxscillaExtensions
    {
        /// <summary>
        /// For a given cursor position, finds the associated <see cref="DaxToken"/>, if any.
        /// </summary>
        public static DaxToken GetTokenAtPos(this IDaxProvider daxscilla, int position)
        {
            // A negative index from the helper means no token, and the EOF sentinel is returned.
            var tokenIndex = DaxParserHelper.GetTokenIndexAtPos(daxscilla.Tokens, position, false);
            return tokenIndex >= 0 ? new DaxToken(daxscilla.Tokens[tokenIndex], tokenIndex) : DaxToken.EOF;
        }

        /// <summary>
        /// For a given cursor position, finds the token index.
        /// </summary>
        public static int GetTokenIndexAtPos(this IDaxProvider daxscilla, int position)
        {
            // Returns a negative value when no token is found at the position.
            return DaxParserHelper.GetTokenIndexAtPos(daxscilla.Tokens, position, false);
        }

    }
}
