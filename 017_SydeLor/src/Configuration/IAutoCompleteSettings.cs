/*
 * Read-write autocomplete preferences that extend ICasingSettings; DaxCodeAssistSettings keeps
 * members with these names as plain fields, none gated by AutoFormatEnabled.
 */
namespace SydeLor.Configuration;

public interface  IAutoCompleteSettings : ICasingSettings
{
    bool ShowAutoComplete { get; set; }
    bool PreselectFromPastUsage { get; set; }
    bool AutoCompleteHandleDelete { get; set; }

    DaxAutoCompleteMode AutoCompleteMode { get; set; }
    KpiAutoCompleteMode KpiAutoCompleteMode { get; set; }

    AutoCompleteFilterMode AutoCompleteFilterMode { get; set; }


    bool AsyncAutoCompleteParsing { get; set; }

    bool ShowNotRecommendedFunctions { get; set; }
    
}
