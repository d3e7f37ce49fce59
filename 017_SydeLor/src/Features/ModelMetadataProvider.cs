/*
 * Supplies metadata for user-defined functions by merging those declared in the current document
 * with those from an optional model-scoped provider. It also answers calendar queries against the
 * DAX provider's model. Refresh rebuilds the document set from the latest syntax tree and tokens,
 * and document functions stay invisible until it runs. Where a document function and a model
 * function share a name, compared without regard to case, the document one wins.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Util;
using SydeLor.Contracts;

namespace SydeLor.Features;

public class ModelMetadataProvider : IModelMetadataProvider
{
    private readonly IDaxProvider _daxProvider;

    public IModelMetadataProvider ModelScopedModelMetadataProvider { get; set; }

    /// <summary>
    /// Keyed without regard to case after Refresh, and empty until Refresh first runs.
    /// </summary>
    private IReadOnlyDictionary<string, FunctionMetadata> _daxUdfMetadata = ReadOnlyDictionary<string, FunctionMetadata>.Empty;

    public ModelMetadataProvider(IDaxProvider daxProvider)
    {
        _daxProvider = daxProvider;
    }

    public bool IsCalendar(string calendarName) => _daxProvider.Model.Tables.Any(t => t.Calendars.ContainsName(calendarName));
    public bool AllowCalendarRefs => _daxProvider.SemanticEngineFeatures.AllowCalendarRefs;

    public IEnumerable<FunctionMetadata> GetAllUDFs()
    {
        // Model functions keep their order, each one replaced by a document function of the same
        // name, and document-only functions follow after them.
        if (ModelScopedModelMetadataProvider != null)
        {
            // Records names already served from the document so the second loop does not yield
            // them again.
            var overridden = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var udfMetadata in ModelScopedModelMetadataProvider.GetAllUDFs())
            {
                if (_daxUdfMetadata.TryGetValue(udfMetadata.Name, out FunctionMetadata matching))
                {
                    yield return matching;
                    overridden.Add(udfMetadata.Name);
                }
                else
                {
                    yield return udfMetadata;
                }
            }
            foreach (KeyValuePair<string, FunctionMetadata> entry in _daxUdfMetadata)
            {
                if (!overridden.Contains(entry.Key))
                {
                    yield return entry.Value;
                }
            }
        }
        else
        {
            foreach (var udfMetadata in _daxUdfMetadata.Values)
            {
                yield return udfMetadata;
            }
        }
    }

    public void Refresh()
    {
        // Rebuilt from the latest parse. Of document functions whose names differ only in case,
        // the first declaration is kept.
        _daxUdfMetadata = UdfHelper.GetDocumentScopedUDFs(_daxProvider.ParseInfo.SyntaxTree, _daxProvider.Tokens)
            .GroupBy(f => f.Name, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
    }

    public FunctionMetadata GetUdfMetadata(string udfName)
    {
        // Returns null when neither the document nor a model-scoped provider has the name.
        return _daxUdfMetadata.TryGetValue(udfName, out FunctionMetadata udfMetadata)
            ? udfMetadata
            : ModelScopedModelMetadataProvider?.GetUdfMetadata(udfName);
    }
}
