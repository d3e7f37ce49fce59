// Stands in for the Dax.Analyzer library: the rules for variable and user-defined function names.
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Util;

namespace Dax.Analyzer.Ast
{
    public static class NameHelper
    {
        /// <summary>
        /// A variable name starts with a letter or '_', holds only letters, digits and '_', and is
        /// neither a keyword nor a built-in function.
        /// </summary>
        public static bool IsValidVariableName(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            if (!(char.IsLetter(name[0]) || name[0] == '_')) return false;
            if (!name.All(c => char.IsLetterOrDigit(c) || c == '_')) return false;
            if (DaxMetadata.TryGetMetadata(name, out _)) return false;
            var tokens = AstHelper.Tokenize(name);
            return tokens.Count == 1 && tokens[0].Type == DaxLexer.ID;
        }
    }

    public static partial class UdfHelper
    {
        /// <summary>
        /// A function name is one or more dot-separated parts of letters, digits and '_'. On false,
        /// invalidChar is the first character that is not allowed, or null when the name is empty.
        /// </summary>
        public static bool IsValidUdfName(string name, out char? invalidChar)
        {
            invalidChar = null;
            if (string.IsNullOrEmpty(name)) return false;
            foreach (var c in name)
            {
                if (char.IsLetterOrDigit(c) || c == '_' || c == '.') continue;
                invalidChar = c;
                return false;
            }
            return !name.StartsWith(".") && !name.EndsWith(".") && !name.Contains("..");
        }
    }
}

namespace Dax.Analyzer.Ast
{
    public static partial class UdfHelper
    {
        /// <summary>The catalog entry of a model function: its parameters as its expression declares them.</summary>
        public static FunctionMetadata GetMetadata(Microsoft.AnalysisServices.Tabular.Function function)
        {
            var sa = AstHelper.BuildUdf(function.Model, function.Expression ?? "");
            var def = sa.SemanticTree as UdfDefinitionNode;
            return GetMetadata(function.Name, def, function.Description);
        }

        internal static FunctionMetadata GetMetadata(string name, UdfDefinitionNode def, string description) => new FunctionMetadata
        {
            Name = name,
            Description = description,
            Returns = ReturnValue.Variant,
            HasError = def == null,
            Parameters = (def?.Parameters ?? Enumerable.Empty<UdfParamDefinitionNode>()).Select((p, i) => (ParameterMetadata)new UdfParameterMetadata
            {
                Name = p.Name, Index = i, Spec = UdfParamSpec.Of(p), ExactParamSpec = p.TypeWords.Count == 0 ? null : UdfParamSpec.Of(p), PassByRef = p.PassByRef, Type = p.Type ?? "Scalar", Optional = p.Optional,
            }).ToArray(),
        };

        /// <summary>The functions a query declares in its DEFINE block.</summary>
        public static IEnumerable<FunctionMetadata> GetDocumentScopedUDFs(DaxBaseNode tree, IReadOnlyList<Antlr4.Runtime.IToken> tokens) =>
            tree?.Dfs().OfType<FunctionDeclarationNode>().Select(f => GetMetadata(f.Name, f.Definition, null)) ?? Enumerable.Empty<FunctionMetadata>();
    }
}
