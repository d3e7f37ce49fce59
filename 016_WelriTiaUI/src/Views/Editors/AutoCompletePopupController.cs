/*
 * Hosts a DaxAutoComplete list inside a PopupContainerEditExt, which is added as a child control
 * of whichever editor it was built for: a TextEdit or a Daxscilla. Show reads the KPI preference,
 * resets the type toggles, works out a pixel point below the caret, loads the items, and opens the
 * popup only if filtering left some. Key presses, filter text, selection and the SelectItem event
 * all pass straight through to the list.
 */
using DevExpress.XtraEditors;
using System.Collections.Generic;
using System.Windows.Forms;
using SydeLor.Contracts;
using SydeLor.Features.AutoComplete;
using SydeLor;
using System.Drawing;
using WelriTia.UI.Services;

namespace WelriTia.UI.Views.Editors
{
    public class AutoCompletePopupController : IAutoCompletePopup
    {
        private PopupContainerEdit popupContainerEdit;
        private DaxAutoComplete popup;
        private Daxscilla daxscilla;
        private TextEdit textEdit;

        public bool Visible => popupContainerEdit.IsPopupOpen;

        public AutoCompleteItem SelectedItem => popup.SelectedItem;

        public AutoCompletePopupController(TextEdit textEdit)
        {
            this.textEdit = textEdit;
            popup = new DaxAutoComplete();
            popupContainerEdit = new PopupContainerEditExt(popup);
            this.textEdit.Controls.Add(popupContainerEdit);
        }

        public AutoCompletePopupController(Daxscilla daxscilla)
        {
            this.daxscilla = daxscilla;
            popup = new DaxAutoComplete();
            popupContainerEdit = new PopupContainerEditExt(popup);
            this.daxscilla.Controls.Add(popupContainerEdit);
        }

        public event System.EventHandler<AutoCompleteItem> SelectItem
        { 
            add { popup.SelectItem += value; }
            remove { popup.SelectItem -= value; }
        }

        public void Hide()
        {
            // ClosePopup goes through Invoke, so Hide can be called from a thread other than the
            // one that owns the control.
            popupContainerEdit.Invoke((System.Action)(() =>
            {
                popupContainerEdit.ClosePopup();
            }));
        }

        public void Show(int position, IList<AutoCompleteItem> items, string filterString)
        {
            popup.ShowKpiButton = UiPreferences.Current.DaxscillaPreferences.CodeAssistPreferences.KpiAutoCompleteMode != SydeLor.Configuration.KpiAutoCompleteMode.NeverShow;

            popup.ClearFilters();
            Point point;
            if (daxscilla != null)
            { 
                // Places the point one font height plus 5 pixels below the top of the caret
                // position.
                point = new Point(daxscilla.PointXFromPosition(position), daxscilla.PointYFromPosition(position) + daxscilla.FontHeight + 5);
            }
            else
            {
                // A position at or past the end is clamped to the last character. For example,
                // text "SUM(" (length 4) at position 4 measures index 3.
                point = textEdit.GetPositionFromCharIndex(position >= textEdit.Text.Length ? textEdit.Text.Length - 1 : position);
                point.Y += textEdit.Font.Height + 5;
            }

            popup.SetItems(items, filterString);
            
            // When nothing is left after filtering, the popup is not opened, and a popup that is
            // already open is left as it is.
            if (popup.VisibleItemsCount > 0)
            {
                // The container control is moved up by its own height, so its bottom edge sits at
                // the computed point.
                popupContainerEdit.Location = new Point(point.X, point.Y - popupContainerEdit.Size.Height);
                popupContainerEdit.ShowPopup();
            }
        }

        public bool HandleKey(KeyEventArgs key)
        {
            return popup.HandleKeyPress(key);
        }

        public void FilterItems(string filterString)
        {
            popup.FilterString = filterString;
        }
    }

}
