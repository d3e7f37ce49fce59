using System.ComponentModel;
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;

namespace SydeLor.Features.Refactoring;

[Localizable(false)]
public static class DaxCommentHelper
{
    /// <summary>
    /// Test if dax string ends with a line comment and ends without a line break
    /// </summary>
    public static bool EndsWithLineComment(string dax, DaxLocale locale = DaxLocale.en_US)
    {
        // Null, empty or whitespace-only input is never treated as ending in a comment.
        if (string.IsNullOrWhiteSpace(dax))
        {
            return false;
        }

        // Hidden tokens must be kept, otherwise comment tokens would never appear at the end.
        var tokens = AstHelper.Tokenize(dax, locale, hidden: true);
        return tokens.Count > 0 && tokens[^1].Type == 1;
    }
}
