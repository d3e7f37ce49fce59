// Stands in for the Dax.Analyzer library: function and token-class lookups on lexer tokens and on
// DaxFunction values.
using Antlr4.Runtime;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;

namespace Dax.Analyzer
{
    public static class DaxFunctionExtensions
    {
        /// <summary>True when the token's text names a built-in function.</summary>
        public static bool IsFunction(this IToken token) => DaxParserHelper.IsFunction(token);

        public static bool TryGetFunction(this IToken token, out DaxFunction function)
        {
            function = DaxFunction.UNKNOWN;
            return DaxParserHelper.IsFunction(token) && DaxMetadata.TryGetFunction(token.Text, out function);
        }

        public static bool IsKeyword(this IToken token) => DaxParserHelper.IsKeyword(token);

        /// <summary>The function as written in DAX, such as BETA.DIST.</summary>
        public static string GetName(this DaxFunction function) => DaxMetadata.GetName(function);

        public static FunctionMetadata GetMetadata(this DaxFunction function) => DaxMetadata.TryGetMetadata(function, out var m) ? m : null;
    }
}
