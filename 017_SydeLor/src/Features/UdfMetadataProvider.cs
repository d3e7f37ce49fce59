/*
 * Keeps function metadata for the user-defined functions declared in the current DAX document and
 * merges it with an optional model-scoped provider. Refresh rebuilds the document entries from the
 * provider's syntax tree and tokens, so none are visible until it runs. Names match
 * case-insensitively, and a document definition takes precedence over a model function of the same
 * name.
 */
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Util;
using SydeLor.Contracts;
using System.Collections.ObjectModel;

namespace SydeLor.Features
{
    public class UdfMetadataProvider : IUdfMetadataProvider
    {
        private readonly IDaxProvider _daxProvider;
        /// <summary>
        /// Replaced as a whole on each Refresh rather than changed in place; keys compare
        /// case-insensitively.
        /// </summary>
        private IReadOnlyDictionary<string, FunctionMetadata> _daxUdfMetadata = ReadOnlyDictionary<string, FunctionMetadata>.Empty;

        public IUdfMetadataProvider? ModelScopedUdfMetadataProvider { get; set; }
        public UdfMetadataProvider(IDaxProvider daxProvider)
        {
            _daxProvider = daxProvider;
        }

        public IEnumerable<FunctionMetadata> GetAllUDFs()
        {
            if (ModelScopedUdfMetadataProvider != null)
            {
                // Model functions come first in model order, each swapped for a document
                // definition of the same name, then the document-only ones; for example model {A,
                // B} with document {b, C} yields A, document b, C.
                HashSet<string> overridden = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (FunctionMetadata udfMetadata in ModelScopedUdfMetadataProvider.GetAllUDFs())
                {
                    if (_daxUdfMetadata.TryGetValue(udfMetadata.Name, out FunctionMetadata? documentUdfMetadata))
                    {
                        yield return documentUdfMetadata;
                        overridden.Add(udfMetadata.Name);
                    }
                    else
                        yield return udfMetadata;
                }

                foreach (KeyValuePair<string, FunctionMetadata> kvp in _daxUdfMetadata)
                {
                    if (!overridden.Contains(kvp.Key))
                        yield return kvp.Value;
                }
            }
            else
            {
                foreach (var metadata in _daxUdfMetadata.Values)
                {
                    yield return metadata;
                }
            }
        }

        public void Refresh()
        {
            // If the document defines two functions whose names differ only by case, the first
            // definition is kept.
            _daxUdfMetadata = UdfHelper.GetDocumentScopedUDFs(_daxProvider.ParseInfo.SyntaxTree, _daxProvider.Tokens).GroupBy(f => f.Name, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
        }

        public FunctionMetadata? GetUdfMetadata(string udfName)
        {
            // Returns null when neither the document nor a model provider defines the name.
            if (_daxUdfMetadata.TryGetValue(udfName, out FunctionMetadata? udfMetadata))
                return udfMetadata;

            return ModelScopedUdfMetadataProvider?.GetUdfMetadata(udfName);
        }
    }
}
