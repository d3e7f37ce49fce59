/*
 * Lexes M text with the generated lexer into a token list, then uses that list to rename
 * identifiers by splicing text. ReplaceIdentifier calls Tokenize without hidden tokens and returns
 * the input unchanged if the lexer reported any error.
 */
using System.Collections.Immutable;
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;

namespace M.Analyzer;

public static partial class MAnalyzer
{
    public static string ReplaceIdentifier(string mExpression, string oldIdentifier, string newIdentifier)
    {
        IList<IToken> tokens = Tokenize(mExpression, false, out bool hasError);

        // Expression has a tokenizer error so we do not process it
        if (hasError)
            return mExpression;

        // Walk backwards so that splicing in text of a different length cannot shift the
        // StartIndex and StopIndex of tokens not yet visited.
        for (int t = tokens.Count - 1; t >= 0; t--)
        {
            if (tokens[t].Type == MLexer.Identifier)
            {
                // Both the bare and the quoted form match, and the replacement is always quoted,
                // so renaming x to y turns x or #"x" into #"y".
                if (tokens[t].Text == oldIdentifier || tokens[t].Text == "#\"" + oldIdentifier + "\"")
                {
                    // StopIndex is inclusive, hence the +1 to resume after the token.
                    mExpression = mExpression[..tokens[t].StartIndex] + "#\"" + newIdentifier + "\"" + mExpression[(tokens[t].StopIndex+1)..];
                }
            }
        }

        return mExpression;
    }

    #region Tokenizer

    public static IList<IToken> Tokenize(string mExpression, bool includeHidden, out bool hasError)
    {
        ICharStream expressionStream = new AntlrInputStream(mExpression);
        MLexer spreadsheetLexer = new(expressionStream);
        // Drops the default console listener so that lexer errors are only counted, not printed.
        spreadsheetLexer.RemoveErrorListeners();
        SimpleErrorListener listener = new();
        spreadsheetLexer.AddErrorListener(listener);
        // Initial capacity guesses one token per 4 characters (3 with hidden), capped at 16 (32):
        // a 100-character expression without hidden tokens gives min(25, 16) = 16.
        List<IToken> tokens = new(Math.Min(mExpression.Length / (includeHidden ? 3 : 4), includeHidden ? 32 : 16));

        if (includeHidden)
        {
            IToken token = spreadsheetLexer.NextToken();
            int tokenIndex = 0;
            while (token.Type != TokenConstants.EOF)
            {
                IWritableToken writableToken = (IWritableToken)token;
                writableToken.TokenIndex = tokenIndex;
                // ANTLR lines start at 1; this makes them zero-based.
                writableToken.Line = token.Line - 1;
                tokens.Add(token);
                tokenIndex++;
                token = spreadsheetLexer.NextToken();
            }
        }
        else
        {
            IToken token = spreadsheetLexer.NextToken();
            int tokenIndex = 0;
            while (token.Type != TokenConstants.EOF)
            {
                // Tokens on other channels are skipped but still consumed, and TokenIndex counts
                // only kept tokens, so indexes stay contiguous.
                if (token.Channel == TokenConstants.DefaultChannel)
                {
                    IWritableToken writableToken = (IWritableToken)token;
                    writableToken.TokenIndex = tokenIndex;
                    writableToken.Line = token.Line - 1;
                    tokens.Add(token);
                    tokenIndex++;
                }
                token = spreadsheetLexer.NextToken();
            }
        }

        // The listener fills in during NextToken, so it is read only after the whole input is
        // lexed.
        hasError = listener.HasErrors;
        return tokens;
    }

    #endregion
}
