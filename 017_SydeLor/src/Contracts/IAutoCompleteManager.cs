/*
 * Contract for the autocomplete controller that the editor feeds with typed characters, key
 * presses, deletions and UI updates; the generic form narrows Popup to a typed, non-nullable
 * popup.
 */
using System.Windows.Forms;

namespace SydeLor.Contracts;

public interface IAutoCompleteManager
{
    IAutoCompletePopup? Popup { get;  }

    bool Close();

    void HandleEditorCharAdded(char c);

    bool HandleKeyDown(KeyEventArgs e);

    void HandleDelete(int position, string text);

    void HandleUpdateUI(UpdateChange change);

    void ShowAutoComplete();
}

public interface IAutoCompleteManager<T> : IAutoCompleteManager
{
    new IAutoCompletePopup<T> Popup { get; }
}
