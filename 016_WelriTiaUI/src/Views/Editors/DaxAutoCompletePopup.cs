using System.Collections.Generic;
using System.Linq;
using SydeLor.Features.AutoComplete;

namespace WelriTia.UI.Views.Editors
{
    /// <summary>
    /// The autocomplete list as <see cref="DaxAutoCompletePopupController"/> shows it: the
    /// <see cref="DaxAutoComplete"/> list, filled from the editor's read-only item list.
    /// </summary>
    public class DaxAutoCompletePopup : DaxAutoComplete
    {
        public DaxAutoCompletePopup(DaxAutoCompletePopupController controller)
        {
            Controller = controller;
        }

        public DaxAutoCompletePopupController Controller { get; }

        public void SetItems(IReadOnlyList<AutoCompleteItem> items, string filterString) => SetItems(items.ToList(), filterString);
    }
}
