using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Microsoft.CodeAnalysis.Completion;
using WelriTia.UI.Controls;

namespace WelriTia.UI.Views.Editors
{
    /// <summary>
    /// The C# completion list: the completion items whose filter text holds the typed text (those
    /// that start with it first), the best match selected, the selected item's description in a
    /// tooltip beside the list, and a tool bar below it (the popup edit places it on its form).
    /// </summary>
    internal class CSharpAutoCompletePopup : XtraUserControl, IAutoCompletePopupControl
    {
        private readonly CSharpAutoCompleteManager autoCompleter;
        private readonly ListBoxControl listBox;
        private readonly BarManager barManager;
        private readonly Bar bar1;
        private readonly StandaloneBarDockControl standaloneBarDockControl1;
        private readonly ToolTip tooltip = new ToolTip();
        private IReadOnlyList<CompletionItem> allItems = [];
        private string filterString = "";

        public CSharpAutoCompletePopup(CSharpAutoCompleteManager autoCompleter)
        {
            this.autoCompleter = autoCompleter;
            listBox = new ListBoxControl { Dock = DockStyle.Fill, DisplayMember = nameof(CompletionItem.DisplayText) };
            listBox.DoubleClick += (s, e) => autoCompleter.Commit(SelectedItem);
            listBox.SelectedIndexChanged += (s, e) => ShowDescription();
            // The popup edit makes its list at least as wide as this tool bar.
            standaloneBarDockControl1 = new StandaloneBarDockControl { Name = "standaloneBarDockControl1", Text = DesignerStrings.CSharpAutoCompletePopup_standaloneBarDockControl1_Text, Dock = DockStyle.Bottom, Height = 24, MinimumSize = new System.Drawing.Size(250, 24) };
            barManager = new BarManager { Form = this };
            barManager.DockControls.Add(standaloneBarDockControl1);
            bar1 = new Bar(barManager, DesignerStrings.CSharpAutoCompletePopup_bar1_Text) { DockStyle = BarDockStyle.Standalone, StandaloneBarDockControl = standaloneBarDockControl1 };
            Controls.Add(listBox);
            Controls.Add(standaloneBarDockControl1);
            SetStyle(ControlStyles.Selectable, false);
        }

        public BarManager BarManager => barManager;
        public StandaloneBarDockControl BarDockControl => standaloneBarDockControl1;

        public CompletionItem SelectedItem => listBox.SelectedItem as CompletionItem;

        public int VisibleItemsCount => listBox.Items.Count;

        public string FilterString
        {
            get => filterString;
            set
            {
                filterString = value ?? "";
                UpdateVisibleItems();
            }
        }

        public void SetItems(IReadOnlyList<CompletionItem> items, string filter)
        {
            allItems = items ?? [];
            FilterString = filter;
        }

        /// <summary>The list has no kind filters of its own; the typed text filters it.</summary>
        public void ClearFilters() => filterString = "";

        private void UpdateVisibleItems()
        {
            var visible = allItems.Where(i => i.FilterText.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(i => i.FilterText.StartsWith(filterString, StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                .ThenBy(i => i.SortText, StringComparer.OrdinalIgnoreCase).ToArray();
            listBox.BeginUpdate();
            listBox.Items.Clear();
            listBox.Items.AddRange(visible);
            listBox.EndUpdate();
            if (visible.Length == 0) return;
            // The item spelled as typed wins, then the first that starts with the typed text.
            var best = Array.FindIndex(visible, i => i.FilterText == filterString);
            listBox.SelectedIndex = best >= 0 ? best : 0;
        }

        /// <summary>Up, Down, PageUp and PageDown move the selection; other keys are the editor's.</summary>
        public bool HandleKeyPress(KeyEventArgs key)
        {
            if (listBox.Items.Count == 0) return false;
            var page = Math.Max(1, listBox.ClientSize.Height / Math.Max(1, listBox.ItemHeight));
            var step = key.KeyCode switch { Keys.Down => 1, Keys.Up => -1, Keys.PageDown => page, Keys.PageUp => -page, _ => 0 };
            if (step == 0) return false;
            listBox.SelectedIndex = Math.Max(0, Math.Min(listBox.Items.Count - 1, listBox.SelectedIndex + step));
            return true;
        }

        private void ShowDescription()
        {
            var text = Visible ? autoCompleter.GetDescription(SelectedItem) : null;
            if (string.IsNullOrEmpty(text)) HideTooltips();
            else tooltip.Show(text, this, Width + 2, 0);
        }

        public void HideTooltips() => tooltip.Hide(this);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                tooltip.Dispose();
                barManager.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
