/*
 * Stores the editor's code-assist preferences for formatting, casing, auto brace, autocomplete and
 * calltips, and raises PropertyChanged from Set each time a stored value actually changes. The
 * formatting bool getters other than AutoFormatEnabled itself run through Get, so they read false
 * while AutoFormatEnabled is off, even though their fields keep their own values. AutoBraceEnabled
 * and WrapSelection forward to the linked editor's AutoBraceManager settings once
 * LinkAutoBraceManagerEditor has been called, and use local gated fields before that. Apply copies
 * every property from another settings object through these setters.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SydeLor.Contracts;

namespace SydeLor.Configuration;

public class DaxCodeAssistSettings : IDaxCodeAssistSettings
{
    /// <summary>
    /// Builds a new instance with the field defaults on every read, so changes to it never reach
    /// other callers.
    /// </summary>
    public static IDaxCodeAssistSettings Default => new DaxCodeAssistSettings();

    /// <summary>
    /// Starts with an empty handler, so Set can raise the event even when nothing has subscribed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged = delegate { };

    public void LinkAutoBraceManagerEditor(IAutoBraceCapableTextEditor autoBraceCapableTextEditor)
    {
        this.autoBraceCapableTextEditor = autoBraceCapableTextEditor;
    }

    /// <summary>
    /// Reads through the source's getters. When the source is a DaxCodeAssistSettings with
    /// AutoFormatEnabled off, every gated flag arrives here as false and overwrites the stored
    /// choice. AutoFormatEnabled itself is copied after those flags.
    /// </summary>
    public void Apply(IDaxCodeAssistSettings settings)
    {
        AsyncAutoCompleteParsing = settings.AsyncAutoCompleteParsing;
        AutoBraceEnabled = settings.AutoBraceEnabled;
        WrapSelection = settings.WrapSelection;
        AutoCompleteHandleDelete = settings.AutoCompleteHandleDelete;
        AutoCompleteMode = settings.AutoCompleteMode;
        AutoDaxFormatting = settings.AutoDaxFormatting;
        AutoFormatEnabled = settings.AutoFormatEnabled;
        AutoFormatOnClose = settings.AutoFormatOnClose;
        AutoIndentNewline = settings.AutoIndentNewline;
        CalltipsMode = settings.CalltipsMode;
        CalltipPosition = settings.CalltipPosition;
        CorrectKeywordFunctionCasing = settings.CorrectKeywordFunctionCasing;
        FunctionsCasing = settings.FunctionsCasing;
        KeywordsCasing = settings.KeywordsCasing;
        CorrectObjectCasing = settings.CorrectObjectCasing;
        FixQualifiers = settings.FixQualifiers;
        PreselectFromPastUsage = settings.PreselectFromPastUsage;
        ShowAutoComplete = settings.ShowAutoComplete;
        ShowCalltips = settings.ShowCalltips;
        ShowNotRecommendedFunctions = settings.ShowNotRecommendedFunctions;
        KpiAutoCompleteMode = settings.KpiAutoCompleteMode;
        AutoCompleteFilterMode = settings.AutoCompleteFilterMode;
    }

    #region Auto Indent

    private bool _autoIndentNewline = true;

    public bool AutoIndentNewline
    {
        get => Get(_autoIndentNewline);
        set => Set(ref _autoIndentNewline, value);
    }

    #endregion

    #region AutoFormat

    private CasingStyle _keywordsCasing;

    /// <summary>
    /// Casing choices bypass the AutoFormatEnabled gate and return the stored value as is.
    /// </summary>
    public CasingStyle KeywordsCasing
    {
        get => _keywordsCasing;
        set => Set(ref _keywordsCasing, value);
    }

    private CasingStyle _functionsCasing;

    public CasingStyle FunctionsCasing
    {
        get => _functionsCasing;
        set => Set(ref _functionsCasing, value);
    }

    /// <summary>
    /// Returns the stored flag ANDed with AutoFormatEnabled. For example, _fixQualifiers true with
    /// AutoFormatEnabled false reads false, and switching AutoFormatEnabled back on restores true
    /// because the field was never changed.
    /// </summary>
    private bool Get(bool specificSetting)
    {
        return specificSetting && AutoFormatEnabled;
    }

    /// <summary>
    /// Returns early when Equals reports no change, so reassigning the same value raises nothing;
    /// the compiler fills propertyName with the calling property's name.
    /// </summary>
    private void Set<T>(ref T property, T value, [CallerMemberName] string propertyName = "")
    {
        if (property.Equals(value))
            return;
        property = value;
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    private bool _autoFormatOnClose = true;

    public bool AutoFormatOnClose
    {
        get => Get(_autoFormatOnClose);
        set => Set(ref _autoFormatOnClose, value);
    }

    private bool _autoDaxFormatting = true;

    public bool AutoDaxFormatting
    {
        get => Get(_autoDaxFormatting);
        set => Set(ref _autoDaxFormatting, value);
    }

    private bool _correctObjectCasing = true;

    public bool CorrectObjectCasing
    {
        get => Get(_correctObjectCasing);
        set => Set(ref _correctObjectCasing, value);
    }


    private bool _correctKeywordFunctionCasing = true;

    public bool CorrectKeywordFunctionCasing
    {
        get => Get(_correctKeywordFunctionCasing);
        set => Set(ref _correctKeywordFunctionCasing, value);
    }

    private bool _fixQualifiers = true;

    public bool FixQualifiers
    {
        get => Get(_fixQualifiers);
        set => Set(ref _fixQualifiers, value);
    }

    #endregion

    #region Autobrace

    private bool _autoBraceEnabled = true;
    private IAutoBraceCapableTextEditor? autoBraceCapableTextEditor;

    public bool AutoBraceEnabled
    {
        get
        {
            // When linked, the manager's value is returned ungated; when unlinked, the local field
            // goes through the AutoFormatEnabled gate.
            return autoBraceCapableTextEditor != null
                ? autoBraceCapableTextEditor.AutoBraceManager.Settings.AutoBraceEnabled
                : Get(_autoBraceEnabled);
        }
        set
        {
            // Writes through to the manager without touching _autoBraceEnabled or raising this
            // object's PropertyChanged.
            if (autoBraceCapableTextEditor != null)
                autoBraceCapableTextEditor.AutoBraceManager.Settings.AutoBraceEnabled = value;
            else
                Set(ref _autoBraceEnabled, value);
        }
    }

    /// <summary>
    /// Backs WrapSelection only while no editor is linked.
    /// </summary>
    private bool _autoBraceWrap = true;

    public bool WrapSelection
    {
        get
        {
            return autoBraceCapableTextEditor != null
                ? autoBraceCapableTextEditor.AutoBraceManager.Settings.WrapSelection
                : Get(_autoBraceWrap);
        }
        set
        {
            if (autoBraceCapableTextEditor != null)
                autoBraceCapableTextEditor.AutoBraceManager.Settings.WrapSelection = value;
            else
                Set(ref _autoBraceWrap, value);
        }
    }

    #endregion

    #region AutoComplete

    private bool _preselectFromPastUsage = true;

    public bool PreselectFromPastUsage
    {
        get => _preselectFromPastUsage;
        set => Set(ref _preselectFromPastUsage, value);
    }

    #endregion

    #region Calltips

    private bool _showCalltips = true;

    public bool ShowCalltips
    {
        get => _showCalltips;
        set => Set(ref _showCalltips, value);
    }

    /// <summary>
    /// Left at the zero value WhenTyping; likewise CalltipPosition starts at AboveFunction.
    /// </summary>
    private CalltipsMode _calltipsMode;

    public CalltipsMode CalltipsMode
    {
        get => _calltipsMode;
        set => Set(ref _calltipsMode, value);
    }

    private CalltipPosition _calltipPosition;

    public CalltipPosition CalltipPosition
    {
        get => _calltipPosition;
        set => Set(ref _calltipPosition, value);
    }

    /// <summary>
    /// Defaults to AllDefinedExpressions rather than the enum's zero value, NeverShow.
    /// </summary>
    private KpiAutoCompleteMode _kpiAutoCompleteMode = KpiAutoCompleteMode.AllDefinedExpressions;

    public KpiAutoCompleteMode KpiAutoCompleteMode
    {
        get => _kpiAutoCompleteMode;
        set => Set(ref _kpiAutoCompleteMode, value);
    }

    /// <summary>
    /// Defaults to ExactAndIncrementalLetter, the last filter mode.
    /// </summary>
    private AutoCompleteFilterMode _autoCompleteFilterMode = AutoCompleteFilterMode.ExactAndIncrementalLetter;

    public AutoCompleteFilterMode AutoCompleteFilterMode
    {
        get => _autoCompleteFilterMode;
        set => Set(ref _autoCompleteFilterMode, value);
    }

    #endregion

    /// <summary>
    /// Setting this raises PropertyChanged for AutoFormatEnabled only, even though every gated
    /// getter's result may change with it.
    /// </summary>
    private bool _autoFormatEnabled = true;

    public bool AutoFormatEnabled
    {
        get => _autoFormatEnabled;
        set => Set(ref _autoFormatEnabled, value);
    }

    private bool _showAutoComplete = true;

    public bool ShowAutoComplete
    {
        get => _showAutoComplete;
        set => Set(ref _showAutoComplete, value);
    }

    private bool _asyncAutoCompleteParsing = true;

    public bool AsyncAutoCompleteParsing
    {
        get => _asyncAutoCompleteParsing;
        set => Set(ref _asyncAutoCompleteParsing, value);
    }

    private bool _autoCompleteHandleDelete = true;

    public bool AutoCompleteHandleDelete
    {
        get => _autoCompleteHandleDelete;
        set => Set(ref _autoCompleteHandleDelete, value);
    }

    /// <summary>
    /// Defaults to AfterWhitespaceOnly, not the zero value Immediate.
    /// </summary>
    private DaxAutoCompleteMode _autoCompleteMode = DaxAutoCompleteMode.AfterWhitespaceOnly;

    public DaxAutoCompleteMode AutoCompleteMode
    {
        get => _autoCompleteMode;
        set => Set(ref _autoCompleteMode, value);
    }

    private bool _showNotRecommendedFunctions;

    public bool ShowNotRecommendedFunctions
    {
        get => _showNotRecommendedFunctions;
        set => Set(ref _showNotRecommendedFunctions, value);
    }
}
