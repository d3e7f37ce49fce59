/*
 * Shows, positions, filters and hides the autocomplete list for a host editor, either a Daxscilla
 * control or a TextEdit, depending on which constructor is used. Each constructor builds a
 * DaxAutoCompletePopup bound back to this controller and wraps it in a PopupContainerEditExt that
 * is added as a child of the host. Every later call acts on that pair. Show receives the caret
 * position, items and filter, and keeps the last items and filter in Items and FilterString.
 * SelectItem, SelectedItem and CurrentSkinIsDark pass straight through to the popup, as do keys
 * and filter changes.
 */
using SydeLor;
using SydeLor.Contracts;
using SydeLor.Features.AutoComplete;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WelriTia.UI.Views.Editors
{
    /// <summary>
    /// This class is the bridge between the "AutoComplete engine", and the AutoComplete popup, which
    /// is placed on a <see cref="PopupContainerEditExt"/> instatnce.
    /// </summary>
    public class DaxAutoCompletePopupController : IAutoCompletePopup<AutoCompleteItem>
    {
        private PopupContainerEditExt popupContainerEdit;
        private DaxAutoCompletePopup popup;
        private Daxscilla daxscilla;
        private TextEdit textEdit;

        /// <summary>
        /// Screen lookups need a real control; the Daxscilla host wins when set, otherwise the
        /// TextEdit host is used.
        /// </summary>
        private Control ParentControl => daxscilla as Control ?? textEdit;

        public event EventHandler<AutoCompleteItem> SelectItem
        {
            add => popup.SelectItem += value;
            remove => popup.SelectItem -= value;
        }

        public bool CurrentSkinIsDark
        {
            get => popup.CurrentSkinIsDark;
            set => popup.CurrentSkinIsDark = value;
        }

        /// <summary>
        /// Visibility is the container's popup-open state, not the popup control's own Visible
        /// flag.
        /// </summary>
        public bool Visible => popupContainerEdit.IsPopupOpen;

        public AutoCompleteItem SelectedItem => popup.SelectedItem;

        public DaxAutoCompletePopupController(TextEdit textEdit)
        {
            this.textEdit = textEdit;
            popup = new DaxAutoCompletePopup(this);
            popupContainerEdit = new PopupContainerEditExt(popup)
            {
                PopupMinimumSize = new Size(200, 70)
            };
            // The container becomes a child of the editor so the popup is anchored to it; Show
            // later moves it under the caret.
            this.textEdit.Controls.Add(popupContainerEdit);
        }

        public DaxAutoCompletePopupController(Daxscilla daxscilla)
        {
            this.daxscilla = daxscilla;
            popup = new DaxAutoCompletePopup(this);
            popupContainerEdit = new PopupContainerEditExt(popup)
            {
                PopupMinimumSize = new Size(200, 70)
            };
            this.daxscilla.Controls.Add(popupContainerEdit);
        }

        public void Hide()
        {
            // Invoke runs the close on the container's UI thread, so Hide can be called from code
            // on another thread; tooltips are hidden before the list closes.
            popupContainerEdit.Invoke((Action)(() =>
            {
                popup.HideTooltips();
                popupContainerEdit.ClosePopup();
            }));
        }

        internal IReadOnlyList<AutoCompleteItem> Items { get; private set; }
        internal string FilterString { get; private set; }

        public void Show(int position, IReadOnlyList<AutoCompleteItem> items, string filterString)
        {
            Items = items;
            FilterString = filterString;

            // The KPI button appears unless the user setting is NeverShow.
            popup.ShowKpiButton = ((SydeLor.Configuration.IAutoCompleteSettings)UI.Services.UiPreferences.Current.DaxscillaPreferences.CodeAssistPreferences).KpiAutoCompleteMode != SydeLor.Configuration.KpiAutoCompleteMode.NeverShow;

            popup.ClearFilters();

            Point pos;
            if (daxscilla != null)
            {
                // The anchor point sits one font height plus 5 pixels below the caret position, so
                // the list opens under the line being typed.
                pos = new Point(daxscilla.PointXFromPosition(position), daxscilla.PointYFromPosition(position) + daxscilla.FontHeight + 5);
            }
            else
            {
                // An index at or past the end is clamped to the last character; with text "SUM("
                // (length 4) and position 4, index 3 is used.
                pos = textEdit.GetPositionFromCharIndex(position >= textEdit.Text.Length ? textEdit.Text.Length - 1 : position);
                pos.Y += textEdit.Font.Height + 5;
            }

            popup.SetItems(items, filterString);
            // Captured before ShowPopup, because on the first show the popup has no handle yet and
            // cannot be measured, so a 100x100 placeholder is used until it is re-measured below.
            var createPopup = !popup.IsHandleCreated;

            Size size = popup.IsHandleCreated ? popup.CalcBestSize() : new Size(100, 100);
            // Nothing is shown when the filter leaves no visible items.
            if (popup.VisibleItemsCount > 0)
            {
                // The container is placed so its bottom edge lies on the anchor point and the
                // popup drops down from there.
                popupContainerEdit.Location = new Point(pos.X, pos.Y - popupContainerEdit.Size.Height);
                // Width is clamped between 200 pixels and 80% of the screen width; on a 1920-pixel
                // screen a best width of 150 gives 200, and one of 2000 gives 1536.
                popupContainerEdit.TargetWidth = Math.Max(Math.Min(size.Width, (int)(Screen.FromControl(ParentControl).Bounds.Width * 0.8)), 200);
                popupContainerEdit.ShowPopup();

                // Calculate the proper width of the popup, and update the size of the form accordingly.
                if (createPopup)
                {
                    // The size of the popup may have changed based on the number of items being shown:
                    size = popup.CalcBestSize();
                    popup.ParentForm.Width = size.Width;
                }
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
