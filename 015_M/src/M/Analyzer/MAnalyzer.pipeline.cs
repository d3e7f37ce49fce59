using Antlr4.Runtime;
using Antlr4.Runtime.Tree;

namespace M.Analyzer;

public static partial class MAnalyzer
{
    //
    // analysis pipeline
    //

    public static MAnalysis ParseExpression(
        string mExpression,
        Action<RequestDatabaseSchemaEventArgs>? databaseSchemaRequestHandler = null,
        Func<string, MResult?>? externalQuery = null)
    {
        // One listener collects both lexer and parser errors into a single list.
        MErrorListener mErrorListener = new();
        MLexer mLexer = new MLexer(new AntlrInputStream(mExpression));

        mLexer.RemoveErrorListeners();
        mLexer.AddErrorListener(mErrorListener);

        CommonTokenStream tokenStream = new(mLexer);

        // Fill the stream manually to get the full list of tokens for analysis.
        // .Reset() then rewinds the token stream so that the parser
        // starts from the beginning.
        // Ref: https://github.com/antlr/antlr4/issues/781
        tokenStream.Fill();
        // This list also holds hidden-channel tokens, which the parser itself skips.
        IList<IToken> tokens = tokenStream.GetTokens(); // Keep the full list for analysis

        tokenStream.Reset(); // This is required to start parsing from the beginning of the token stream

        MParser mParser = new(tokenStream);
        mParser.RemoveErrorListeners();
        mParser.AddErrorListener(mErrorListener);
        // Parses the whole document, then takes its expression; this tree is returned even when
        // errors were found.
        MParser.ExpressionContext expressionContext = mParser.expressionDocument().expression();

        // The visitor runs only on a tree free of syntax errors; otherwise the result defaults to
        // MResult.Error.
        if (mErrorListener.Errors.Count == 0)
        {
            // Create a new MVisitor object and invoke the Visit method to build the M.Analyzer.MResult record 
            var visitor = new MVisitor(tokens);

            // Handlers must be attached before Visit to take part in this analysis.
            if (databaseSchemaRequestHandler != null)
                visitor.RequestDatabaseSchema += (s, e) => databaseSchemaRequestHandler(e);

            if (externalQuery != null)
                visitor.ResolveIdentifier += (s, e) => e.Result = externalQuery(e.Identifier);

            try
            {
                var analysisResult = visitor.Visit(expressionContext);

                var analysis = new MAnalysis(expressionContext, analysisResult, visitor.UnsupportedFlag, visitor.Errors,
                    visitor.ImplicitDataSources);

                return analysis;
            }
            catch (Exception e)
            {
                // Any exception is reported as a single message-only error instead of propagating.
                return new MAnalysis(expressionContext, "Unknown error while parsing M expression: " + e.Message);
            }
        }   
        else
            return new MAnalysis(expressionContext, errors: mErrorListener.Errors);
    }
}
