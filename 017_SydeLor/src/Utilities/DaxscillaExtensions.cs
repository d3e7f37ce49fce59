using Dax.Analyzer;
using Dax.Analyzer.Parser;
using SydeLor.Contracts;
using Antlr4.Runtime;

namespace SydeLor.Utilities;

/// <summary>
/// Helper class for <see cref="IDaxProvider"/>
/// </summary>
public static class DaxscillaExtensions
{
    /// <summary>
    /// Returns the token located at a given index
    /// </summary>
    /// <param name="daxscilla">Input: The DAX provider</param>
    /// <param name="position">Input: The position to analyze</param>
    /// <returns>The token found, or the DaxToken.EOF value – never returns null</returns>
    public static DaxToken GetTokenAtPos(this IDaxProvider daxscilla, int position)
    {
        // A negative index means no token covers the position; the null-forgiving operator assumes
        // Tokens is already set.
        var index = DaxParserHelper.GetTokenIndexAtPos(daxscilla.Tokens!, position, false);
        // EOF is returned in place of null, so callers can test the result without a null check.
        return index >= 0 ? new DaxToken(daxscilla.Tokens![index], index) : DaxToken.EOF;
    }

    /// <summary>
    /// Returns the index of the token at a given index, -1 otherwise
    /// </summary>
    /// <param name="daxscilla">Input: The DAX provider</param>
    /// <param name="position">Input: The position to analyze</param>
    public static int GetTokenIndexAtPos(this IDaxProvider daxscilla, int position)
    {
        // Gives -1 when no token covers the position, so callers must check before indexing
        // Tokens.
        return DaxParserHelper.GetTokenIndexAtPos(daxscilla.Tokens!, position, false);
    }
}
