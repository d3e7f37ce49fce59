// Stands in for DevExpress (DevExpress.XtraGrid.Views.Tile): a view that shows each row of the grid's
// data source as a tile in a scrolling list, with focus and click events.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Html;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Tile
{
    /// <summary>
    /// A ListBox added to the grid on Attach plays the tile view: it holds one index per row of a
    /// BindingSource over the grid's data source, and its selection changes and item clicks raise
    /// the view's focus and click events.
    /// </summary>
    public enum TileViewLayoutMode { Default, List, Kanban }
    public enum HighlightFocusedTileStyle { Default, None, Border, Content }
    public class TileViewOptionsTiles
    {
        public TileViewLayoutMode LayoutMode { get; set; }
        public HighlightFocusedTileStyle HighlightFocusedTileStyle { get; set; }
        public Orientation Orientation { get; set; } = Orientation.Horizontal;
        public Padding Padding { get; set; }
        public int IndentBetweenItems { get; set; } = 4;
        public int IndentBetweenGroups { get; set; }
        public Size ItemSize { get; set; } = new Size(240, 48);
        public bool AllowPressAnimation { get; set; } = true;
        public HorzAlignment HorizontalContentAlignment { get; set; }
        public VertAlignment VerticalContentAlignment { get; set; }
    }
    public class TileViewOptionsBehavior { public bool AllowMousePanning { get; set; } public bool ReadOnly { get; set; } public bool Editable { get; set; } = true; }
    public class TileViewOptionsHtmlTemplate { public DefaultBoolean AllowContentSelection { get; set; } public bool ItemAutoHeight { get; set; } }
    public class TileViewCustomItemTemplateEventArgs : EventArgs
    {
        public TileViewCustomItemTemplateEventArgs(int rowHandle, HtmlTemplate template) { RowHandle = rowHandle; Template = template; }
        public int RowHandle { get; }
        public HtmlTemplate Template { get; set; }
    }
    public class TileViewHtmlElementMouseEventArgs : HtmlElementMouseEventArgs { public int RowHandle { get; set; } }

    /// <summary>Lists the rows of the grid's data source as tiles; the first string fields of a row are its text.</summary>
    public class TileView : ColumnView
    {
        ListBox list;
        readonly BindingSource binding = new BindingSource();
        public TileViewOptionsTiles OptionsTiles { get; } = new TileViewOptionsTiles();
        public TileViewOptionsBehavior OptionsBehavior { get; } = new TileViewOptionsBehavior();
        public TileViewOptionsHtmlTemplate OptionsHtmlTemplate { get; } = new TileViewOptionsHtmlTemplate();
        public HtmlTemplateCollection TileHtmlTemplates { get; } = new HtmlTemplateCollection();
        public event EventHandler<TileViewCustomItemTemplateEventArgs> CustomItemTemplate;
        public event EventHandler FocusedRowObjectChanged;
        public event EventHandler<TileViewHtmlElementMouseEventArgs> HtmlElementMouseClick;
        public override int RowCount => binding.Count;
        public int FocusedRowHandle { get => list?.SelectedIndex ?? -1; set { if (list != null && value >= -1 && value < list.Items.Count) list.SelectedIndex = value; } }
        public object GetRow(int rowHandle) => rowHandle >= 0 && rowHandle < binding.Count ? binding[rowHandle] : null;
        public object GetFocusedRow() => GetRow(FocusedRowHandle);
        internal override void Attach(GridControl grid)
        {
            list = new ListBox { Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawFixed, IntegralHeight = false, BorderStyle = BorderStyle.None };
            // Clamped to 16–255 because a ListBox item is at most 255 high, so taller tiles are
            // cut short; ItemSize.Width, LayoutMode and Orientation have no effect here, while
            // DevExpress sizes and arranges tiles by them.
            list.ItemHeight = Math.Max(16, Math.Min(255, OptionsTiles.ItemSize.Height));
            list.DrawItem += DrawTile;
            list.SelectedIndexChanged += (s, e) => FocusedRowObjectChanged?.Invoke(this, EventArgs.Empty);
            list.MouseClick += (s, e) => { int i = list.IndexFromPoint(e.Location); if (i >= 0) HtmlElementMouseClick?.Invoke(this, new TileViewHtmlElementMouseEventArgs { RowHandle = i, MouseArgs = e }); };
            grid.Controls.Add(list);
            OnDataSourceChanged();
        }
        internal override void Detach() { if (list != null) { list.Parent?.Controls.Remove(list); list.Dispose(); list = null; } }
        internal override void OnDataSourceChanged()
        {
            if (updating > 0) return;
            binding.DataSource = GridControl?.DataSource;
            if (list == null) return;
            list.BeginUpdate(); list.Items.Clear();
            for (int i = 0; i < binding.Count; i++) list.Items.Add(i);
            list.EndUpdate();
            RaiseDataSourceChanged();
            GridControl?.RaiseDataSourceChanged();
        }
        string TileText(int rowHandle)
        {
            var row = GetRow(rowHandle); if (row == null) return "";
            var values = TypeDescriptor.GetProperties(row).Cast<PropertyDescriptor>().Select(p => p.GetValue(row)).Where(v => v is string s && s.Length > 0).Take(3);
            return string.Join(Environment.NewLine, values);
        }
        void DrawTile(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            // A template a handler assigns here is never used: this stub draws only the first
            // three non-empty string properties of the row, unlike DevExpress, which renders the
            // assigned HTML template.
            CustomItemTemplate?.Invoke(this, new TileViewCustomItemTemplateEventArgs(e.Index, TileHtmlTemplates.Count > 0 ? TileHtmlTemplates[0] : null));
            var r = Rectangle.Inflate(e.Bounds, -OptionsTiles.IndentBetweenItems / 2, -OptionsTiles.IndentBetweenItems / 2);
            bool focused = (e.State & DrawItemState.Selected) != 0;
            e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
            if (focused && OptionsTiles.HighlightFocusedTileStyle != HighlightFocusedTileStyle.None) { using var p = new Pen(SystemColors.Highlight, 2); e.Graphics.DrawRectangle(p, r); }
            else e.Graphics.DrawRectangle(SystemPens.ControlLight, r);
            TextRenderer.DrawText(e.Graphics, TileText(e.Index), e.Font, Rectangle.Inflate(r, -4, -2), SystemColors.WindowText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
