/*
 * Bundles what is needed to work out a calltip: the token stream, the function token, the argument
 * tokens, the index of the argument being edited, and the model metadata provider. The shorter
 * constructor covers a function with no known arguments.
 */
using Antlr4.Runtime;
using Dax.Analyzer;
using System.Collections.Generic;

namespace SydeLor.Features.Calltips
{
    public class CalltipRequest
    {
        public IModelMetadataProvider ModelMetadataProvider { get; }
        public IReadOnlyList<IToken> Tokens { get; private set; }
        public IToken FunctionToken { get; private set; }

        public IReadOnlyList<IToken> ParameterTokens { get; }
        public int CurrentParamIndex { get; }

        /// <summary>
        /// Counts the argument tokens after the current one. Example: 3 tokens and index 0 give 2.
        /// An empty list with index -1 gives 0.
        /// </summary>
        public int RemainingParams => ParameterTokens.Count - (CurrentParamIndex + 1);

        public CalltipRequest(IReadOnlyList<IToken> tokens, 
                              IToken functionToken, 
                              IReadOnlyList<IToken> parameterTokens,
                              int currentParamIndex, 
                              IModelMetadataProvider modelMetadataProvider)
        {
            Tokens = tokens;
            FunctionToken = functionToken;
            ParameterTokens = parameterTokens;
            CurrentParamIndex = currentParamIndex;
            ModelMetadataProvider = modelMetadataProvider;
        }

        /// <summary>
        /// Uses an empty argument list and index -1 when no arguments are known.
        /// </summary>
        public CalltipRequest(IReadOnlyList<IToken> tokens,
            IToken functionToken,
            IModelMetadataProvider modelMetadataProvider)
            : this(tokens, functionToken, EmptyParamsList, -1, modelMetadataProvider)
        { }

        /// <summary>
        /// Shared read-only-typed empty list, so this constructor does not allocate a new list each
        /// time.
        /// </summary>
        private static IReadOnlyList<IToken> EmptyParamsList { get; } = new List<IToken>();
    }
}
