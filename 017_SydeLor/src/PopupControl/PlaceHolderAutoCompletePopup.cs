/*
 * Implements both autocomplete popup interfaces as an inert popup: it is never visible, has no
 * selected item and ignores every call.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using SydeLor.Contracts;
using SydeLor.Features.AutoComplete;

namespace SydeLor.PopupControl
{
    public class PlaceHolderAutoCompletePopup : IAutoCompletePopup<AutoCompleteItem>, IAutoCompletePopup
    {
        public bool Visible => false;

        public AutoCompleteItem SelectedItem => null;

        public void FilterItems(string filterString)
        {
            // do nothing
        }

        /// <summary>
        /// Returning false reports every key as unhandled.
        /// </summary>
        public bool HandleKey(KeyEventArgs key)
        {
            return false;
        }

        public void Hide()
        {
            // do nothing
        }

        public void Show(int position, IReadOnlyList<AutoCompleteItem> items, string filterString)
        {
            // do nothing
        }
    }
}
