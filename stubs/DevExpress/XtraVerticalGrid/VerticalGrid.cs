// Stands in for DevExpress: the vertical grid and property grid (DevExpress.XtraVerticalGrid) and the property
// description panel. Rows are drawn top to bottom (caption column, then one value column per record); category
// rows expand and collapse on click; a click focuses a row; a double click edits the value in place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid.ViewInfo;

namespace DevExpress.XtraVerticalGrid.Rows
{
    public class RowProperties
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public RepositoryItem RowEdit { get; set; }
        public bool ReadOnly { get; set; }
        public int ImageIndex { get; set; } = -1;
        /// <summary>
        /// In this stub, ToolTip only serves as the description panel's fallback text and is never
        /// shown on hover, unlike DevExpress, which shows it as a hint over the row.
        /// </summary>
        public string ToolTip { get; set; }
        public object Value { get; set; }
        public Type RowType { get; set; }
        public string Format { get; set; }
    }

    public class VGridRows : Collection<BaseRow>
    {
        private readonly BaseRow parent;
        internal VGridRows(BaseRow parent) { this.parent = parent; }
        internal VGridControlBase Grid { get; set; }
        protected override void InsertItem(int index, BaseRow item) { item.ParentRow = parent; item.Grid = Grid ?? parent?.Grid; base.InsertItem(index, item); (Grid ?? parent?.Grid)?.LayoutChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); (Grid ?? parent?.Grid)?.LayoutChanged(); }
        protected override void ClearItems() { base.ClearItems(); (Grid ?? parent?.Grid)?.LayoutChanged(); }
        public BaseRow this[string name] => this.FirstOrDefault(r => r.Name == name);
        public BaseRow GetRowByFieldName(string fieldName, bool recursive = true)
        {
            foreach (var r in this)
            {
                if (r.Properties.FieldName == fieldName) return r;
                if (recursive && r.ChildRows.GetRowByFieldName(fieldName) is { } c) return c;
            }
            return null;
        }
        public void AddRange(BaseRow[] rows) { foreach (var r in rows) Add(r); }
    }

    public abstract class BaseRow
    {
        private VGridControlBase grid;
        protected BaseRow() { ChildRows = new VGridRows(this); }
        public string Name { get; set; }
        public RowProperties Properties { get; } = new RowProperties();
        public VGridRows ChildRows { get; }
        public bool HasChildren => ChildRows.Count > 0;
        public BaseRow ParentRow { get; internal set; }
        public bool Expanded { get; set; } = true;
        public bool Visible { get; set; } = true;
        public int Height { get; set; } = -1;
        public object Tag { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public int Level => ParentRow == null ? 0 : ParentRow.Level + 1;
        public VGridControlBase Grid { get => grid; internal set { grid = value; foreach (var c in ChildRows) c.Grid = value; } }
        public override string ToString() => Properties.Caption ?? Properties.FieldName ?? Name;
    }

    public class EditorRow : BaseRow
    {
        public EditorRow() { }
        public EditorRow(string fieldName) { Properties.FieldName = fieldName; }
    }

    public class CategoryRow : BaseRow
    {
        public CategoryRow() { }
        public CategoryRow(string caption) { Properties.Caption = caption; }
    }
}

namespace DevExpress.XtraVerticalGrid.Events
{
    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(BaseRow row, BaseRow oldRow) { Row = row; OldRow = oldRow; }
        public BaseRow Row { get; }
        public BaseRow OldRow { get; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class GetCustomRowCellStyleEventArgs : EventArgs
    {
        public GetCustomRowCellStyleEventArgs(BaseRow row, int recordIndex, AppearanceObject appearance) { Row = row; RecordIndex = recordIndex; Appearance = appearance; }
        public BaseRow Row { get; }
        public int RecordIndex { get; }
        /// <summary>
        /// CellIndex is fixed at 0 in this stub, whereas DevExpress reports which cell of a
        /// multi-editor row is being styled.
        /// </summary>
        public int CellIndex => 0;
        public AppearanceObject Appearance { get; }
    }
    public delegate void GetCustomRowCellStyleEventHandler(object sender, GetCustomRowCellStyleEventArgs e);

    public class CustomDrawRowHeaderCellEventArgs : EventArgs
    {
        public CustomDrawRowHeaderCellEventArgs(GraphicsCache cache, BaseRow row, Rectangle bounds, AppearanceObject appearance, int imageIndex)
        { Cache = cache; Row = row; Bounds = bounds; Appearance = appearance; ImageIndex = imageIndex; Caption = row.ToString(); }
        public GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public BaseRow Row { get; }
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public int ImageIndex { get; set; }
        public string Caption { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void CustomDrawRowHeaderCellEventHandler(object sender, CustomDrawRowHeaderCellEventArgs e);

    public class CustomPropertyDescriptorsEventArgs : EventArgs
    {
        public CustomPropertyDescriptorsEventArgs(object source, ITypeDescriptorContext context, PropertyDescriptorCollection properties) { Source = source; Context = context; Properties = properties; }
        public object Source { get; }
        public ITypeDescriptorContext Context { get; }
        public PropertyDescriptorCollection Properties { get; set; }
    }
    public delegate void CustomPropertyDescriptorsEventHandler(object sender, CustomPropertyDescriptorsEventArgs e);
}

namespace DevExpress.XtraVerticalGrid
{
    public enum CategoryLevelIndentStyle { Default, Solid, Tree }

    /// <summary>
    /// Of these view options, this stub reads only ShowRootCategories and
    /// AllowReadOnlyRowAppearance. The others keep their values but change nothing on screen,
    /// unlike DevExpress, where options such as ShowButtons and CategoryLevelIndentStyle change how
    /// rows are drawn.
    /// </summary>
    public class VGridOptionsView
    {
        public bool ShowEmptyRowImage { get; set; }
        public bool ShowRootCategories { get; set; } = true;
        public DefaultBoolean AllowReadOnlyRowAppearance { get; set; }
        public CategoryLevelIndentStyle CategoryLevelIndentStyle { get; set; }
        public bool ShowRootLevelIndent { get; set; } = true;
        public bool ShowButtons { get; set; } = true;
        public int FixedLineWidth { get; set; } = 1;
        public int MinRowAutoHeight { get; set; }
    }

    /// <summary>
    /// Only Editable is read in this stub. ResizeRowHeaders and UseEnterAsTab are stored with no
    /// effect, whereas in DevExpress they let the user drag the header width and make Enter move
    /// focus to the next row.
    /// </summary>
    public class VGridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ResizeRowHeaders { get; set; } = true;
        public bool UseEnterAsTab { get; set; }
    }

    public class OptionsCollectionEditor
    {
        /// <summary>
        /// UseDXCollectionEditor is kept, but this stub never opens a collection editor, whereas
        /// DevExpress uses it to choose its own collection editor over the standard one.
        /// </summary>
        public bool UseDXCollectionEditor { get; set; }
    }

    /// <summary>Rows down the left, values to the right, one value column per record.</summary>
    public abstract partial class VGridControlBase : Control
    {
        private int updateCount;
        private BaseRow focusedRow;
        private TextBox editor;
        private BaseRow editingRow;
        private int scrollTop;

        protected VGridControlBase()
        {
            Rows = new VGridRows(null) { Grid = this };
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            LookAndFeel = new UserLookAndFeel(this);
        }

        public VGridRows Rows { get; }
        public VGridOptionsView OptionsView { get; } = new VGridOptionsView();
        public VGridOptionsBehavior OptionsBehavior { get; } = new VGridOptionsBehavior();
        public UserLookAndFeel LookAndFeel { get; }
        /// <summary>
        /// ImageList is kept, but no image is ever drawn from it, even though a row's ImageIndex
        /// reaches the header draw event; DevExpress paints row images from this list.
        /// </summary>
        public object ImageList { get; set; }
        public int RowHeaderWidth { get; set; } = 150;
        public int RecordWidth { get; set; } = 150;
        public Control ActiveEditor => editor;
        public bool IsEditing => editor != null;
        public int FocusedRecord { get; set; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        public BaseRow FocusedRow
        {
            get => focusedRow;
            set
            {
                if (focusedRow == value) return;
                CloseEditor();
                var old = focusedRow;
                focusedRow = value;
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(value, old));
                Invalidate();
            }
        }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event GetCustomRowCellStyleEventHandler RecordCellStyle;
        public event CustomDrawRowHeaderCellEventHandler CustomDrawRowHeaderCell;
        public event EventHandler HiddenEditor;
        public event EventHandler ShownEditor;
        public event EventHandler CellValueChanged;

        public void BeginUpdate() => updateCount++;
        public void EndUpdate() { if (updateCount > 0 && --updateCount == 0) LayoutChanged(); }
        public void LayoutChanged() { if (updateCount == 0) Invalidate(); }
        public void InvalidateData() => Invalidate();
        /// <summary>
        /// ForceInitialize does nothing in this stub, whereas in DevExpress it makes the control
        /// finish its initialization at once.
        /// </summary>
        public void ForceInitialize() { }
        public void ExpandAllRows() { foreach (var r in AllRows()) r.Expanded = true; Invalidate(); }
        public void CollapseAllRows() { foreach (var r in AllRows()) r.Expanded = false; Invalidate(); }
        public BaseRow GetRowByFieldName(string fieldName) => Rows.GetRowByFieldName(fieldName);
        public BaseRow GetFirstVisible() => VisibleRows().FirstOrDefault();

        protected IEnumerable<BaseRow> AllRows()
        {
            IEnumerable<BaseRow> Walk(IEnumerable<BaseRow> rows) => rows.SelectMany(r => new[] { r }.Concat(Walk(r.ChildRows)));
            return Walk(Rows);
        }

        protected IEnumerable<BaseRow> VisibleRows()
        {
            IEnumerable<BaseRow> Walk(IEnumerable<BaseRow> rows) => rows.Where(r => r.Visible).SelectMany(r => new[] { r }.Concat(r.Expanded ? Walk(r.ChildRows) : Enumerable.Empty<BaseRow>()));
            return Walk(Rows);
        }

        public abstract int RecordCount { get; }
        public abstract object GetCellValue(BaseRow row, int recordIndex);
        public abstract void SetCellValue(BaseRow row, int recordIndex, object value);
        protected virtual bool IsRowReadOnly(BaseRow row) => row.Properties.ReadOnly || !OptionsBehavior.Editable;

        /// <summary>
        /// The in-place editor here is always a plain borderless TextBox, whatever RowEdit holds,
        /// unlike DevExpress, which opens the repository item assigned to the row or a default
        /// editor for the value's type.
        /// </summary>
        public void ShowEditor()
        {
            if (focusedRow == null || focusedRow is CategoryRow || IsRowReadOnly(focusedRow) || RecordCount == 0) return;
            var index = VisibleRows().ToList().IndexOf(focusedRow);
            editingRow = focusedRow;
            editor = new TextBox { BorderStyle = BorderStyle.None, Text = Display(GetCellValue(focusedRow, FocusedRecord)) };
            editor.Bounds = new Rectangle(RowHeaderWidth + FocusedRecord * RecordWidth + 3, (index - scrollTop) * RowHeight + 3, RecordWidth - 6, RowHeight - 6);
            editor.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { PostEditor(); CloseEditor(); } else if (e.KeyCode == Keys.Escape) CloseEditor(); };
            editor.LostFocus += (s, e) => { PostEditor(); CloseEditor(); };
            Controls.Add(editor);
            editor.Focus();
            ShownEditor?.Invoke(this, EventArgs.Empty);
        }

        public void PostEditor()
        {
            if (editor == null || editingRow == null) return;
            try { SetCellValue(editingRow, FocusedRecord, editor.Text); }
            catch (Exception ex)
            {
                // A refused value: the editor closes on the old value and the message is shown.
                CloseEditor();
                DevExpress.XtraEditors.XtraMessageBox.Show(FindForm(), ex.Message, DevExpress.XtraEditors.Controls.Localizer.GetString(DevExpress.XtraEditors.Controls.StringId.CaptionError), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            CellValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public void CloseEditor()
        {
            if (editor == null) return;
            var e = editor;
            editor = null; editingRow = null;
            Controls.Remove(e);
            e.Dispose();
            HiddenEditor?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        /// <summary>
        /// Every row shares one height taken from the font (Font.Height + 8), so BaseRow.Height and
        /// MinRowAutoHeight do nothing in this stub, unlike DevExpress, which honours per-row
        /// heights.
        /// </summary>
        private int RowHeight => Font.Height + 8;

        internal static string Display(object value) => value switch
        {
            null => "",
            IFormattable f => f.ToString(null, CultureInfo.CurrentCulture),
            IEnumerable e when !(value is string) => "(" + e.Cast<object>().Count() + ")",
            _ => value.ToString(),
        };

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (CanFocus) Focus();
            var rows = VisibleRows().ToList();
            var i = e.Y / RowHeight + scrollTop;
            if (i < 0 || i >= rows.Count) return;
            var row = rows[i];
            if (row.HasChildren && e.X < 16 + row.Level * 12) { row.Expanded = !row.Expanded; Invalidate(); }
            if (e.X > RowHeaderWidth && RecordCount > 0) FocusedRecord = Math.Min(RecordCount - 1, (e.X - RowHeaderWidth) / RecordWidth);
            FocusedRow = row;
            if (e.Clicks == 2) { if (row is CategoryRow) { row.Expanded = !row.Expanded; Invalidate(); } else ShowEditor(); }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            scrollTop = Math.Max(0, Math.Min(VisibleRows().Count() - 1, scrollTop - Math.Sign(e.Delta) * 3));
            CloseEditor();
            Invalidate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var rows = VisibleRows().ToList();
            var i = focusedRow == null ? -1 : rows.IndexOf(focusedRow);
            if (e.KeyCode == Keys.Down && i + 1 < rows.Count) FocusedRow = rows[i + 1];
            else if (e.KeyCode == Keys.Up && i > 0) FocusedRow = rows[i - 1];
            else if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Enter) ShowEditor();
        }

        /// <summary>
        /// Painting uses system colors only and ignores LookAndFeel, so skins have no effect here
        /// as they would in DevExpress. There is no scroll bar either; only the mouse wheel moves
        /// scrollTop.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            int h = RowHeight, y = 0;
            using var cache = new GraphicsCache(g);
            using var grid = new Pen(SystemColors.ControlLight);
            foreach (var row in VisibleRows().Skip(scrollTop))
            {
                if (y > Height) break;
                var header = new Rectangle(0, y, RowHeaderWidth, h);
                var appearance = new AppearanceObject(row.Appearance);
                var focused = row == focusedRow;
                if (row is CategoryRow) appearance.BackColor = SystemColors.Control;
                if (focused) { appearance.BackColor = SystemColors.Highlight; appearance.ForeColor = SystemColors.HighlightText; }
                var draw = new CustomDrawRowHeaderCellEventArgs(cache, row, header, appearance, row.Properties.ImageIndex);
                CustomDrawRowHeaderCell?.Invoke(this, draw);
                if (!draw.Handled)
                {
                    g.FillRectangle(new SolidBrush(appearance.GetBackColor()), header);
                    var indent = 4 + row.Level * 12;
                    if (row.HasChildren) g.DrawString(row.Expanded ? "−" : "+", Font, new SolidBrush(appearance.GetForeColor()), indent, y + 3);
                    var captionFont = row is CategoryRow ? new Font(Font, FontStyle.Bold) : Font;
                    g.DrawString(draw.Caption ?? "", captionFont, new SolidBrush(appearance.GetForeColor()), new RectangleF(indent + 12, y + 3, RowHeaderWidth - indent - 14, h - 4));
                }
                if (!(row is CategoryRow))
                    for (int r = 0; r < RecordCount; r++)
                    {
                        var cell = new Rectangle(RowHeaderWidth + r * RecordWidth, y, RecordWidth, h);
                        var ca = new AppearanceObject();
                        if (IsRowReadOnly(row) && OptionsView.AllowReadOnlyRowAppearance == DefaultBoolean.True) ca.ForeColor = SystemColors.GrayText;
                        RecordCellStyle?.Invoke(this, new GetCustomRowCellStyleEventArgs(row, r, ca));
                        g.FillRectangle(new SolidBrush(ca.GetBackColor()), cell);
                        g.DrawString(Display(GetCellValue(row, r)), ca.GetFont(), new SolidBrush(ca.GetForeColor()), new RectangleF(cell.X + 3, y + 3, cell.Width - 6, h - 4));
                        g.DrawRectangle(grid, cell);
                    }
                g.DrawRectangle(grid, header);
                y += h;
            }
        }
    }

    /// <summary>Vertical grid over a DataSource: each data row is a record (value column), each grid row a field.</summary>
    public class VGridControl : VGridControlBase
    {
        private object dataSource;
        public object DataSource { get => dataSource; set { dataSource = value; LayoutChanged(); } }
        /// <summary>
        /// DataMember is stored, but the List getter never reads it, whereas DevExpress uses it to
        /// pick a table or sub-list inside DataSource.
        /// </summary>
        public string DataMember { get; set; }

        private IList List => dataSource switch
        {
            DataTable t => t.DefaultView,
            DataView v => v,
            IList l => l,
            IListSource s => s.GetList(),
            _ => null,
        };

        public override int RecordCount => List?.Count ?? 0;

        public override object GetCellValue(BaseRow row, int recordIndex)
        {
            var list = List;
            if (list == null || recordIndex < 0 || recordIndex >= list.Count || string.IsNullOrEmpty(row?.Properties.FieldName)) return row?.Properties.Value;
            var item = list[recordIndex];
            if (item is DataRowView drv) return drv.Row.Table.Columns.Contains(row.Properties.FieldName) ? drv[row.Properties.FieldName] : null;
            return TypeDescriptor.GetProperties(item)[row.Properties.FieldName]?.GetValue(item);
        }

        public override void SetCellValue(BaseRow row, int recordIndex, object value)
        {
            var list = List;
            if (list == null || recordIndex < 0 || recordIndex >= list.Count || string.IsNullOrEmpty(row?.Properties.FieldName)) { if (row != null) row.Properties.Value = value; Invalidate(); return; }
            var item = list[recordIndex];
            if (item is DataRowView drv) { drv[row.Properties.FieldName] = value ?? DBNull.Value; drv.EndEdit(); }
            else
            {
                var pd = TypeDescriptor.GetProperties(item)[row.Properties.FieldName];
                if (pd != null && !pd.IsReadOnly) pd.SetValue(item, value is string s && pd.PropertyType != typeof(string) ? pd.Converter.ConvertFromString(s) : value);
            }
            Invalidate();
        }

        public object GetCellValue(string fieldName, int recordIndex) => GetCellValue(Rows.GetRowByFieldName(fieldName) ?? new EditorRow(fieldName), recordIndex);
        public void SetCellValue(string fieldName, int recordIndex, object value) => SetCellValue(Rows.GetRowByFieldName(fieldName) ?? new EditorRow(fieldName), recordIndex, value);
    }

    /// <summary>Property grid: rows are the (browsable) properties of the selected object(s), grouped by category.</summary>
    public partial class PropertyGridControl : VGridControlBase
    {
        private object[] selected = new object[0];
        private readonly Dictionary<BaseRow, (PropertyDescriptor descriptor, object instance)> descriptors = new Dictionary<BaseRow, (PropertyDescriptor, object)>();

        public PropertyGridControl() { RecordWidth = 220; }

        public OptionsCollectionEditor OptionsCollectionEditor { get; } = new OptionsCollectionEditor();
        /// <summary>
        /// AutoGenerateRows is never read: RetrieveFields rebuilds the rows from the selection
        /// every time it runs, unlike DevExpress, where this setting decides whether rows are
        /// created for the object's properties.
        /// </summary>
        public bool AutoGenerateRows { get; set; } = true;
        public event CustomPropertyDescriptorsEventHandler CustomPropertyDescriptors;

        public object SelectedObject
        {
            get => selected.Length == 1 ? selected[0] : null;
            set { selected = value == null ? new object[0] : new[] { value }; RetrieveFields(); }
        }

        public object[] SelectedObjects
        {
            get => selected;
            set { selected = value ?? new object[0]; RetrieveFields(); }
        }

        public override int RecordCount => selected.Length == 0 ? 0 : 1;

        /// <summary>Rebuilds the rows from the selection's common properties (one level of expandable sub-properties).</summary>
        public void RetrieveFields()
        {
            CloseEditor();
            var expanded = new HashSet<string>(AllRows().Where(r => r.Expanded && r is CategoryRow).Select(r => r.Properties.Caption));
            BeginUpdate();
            Rows.Clear();
            descriptors.Clear();
            if (selected.Length > 0)
            {
                var props = GetProperties(selected.Length == 1 ? selected[0] : (object)selected, selected[0], null);
                var groups = props.GroupBy(p => p.Category ?? "Misc").OrderBy(g => g.Key, StringComparer.CurrentCulture);
                foreach (var g in groups)
                {
                    VGridRows target = Rows;
                    if (OptionsView.ShowRootCategories)
                    {
                        var cat = new CategoryRow(g.Key) { Name = "category" + g.Key };
                        cat.Expanded = expanded.Count == 0 || expanded.Contains(g.Key);
                        Rows.Add(cat);
                        target = cat.ChildRows;
                    }
                    foreach (var pd in g.OrderBy(p => p.DisplayName, StringComparer.CurrentCulture))
                    {
                        var row = new EditorRow(pd.Name) { Name = "row" + pd.Name };
                        row.Properties.Caption = pd.DisplayName;
                        row.Properties.ReadOnly = pd.IsReadOnly;
                        row.Properties.ToolTip = pd.Description;
                        row.Properties.RowType = pd.PropertyType;
                        row.Expanded = false;
                        descriptors[row] = (pd, selected[0]);
                        target.Add(row);
                        if (pd.Converter != null && pd.Converter.GetPropertiesSupported())
                        {
                            object value = null;
                            try { value = pd.GetValue(selected[0]); } catch { }
                            if (value != null)
                                foreach (var sub in GetProperties(value, value, new PropertyContext(selected[0], pd)))
                                {
                                    var child = new EditorRow(pd.Name + "." + sub.Name) { Name = "row" + pd.Name + "_" + sub.Name };
                                    child.Properties.Caption = sub.DisplayName;
                                    child.Properties.ReadOnly = sub.IsReadOnly;
                                    descriptors[child] = (sub, value);
                                    row.ChildRows.Add(child);
                                }
                        }
                    }
                }
            }
            EndUpdate();
        }

        private IEnumerable<PropertyDescriptor> GetProperties(object source, object instance, ITypeDescriptorContext context)
        {
            var props = TypeDescriptor.GetProperties(instance, new Attribute[] { BrowsableAttribute.Yes });
            if (source is object[] many && many.Length > 1)
                props = new PropertyDescriptorCollection(props.Cast<PropertyDescriptor>().Where(p => many.All(o => TypeDescriptor.GetProperties(o)[p.Name] != null)).ToArray(), true);
            var args = new CustomPropertyDescriptorsEventArgs(source, context, props);
            CustomPropertyDescriptors?.Invoke(this, args);
            return args.Properties.Cast<PropertyDescriptor>().ToList();
        }

        public PropertyDescriptor GetPropertyDescriptor(BaseRow row) => row != null && descriptors.TryGetValue(row, out var d) ? d.descriptor : null;

        public PropertyDescriptor GetPropertyDescriptor(BaseRow row, out object instance)
        {
            if (row != null && descriptors.TryGetValue(row, out var d)) { instance = d.instance; return d.descriptor; }
            instance = null;
            return null;
        }

        public override object GetCellValue(BaseRow row, int recordIndex)
        {
            var pd = GetPropertyDescriptor(row, out var instance);
            if (pd == null) return row?.Properties.Value;
            try
            {
                var value = pd.GetValue(instance);
                return pd.Converter != null && value != null && !(value is string) && pd.Converter.CanConvertTo(typeof(string)) ? pd.Converter.ConvertToString(value) : value;
            }
            catch (Exception ex) { return ex.Message; }
        }

        public override void SetCellValue(BaseRow row, int recordIndex, object value)
        {
            var pd = GetPropertyDescriptor(row, out var instance);
            if (pd == null || pd.IsReadOnly) return;
            var converted = value is string s && pd.PropertyType != typeof(string) ? pd.Converter.ConvertFromString(s) : value;
            if (row.ParentRow == null)
                foreach (var o in selected.Length > 0 ? selected : new[] { instance }) pd.SetValue(o, converted);
            else pd.SetValue(instance, converted);
            Invalidate();
        }

        protected override bool IsRowReadOnly(BaseRow row) => base.IsRowReadOnly(row) || (GetPropertyDescriptor(row)?.IsReadOnly ?? true);

        private sealed class PropertyContext : ITypeDescriptorContext
        {
            public PropertyContext(object instance, PropertyDescriptor descriptor) { Instance = instance; PropertyDescriptor = descriptor; }
            public IContainer Container => null;
            public object Instance { get; }
            public PropertyDescriptor PropertyDescriptor { get; }
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }
    }

    /// <summary>Shows the caption and description of the property grid's focused row.</summary>
    public class PropertyDescriptionControl : Control
    {
        /// <summary>The border drawn around the control (kept; the control paints flat).</summary>
        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
        private PropertyGridControl propertyGrid;
        private PropertyDescriptionViewInfo viewInfo;

        public PropertyDescriptionControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            Height = 60;
        }

        public PropertyGridControl PropertyGrid
        {
            get => propertyGrid;
            set
            {
                if (propertyGrid != null) propertyGrid.FocusedRowChanged -= OnPropertyGridFocusedRowChanged;
                propertyGrid = value;
                if (propertyGrid != null) propertyGrid.FocusedRowChanged += OnPropertyGridFocusedRowChanged;
                Invalidate();
            }
        }

        internal PropertyDescriptionViewInfo ViewInfo => viewInfo ??= CreateViewInfo();
        protected virtual PropertyDescriptionViewInfo CreateViewInfo() => new PropertyDescriptionViewInfo(this);
        protected virtual void OnPropertyGridFocusedRowChanged(object sender, FocusedRowChangedEventArgs e) => Invalidate();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!(propertyGrid?.FocusedRow is EditorRow row)) return;
            var pd = propertyGrid.GetPropertyDescriptor(row);
            using var cache = new GraphicsCache(e.Graphics);
            ViewInfo.Calc(cache, row);
            using var bold = new Font(Font, FontStyle.Bold);
            using var brush = new SolidBrush(ForeColor);
            e.Graphics.DrawString(pd?.DisplayName ?? row.ToString(), bold, brush, ViewInfo.CaptionBounds);
            e.Graphics.DrawString(pd?.Description ?? row.Properties.ToolTip ?? "", Font, brush, ViewInfo.DescriptionBounds);
        }
    }
}

namespace DevExpress.XtraVerticalGrid.ViewInfo
{
    /// <summary>Lays out the caption line and the description block of a PropertyDescriptionControl.</summary>
    public class PropertyDescriptionViewInfo
    {
        public PropertyDescriptionViewInfo(PropertyDescriptionControl owner) { Owner = owner; }
        public PropertyDescriptionControl Owner { get; }
        public virtual int Offset => 4;
        public Rectangle CaptionBounds { get; set; }
        public Rectangle DescriptionBounds { get; set; }

        internal void Calc(GraphicsCache cache, EditorRow row)
        {
            CalcCaptionBounds(cache, row);
            CalcDescriptionBounds(cache, row);
        }

        protected virtual void CalcCaptionBounds(GraphicsCache cache, EditorRow row)
        {
            var h = Owner.Font.Height + 2;
            CaptionBounds = new Rectangle(Offset, Offset, Math.Max(0, Owner.Width - 2 * Offset), h);
        }

        protected virtual void CalcDescriptionBounds(GraphicsCache cache, EditorRow row)
        {
            var top = CaptionBounds.Bottom + 2;
            DescriptionBounds = new Rectangle(Offset, top, Math.Max(0, Owner.Width - 2 * Offset), Math.Max(0, Owner.Height - top - Offset));
        }
    }
}
