/*
 * Builds the plain-text model and selection summaries offered as chat context, and tracks whether
 * the model summary should still be included. The flag starts true, is cleared by
 * MarkModelSummaryIncluded and is set back to true by Reset. It round-trips through
 * ContextProviderData via ToData and FromData, so a restored conversation keeps its state.
 */
using System;
using System.Globalization;
using System.Linq;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Services;

namespace WelriTia.AI;

internal class ModelContextProvider
{
    private readonly IModelManagerService _modelManagerService;
    private readonly ISelectionProvider _selectionProvider;
    private readonly Action<string> _onConversationTitleChanged;
    private bool _includeModelSummary = true;

    public ModelContextProvider(IModelManagerService modelManagerService, ISelectionProvider selectionProvider, Action<string> onConversationTitleChanged)
    {
        _modelManagerService = modelManagerService ?? throw new ArgumentNullException(nameof(modelManagerService));
        _selectionProvider = selectionProvider ?? throw new ArgumentNullException(nameof(selectionProvider));
        _onConversationTitleChanged = onConversationTitleChanged;
    }

    public ContextProviderData ToData()
    {
        return new ContextProviderData(_includeModelSummary);
    }

    public static ModelContextProvider FromData(ContextProviderData data, IModelManagerService modelManagerService, ISelectionProvider selectionProvider, Action<string> onConversationTitleChanged)
    {
        var instance = new ModelContextProvider(modelManagerService, selectionProvider, onConversationTitleChanged);
        // A null snapshot leaves the default of true, so the summary will be included again.
        if (data != null)
            instance._includeModelSummary = data.IncludeModelSummary;
        return instance;
    }

    public void Reset()
    {
        _includeModelSummary = true;
    }

    public string GetModelSummary()
    {
        // With no model loaded the summary is empty and the model handler is not touched.
        if (!_modelManagerService.IsModelLoaded)
            return string.Empty;

        var model = _modelManagerService.ModelHandler.Model;

        // A missing Database reads as Unnamed with compatibility level 0; the text has no trailing
        // newline, ending e.g. in "Compatibility Level: 1600".
        string result =
            $"Model: {model.Database?.Name ?? "Unnamed"}\n" +
            $"Tables: {model.Tables.Count}\n" +
            $"Measures: {model.AllMeasures.Count()}\n" +
            $"Calculated Columns: {model.AllColumns.OfType<TOMWrapper.CalculatedColumn>().Count()}\n" +
            $"Relationships: {model.Relationships.Count}\n";

        result += $"Compatibility Level: {model.Database?.CompatibilityLevel ?? 0}";

        return result;
    }

    public string GetSelectionSummary()
    {
        // Invariant culture keeps the text the same across user locales; a missing provider or
        // selection yields an empty string.
        return _selectionProvider?.Selection?.Summary(CultureInfo.InvariantCulture, includeParent: false, includeHidden: true) ?? string.Empty;
    }

    public bool ShouldIncludeModelSummary => _includeModelSummary;

    public void MarkModelSummaryIncluded()
    {
        _includeModelSummary = false;
    }
}
