/*
 * Shows, positions and hides a completion list over a Scintilla C# editor, and routes keys to that
 * list while it is open. The constructor wraps the list control in a popup container and adds it
 * as a child of the editor, so its locations are in editor coordinates. Show records the caret
 * position it was given, loads and filters the items, and opens the container only when some item
 * stays visible. HandleKey later compares the caret against that recorded position. Hide runs its
 * work through the container's Invoke.
 */
using SydeLor;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Completion;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelriTia.UI.Controls;
using WelriTia.UI.Views.Editors;

namespace WelriTia.UI.Views.Editors
{
    public class CSharpAutoCompletePopupController : SydeLor.Contracts.IAutoCompletePopup<CompletionItem>, SydeLor.Contracts.IAutoCompletePopup
    {
        private readonly DevExpress.XtraEditors.PopupContainerEdit popupContainerEdit;
        private readonly CSharpAutoCompletePopup popup;
        private readonly ScintillaCSharp scintilla;
        private readonly CSharpAutoCompleteManager autoCompleter;
        /// <summary>
        /// Caret position passed to the latest Show. The Home/End check in HandleKey reads the text
        /// between this position and the current caret.
        /// </summary>
        private int lastShowPosition;

        public bool Visible => popupContainerEdit.IsPopupOpen;

        public CompletionItem SelectedItem => popup.SelectedItem;

        public CSharpAutoCompletePopupController(ScintillaCSharp scintilla, CSharpAutoCompleteManager autoCompleter)
        {
            this.scintilla = scintilla;
            this.autoCompleter = autoCompleter;
            popup = new CSharpAutoCompletePopup(autoCompleter);
            popupContainerEdit = new PopupContainerEditExt(popup);
            // Tooltips are hidden whenever the container closes, not only when Hide is called.
            popupContainerEdit.Closed += PopupContainerEdit_Closed;
            this.scintilla.Controls.Add(this.popupContainerEdit);
        }

        void SydeLor.Contracts.IAutoCompletePopup.FilterItems(string filterString)
        {
            FilterString = filterString;
        }

        public string FilterString { 
            get => popup.FilterString; 
            set => popup.FilterString = value; 
        }

        private void PopupContainerEdit_Closed(object sender, DevExpress.XtraEditors.Controls.ClosedEventArgs e)
        {
            popup.HideTooltips();
        }

        /// <summary>
        /// Does nothing while the list is closed. Otherwise it shifts the container down and calls
        /// ShowPopup again after the move.
        /// </summary>
        public void MoveDown(int pixels)
        {
            if (popupContainerEdit.IsPopupOpen)
            {
                popupContainerEdit.Location = new Point(popupContainerEdit.Location.X, popupContainerEdit.Location.Y + pixels);
                popupContainerEdit.ShowPopup();
            }
        }

        public void Hide()
        {
            popupContainerEdit.Invoke(new Action(() =>
            {
                popup.HideTooltips();
                popupContainerEdit.ClosePopup();
            }));
        }

        public void Show(int position, IReadOnlyList<CompletionItem> items, string filterString)
        {
            var arg = scintilla.CSharpCalltipManager;
            lastShowPosition = position;

            popup.ClearFilters();

            var x = scintilla.PointXFromPosition(position);
            
            int heightCorrection;
            // If a call tip is open and the caret's x lies left of the tip's right edge, the list
            // is pushed below the tip. For example, a 40-pixel tip gives a correction of 40 + 5 =
            // 45 pixels.
            if (arg.PopupVisible && x < arg.PopupLocation.X + arg.PopupSize.Width)
            {
                heightCorrection = scintilla.CSharpCalltipManager.PopupSize.Height + 5;
            }
            else
            {
                heightCorrection = 0;
            }

            // The target point is the top of the caret's line, plus the current line's height,
            // plus the call-tip correction.
            var popupLocation = new Point(x, scintilla.PointYFromPosition(position) + scintilla.Lines[scintilla.CurrentLine].Height + heightCorrection);

            popup.SetItems(items, filterString);

            // Subtracting the container's own height puts its bottom edge at the target point.
            popupContainerEdit.Location = new Point(popupLocation.X, popupLocation.Y - popupContainerEdit.Size.Height);

            // The items are still loaded when the filter leaves nothing visible, but no popup
            // opens.
            if (popup.VisibleItemsCount > 0)
            {
                popupContainerEdit.ShowPopup();
            }
        }

        /// <summary>
        /// Reads the text between two positions in either order, counting both ends. For example,
        /// positions 12 and 9 read 4 characters starting at 9.
        /// </summary>
        private string GetRange(int p1, int p2)
        {
            var start = p1 < p2 ? p1 : p2;
            var end = p1 > p2 ? p1 : p2;
            return scintilla.GetTextRange(start, end - start + 1);
        }

        /// <summary>
        /// Returns true when the key was consumed here. Returns false when the list is closed or
        /// ignores the key, so the editor handles it. Back, Delete and Escape return true without
        /// setting key.Handled.
        /// </summary>
        public bool HandleKey(KeyEventArgs key)
        {
            if (!popupContainerEdit.IsPopupOpen)
            {
                return false;
            }

            switch (key.KeyCode)
            {
                case Keys.Home:
                case Keys.End:
                    // The list closes only when the typed span holds a character other than a
                    // letter, digit or underscore.
                    if (GetRange(lastShowPosition, scintilla.Position).Any(c => !char.IsLetterOrDigit(c) && c != '_'))
                    {
                        Hide();
                        return true;
                    }
                    return false;
                case Keys.Back:
                    Hide();
                    return true;
                case Keys.Delete:
                    Hide();
                    return true;
                case Keys.Escape:
                    Hide();
                    return true;
                case Keys.Down:
                case Keys.Up:
                case Keys.PageDown:
                case Keys.PageUp:
                    // Navigation keys go to the list, and Handled is set only when the list uses
                    // the key.
                    if (popup.HandleKeyPress(key))
                    {
                        key.Handled = true;
                        return true;
                    }
                    return false;
                default:
                    if (popup.HandleKeyPress(key))
                    {
                        key.Handled = true;
                        return true;
                    }
                    return false;
            }
        }
    }
}
