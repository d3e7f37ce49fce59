namespace WelriTia.UI.Services;

using System;
using System.ComponentModel;
using WelriTia.Shared.Scripting;
using WelriTia.UI;
using WelriTia.UI.Views;

/// <summary>
/// Service responsible for Find &amp; Replace operations across editors and views.
/// </summary>
internal interface IFindReplaceService
{
    /// <summary>
    /// Searches with the given string and options; QuickFindSettings is a separate settings object
    /// with its own change event.
    /// </summary>
    void FindAll(string searchString, SearchOptions options);

    ScintillaFindReplace ScintillaFindReplace { get; }

    /// <summary>
    /// Raised when a QuickFindSettings property changes, carrying the property name in
    /// PropertyChangedEventArgs.
    /// </summary>
    event EventHandler<PropertyChangedEventArgs> QuickFindSettingsPropertyChanged;

    QuickFindSettings QuickFindSettings { get; }
}
