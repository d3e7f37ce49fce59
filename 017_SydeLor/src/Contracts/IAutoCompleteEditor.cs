using System.Diagnostics.CodeAnalysis;
using Dax.Analyzer;
using SydeLor.Features.AutoComplete;

namespace SydeLor.Contracts;

/// <summary>
/// Interface for an editor having automplete support.
/// </summary>

public interface IAutoCompleteEditor : ISynchronizableDaxEditor, IAutoBraceCapableTextEditor
{
    /// <summary>
    /// Editor with auto-complete, brace and model metadata support.
    /// </summary>
    DaxAutoCompleteManager AutoCompleteManager  { get; }
    
    void AutoComplete(AutoCompleteItem autoCompleteItem);

    IModelMetadataProvider ModelMetadataProvider { get; }

    /// <summary>Runs work on the editor's UI thread (the control's own Invoke and BeginInvoke).</summary>
    object Invoke(Delegate method);

    IAsyncResult BeginInvoke(Delegate method);
}
