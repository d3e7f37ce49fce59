/*
 * Shows completion items in an HTML-drawn list box, with a bar of check buttons, one per item
 * type, that narrow the list by type. SetItems stores every item in allItems, and the FilterString
 * setter re-filters them. Both then rebuild the visible list, update which type buttons are shown
 * and preselect an item, in that order. Rebuilding the list recomputes availableItemTypes, so
 * button visibility must be updated after it. Checking a button only rebuilds the list.
 */
using SydeLor;
using SydeLor.Configuration;
using SydeLor.Features.AutoComplete;
using SydeLor.PopupControl;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelriTia.UI.Services;

namespace WelriTia.UI.Views.Editors
{
    public partial class DaxAutoComplete : XtraUserControl
    {
        /// <summary>
        /// Holds every item from the last SetItems, with each AutoCompleteItem as its Value. The
        /// list box only ever holds a filtered, sorted subset of these.
        /// </summary>
        private List<ImageListBoxItem> allItems = new List<ImageListBoxItem>();
        /// <summary>
        /// Indexed by AutoCompleteItemType cast to int, so every type used must map to 0 through 6.
        /// True means that type's button is checked.
        /// </summary>
        private bool[] filters = new bool[7];
        private string _filterString;
        /// <summary>
        /// Holds the types that produced at least one item matching the text in the last filtering
        /// pass. It decides which toggle buttons are shown.
        /// </summary>
        private bool[] availableItemTypes = new bool[7];

        public DaxAutoComplete()
        {
            InitializeComponent();
            sharedResources1.DpiControl = this;
            // Not selectable, so clicking the popup does not take focus from the editor.
            // Navigation keys reach it through HandleKeyPress.
            SetStyle(ControlStyles.Selectable, false);
            listBox.AllowHtmlDraw = DefaultBoolean.True; // this causes the items to be rendered as multi-line items (see https://docs.devexpress.com/WindowsForms/DevExpress.XtraEditors.ImageListBoxControl.AllowHtmlDraw)
            listBox.DoubleClick += ListBox_DoubleClick;

            lblFilter.Visible = false;

            barFunctions.Tag = AutoCompleteItemType.Function;
            barColumns.Tag = AutoCompleteItemType.Column;
            barMeasures.Tag = AutoCompleteItemType.Measure;
            barVariables.Tag = AutoCompleteItemType.Variable;
            barTables.Tag = AutoCompleteItemType.Table;
            barKeywords.Tag = AutoCompleteItemType.Keyword;
            // The tags link each button to its item type. barItemCheckedChange and
            // UpdateItemTypesVisibility cast them back, so every check item on barManager needs
            // one.
            barKPIs.Tag = AutoCompleteItemType.KPI;
        }

        public bool ShowKpiButton
        {
            get => barKPIs.Visibility != BarItemVisibility.Never;
            // UpdateItemTypesVisibility also writes this property, as it does for every check
            // item, each time SetItems or FilterString rebuilds the list.
            set { barKPIs.Visibility = value ? BarItemVisibility.OnlyInRuntime : BarItemVisibility.Never; }
        }

        private void ListBox_DoubleClick(object sender, System.EventArgs e)
        {
            if (listBox.SelectedItem is ImageListBoxItem lbi && lbi.Value is AutoCompleteItem aci)
            {
                SelectItem?.Invoke(this, aci);
            }
        }

        public event System.EventHandler<AutoCompleteItem> SelectItem;

        public void ClearFilters()
        {
            // A fresh all-false array means no type filter, so every type passes after a reset.
            filters = new bool[7];
            foreach (var cb in barManager.Items.OfType<BarCheckItem>())
            {
                cb.Checked = false;
            }
        }

        /// <summary>
        /// No type filter applies when every button is checked or none is. For example, with only
        /// Columns checked, IsAllVisible is false and only columns pass.
        /// </summary>
        private bool IsAllVisible() => filters.All(f => f) || filters.All(f => !f);
        private bool IsVisible(AutoCompleteItemType type) => filters[(int)type];
        public string FilterString
        {
            get => _filterString;
            set
            {
                _filterString = value;
                lblFilter.Text = AutoCompletePopupHelper.GetVisibleFilterString(_filterString);
                UpdateVisibleItems();
                UpdateItemTypesVisibility();
                SelectDefaultItem();
            }
        }

        private void UpdateVisibleItems()
        {
            listBox.Items.BeginUpdate();
            listBox.Items.Clear();

            // ToList forces the lazy filter to run in full, which fills availableItemTypes before
            // UpdateItemTypesVisibility reads it.
            var items = GetFilteredListBoxItems().ToList().OrderBy(i => (AutoCompleteItem)i.Value, AutoCompleteItemComparer.Instance).ToArray();
            listBox.Items.AddRange(items);

            listBox.Items.EndUpdate();
        }

        private void UpdateItemTypesVisibility()
        {
            foreach (var cb in barManager.Items.OfType<BarCheckItem>())
            {
                cb.Visibility = availableItemTypes[(int)(AutoCompleteItemType)cb.Tag] ? BarItemVisibility.OnlyInRuntime : BarItemVisibility.Never;
            }
        }

        private IEnumerable<ImageListBoxItem> GetFilteredListBoxItems()
        {
            var visibleText = AutoCompletePopupHelper.GetVisibleFilterString(_filterString);
            // Reset on every pass. Types excluded by the text filter stay false.
            availableItemTypes = new bool[7];
            foreach (var lbi in allItems)
            {
                var aci = lbi.Value as AutoCompleteItem;
                // With no visible filter text, every item is kept and shown with its plain text,
                // and IsVisible is not consulted.
                if (string.IsNullOrEmpty(visibleText))
                {
                    lbi.Description = aci.DisplayText;
                }
                else
                {
                    // Must run before aci.IsVisible is read and before CurrentFilterDetails is
                    // used below.
                    AutoCompletePopupHelper.UpdateHighlightRange(aci, _filterString, Settings.AutoCompleteFilterMode);
                    if (!aci.IsVisible) continue;

                    var desc = "";
                    // Matched segments are wrapped in <b> tags and drawn bold because
                    // AllowHtmlDraw is on. For example, segments "SUM" (matched) and "X" give
                    // "<b>SUM</b>X".
                    aci.CurrentFilterDetails.SplitText(aci.DisplayText, _filterString, (s, b) =>
                    {
                        desc += $"{(b ? "<b>" : "")}{s}{(b ? "</b>" : "")}";
                    });

                    lbi.Description = desc;
                }
                // The type is marked before the type check, so a type hidden by an unchecked
                // button still keeps its button visible.
                availableItemTypes[(int)aci.ItemType] = true;
                if (!IsAllVisible() && !IsVisible(aci.ItemType)) continue;
                yield return lbi;
            }
        }

        private IDaxCodeAssistSettings Settings => UiPreferences.Current.DaxscillaPreferences.CodeAssistPreferences;
        
        public void SetItems(IList<AutoCompleteItem> items, string filterString)
        {
            var visibleFilterString = AutoCompletePopupHelper.GetVisibleFilterString(filterString);
            _filterString = filterString;
            lblFilter.Text = visibleFilterString;

            allItems.Clear();
            // The image index comes from GetImageIndex, and the description starts as the plain
            // DisplayText until filtering rewrites it.
            allItems.AddRange(items.Select(aci => new ImageListBoxItem(aci, aci.DisplayText) { ImageOptions = { ImageIndex = GetImageIndex(aci.ItemType) } }));
            UpdateVisibleItems();
            UpdateItemTypesVisibility();

            SelectDefaultItem();
        }

        private void SelectDefaultItem()
        {
            if (listBox.Items.Count > 0)
            {
                // The index is chosen over the visible items in their sorted list order.
                listBox.SelectedIndex = AutoCompletePopupHelper.GetDefaultSelection(listBox.Items.Select(i => (AutoCompleteItem)i.Value), _filterString, Settings.PreselectFromPastUsage);
            }
        }

        public int VisibleItemsCount => listBox.Items.Count;


        /// <summary>
        /// These indexes match the ImageIndex set on each type's bar button in the designer. Any
        /// other type gets -1.
        /// </summary>
        private static int GetImageIndex(AutoCompleteItemType itemType)
        {
            switch (itemType)
            {
                case AutoCompleteItemType.Function: return 9;
                case AutoCompleteItemType.Column: return 6;
                case AutoCompleteItemType.Keyword: return 79;
                case AutoCompleteItemType.Measure: return 28;
                case AutoCompleteItemType.Table: return 34;
                case AutoCompleteItemType.Variable: return 78;
                case AutoCompleteItemType.KPI: return 101;
                default: return -1;
            }
        }

        private void barItemCheckedChange(object sender, ItemClickEventArgs e)
        {
            var item = sender as BarCheckItem;
            // Only the list is rebuilt here; neither UpdateItemTypesVisibility nor
            // SelectDefaultItem is called.
            filters[(int)(AutoCompleteItemType)item.Tag] = item.Checked;
            UpdateVisibleItems();
        }

        public AutoCompleteItem SelectedItem
        {
            get
            {
                // Returns null when no row is selected.
                if (listBox.SelectedIndex < 0) return null;
                return listBox.Items[listBox.SelectedIndex].Value as AutoCompleteItem;
            }
        }

        /// <summary>
        /// Moves the selection for the navigation keys; true when the key moved it.
        /// </summary>
        public bool HandleKeyPress(KeyEventArgs e)
        {
            // The page size comes from the height of the top visible row. An empty list uses 1, so
            // the divisions below never divide by zero.
            var itemHeight = listBox.Items.Count > 0 ? listBox.GetItemRectangle(listBox.TopIndex).Height : 1;
            switch (e.KeyCode)
            {
                // Each case fires only while the selection can still move; otherwise the method
                // returns false and the key falls through. Down from no selection (-1) moves to
                // index 0.
                case Keys.Down when listBox.SelectedIndex < listBox.ItemCount - 1:
                    listBox.SelectedIndex++; return true;
                case Keys.Up when listBox.SelectedIndex > 0:
                    listBox.SelectedIndex--; return true;
                case Keys.Next when listBox.SelectedIndex < listBox.ItemCount - 1:
                    // Page Down jumps by one page less one row. With a client height of 150 and
                    // rows of 15, a page is 10 rows, so index 3 moves to 12, capped at the last
                    // item.
                    listBox.SelectedIndex = System.Math.Min(listBox.ItemCount - 1, listBox.SelectedIndex + listBox.ClientSize.Height / itemHeight - 1);
                    return true;
                case Keys.Prior when listBox.SelectedIndex > 0:
                    // Page Up mirrors Page Down: from 12 with 10 rows a page, it returns to 3,
                    // with 0 as the floor.
                    listBox.SelectedIndex = System.Math.Max(0, listBox.SelectedIndex - listBox.ClientSize.Height / itemHeight + 1);
                    return true;
            }
            return false;
        }
    }
}
