/*
 * Fulfils the autocomplete manager contract with no behavior: every handler does nothing, Close
 * and HandleKeyDown return false, and Popup is never assigned, so it is null.
 */
using SydeLor.Contracts;
using System.Windows.Forms;

namespace SydeLor.Features.AutoComplete
{
    public class NullAutoCompleteManager : IAutoCompleteManager<AutoCompleteItem>
    {
        public IAutoCompletePopup<AutoCompleteItem> Popup { get; }
        IAutoCompletePopup IAutoCompleteManager.Popup => Popup;

        public bool Close() => false;
        public void HandleDelete(int position, string text) { }
        public void HandleEditorCharAdded(char c) { }
        public bool HandleKeyDown(KeyEventArgs e) => false;
        public void HandleUpdateUI(UpdateChange change) { }
        public void ShowAutoComplete() { }
    }    
}
