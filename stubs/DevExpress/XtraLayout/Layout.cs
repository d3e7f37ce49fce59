// Stands in for DevExpress (DevExpress.XtraLayout): a layout control that places each item's
// control (with its caption) in the item's bounds, or stacks items top-down when none are given.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }
    public enum LayoutType { Horizontal, Vertical }
    public enum InsertType { Left, Right, Top, Bottom }
    public struct Padding
    {
        public Padding(int all) { Left = Top = Right = Bottom = all; }
        public Padding(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; set; } public int Right { get; set; } public int Top { get; set; } public int Bottom { get; set; }
        public int All { get => Left; set { Left = Top = Right = Bottom = value; } }
        public int Width => Left + Right; public int Height => Top + Bottom;
        public static readonly Padding Empty = new Padding(0);
    }
    public class LayoutGroupEventArgs : EventArgs { public LayoutGroupEventArgs(LayoutGroup group) { Group = group; } public LayoutGroup Group { get; } }
    public delegate void LayoutGroupEventHandler(object sender, LayoutGroupEventArgs e);
}

namespace DevExpress.XtraLayout
{
    using DevExpress.XtraLayout.Utils;
    using Padding = DevExpress.XtraLayout.Utils.Padding;
    public enum TextAlignModeItem { UseParentOptions, AutoSize, CustomSize, UseLayoutControlOptions }
    public enum TextAlignModeGroup { UseParentOptions, AlignLocal, AlignWithChildren, AutoSize, CustomSize }
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }
    public enum AutoSizeModes { UseMinSize, UseMinAndMaxSize, ResizeToMinSize }
    public enum GroupStyle2 { Default }

    public class BaseLayoutItemOptionsToolTip { public string ToolTip { get; set; } public string ToolTipTitle { get; set; } public DefaultBoolean AllowHtmlString { get; set; } }
    public class BaseLayoutItemAppearance { public AppearanceObject ItemText { get; } = new AppearanceObject(); public AppearanceObject Control { get; } = new AppearanceObject(); public AppearanceObject Caption { get; } = new AppearanceObject(); public AppearanceObject Group { get; } = new AppearanceObject(); public AppearanceObject HeaderButton { get; } = new AppearanceObject(); }
    public class OptionsTableLayoutItem { public int RowIndex { get; set; } public int ColumnIndex { get; set; } public int RowSpan { get; set; } = 1; public int ColumnSpan { get; set; } = 1; }
    public class OptionsTableLayoutGroup { public List<ColumnDefinition> ColumnDefinitions { get; } = new(); public List<RowDefinition> RowDefinitions { get; } = new(); }
    public class ColumnDefinition { public ColumnDefinition() { } public ColumnDefinition(double width, System.Windows.Forms.SizeType type) { Width = width; SizeType = type; } public double Width { get; set; } public System.Windows.Forms.SizeType SizeType { get; set; } }
    public class RowDefinition { public RowDefinition() { } public RowDefinition(double height, System.Windows.Forms.SizeType type) { Height = height; SizeType = type; } public double Height { get; set; } public System.Windows.Forms.SizeType SizeType { get; set; } }

    /// <summary>Base of layout items: a name, text, bounds and visibility.</summary>
    public abstract class BaseLayoutItem : Component, ISupportInitialize
    {
        string text; LayoutVisibility visibility; Point location; Size size;
        public LayoutGroup Parent { get; internal set; }
        public LayoutControl Owner => Parent?.Owner ?? (this as LayoutControlGroup)?.OwnerControl;
        public string Name { get; set; }
        public string Text { get => text; set { text = value; Owner?.LayoutItems(); } }
        public string CustomizationFormText { get; set; }
        public bool TextVisible { get; set; } = true;
        public Size TextSize { get; set; }
        public int TextToControlDistance { get; set; } = 5;
        public DevExpress.Utils.Locations TextLocation { get; set; }
        public TextAlignModeItem TextAlignMode { get; set; }
        public LayoutVisibility Visibility { get => visibility; set { visibility = value; Owner?.LayoutItems(); } }
        public bool Visible => visibility is LayoutVisibility.Always or LayoutVisibility.OnlyInRuntime;
        public Point Location { get => location; set { location = value; Owner?.LayoutItems(); } }
        public Size Size { get => size; set { size = value; Owner?.LayoutItems(); } }
        public int Width { get => size.Width; set => Size = new Size(value, size.Height); }
        public int Height { get => size.Height; set => Size = new Size(size.Width, value); }
        public Rectangle Bounds => new Rectangle(location, size);
        public Padding Padding { get; set; }
        public Padding Spacing { get; set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public object Tag { get; set; }
        public BaseLayoutItemAppearance AppearanceItemCaption2 { get; } = new BaseLayoutItemAppearance();
        public AppearanceObject AppearanceItemCaption { get; } = new AppearanceObject();
        public AppearanceObject AppearanceItemCaptionDisabled { get; } = new AppearanceObject();
        public BaseLayoutItemOptionsToolTip OptionsToolTip { get; } = new BaseLayoutItemOptionsToolTip();
        public OptionsTableLayoutItem OptionsTableLayoutItem { get; } = new OptionsTableLayoutItem();
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public bool AllowHide { get; set; } = true;
        public bool AllowHtmlStringInCaption { get; set; }
        public bool IsHidden => !Visible;
        public bool Selected { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public DevExpress.Utils.DefaultBoolean StartNewLine { get; set; }
        public void HideToCustomization() => Visibility = LayoutVisibility.Never;
        public void RestoreFromCustomization() => Visibility = LayoutVisibility.Always;
        public void RestoreFromCustomization(BaseLayoutItem baseItem, InsertType type) => Visibility = LayoutVisibility.Always;
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>Holds one control with its caption.</summary>
    public class LayoutControlItem : BaseLayoutItem
    {
        public HorzAlignment ContentHorzAlignment { get; set; }
        Control control;
        public LayoutControlItem() { }
        public LayoutControlItem(LayoutControl layoutControl, Control control) { Control = control; layoutControl?.Root.AddItem(this); }
        public Control Control { get => control; set { control = value; Owner?.LayoutItems(); } }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public Size ControlMinSize { get; set; }
        public Size ControlMaxSize { get; set; }
        public HorzAlignment ControlAlignment2 { get; set; }
        public ContentAlignment ControlAlignment { get; set; }
        public bool FillControlToClientArea { get; set; } = true;
        public bool TrimClientAreaToControl { get; set; } = true;
        public bool ContentVisible { get; set; } = true;
    }
    public class EmptySpaceItem : BaseLayoutItem { public EmptySpaceItem() { TextVisible = false; } public EmptySpaceItem(LayoutControlGroup parent) : this() { parent?.AddItem(this); } }
    public class SimpleSeparator : BaseLayoutItem { public SimpleSeparator() { TextVisible = false; } }
    public class SplitterItem : BaseLayoutItem { public SplitterItem() { TextVisible = false; } public bool IsVertical { get; set; } }
    public class SimpleLabelItem : BaseLayoutItem { public SimpleLabelItem() { } public AppearanceObject AppearanceItemCaption2 { get; } = new AppearanceObject(); }
    public class LayoutItemCollection : Collection<BaseLayoutItem>
    {
        public void AddRange(BaseLayoutItem[] items) { foreach (var i in items) Add(i); }
        public BaseLayoutItem FindByName(string name) => this.FirstOrDefault(i => i.Name == name);
    }
    public class LayoutGroupItemCollection : LayoutItemCollection
    {
        readonly LayoutGroup owner;
        internal LayoutGroupItemCollection(LayoutGroup owner) { this.owner = owner; }
        protected override void InsertItem(int index, BaseLayoutItem item) { item.Parent = owner; base.InsertItem(index, item); owner.Owner?.LayoutItems(); }
        protected override void RemoveItem(int index) { this[index].Parent = null; base.RemoveItem(index); owner.Owner?.LayoutItems(); }
    }

    /// <summary>A group of items, with an optional caption border.</summary>
    public class LayoutGroup : BaseLayoutItem
    {
        public LayoutGroup() { Items = new LayoutGroupItemCollection(this); }
        public LayoutGroupItemCollection Items { get; }
        public bool GroupBordersVisible { get; set; } = true;
        public bool ExpandButtonVisible { get; set; }
        public bool Expanded { get; set; } = true;
        public bool EnableIndentsWithoutBorders2 { get; set; }
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public LayoutType DefaultLayoutType { get; set; } = LayoutType.Vertical;
        public LayoutMode LayoutMode { get; set; }
        public TextAlignModeGroup TextAlignMode2 { get; set; }
        public BaseLayoutItemAppearance AppearanceGroup { get; } = new BaseLayoutItemAppearance();
        public OptionsTableLayoutGroup OptionsTableLayoutGroup { get; } = new OptionsTableLayoutGroup();
        public DevExpress.Utils.GroupStyle GroupStyle { get; set; }
        public bool AllowDrawBackground { get; set; } = true;
        public int ItemCount => Items.Count;
        public LayoutControlItem AddItem() { var i = new LayoutControlItem(); Items.Add(i); return i; }
        public LayoutControlItem AddItem(string text) { var i = new LayoutControlItem { Text = text }; Items.Add(i); return i; }
        public LayoutControlItem AddItem(string text, Control control) { var i = new LayoutControlItem { Text = text, Control = control }; Items.Add(i); return i; }
        public BaseLayoutItem AddItem(BaseLayoutItem item) { Items.Add(item); return item; }
        public BaseLayoutItem AddItem(BaseLayoutItem item, BaseLayoutItem baseItem, InsertType type) { Items.Add(item); return item; }
        public LayoutControlGroup AddGroup() { var g = new LayoutControlGroup(); Items.Add(g); return g; }
        public LayoutControlGroup AddGroup(string text) { var g = new LayoutControlGroup { Text = text }; Items.Add(g); return g; }
        public TabbedControlGroup AddTabbedGroup() { var g = new TabbedControlGroup(); Items.Add(g); return g; }
        public void Remove(BaseLayoutItem item) => Items.Remove(item);
        public void Clear() => Items.Clear();
        /// <summary>Removes every item; with disposeItems the controls of the items are disposed too.</summary>
        public void Clear(bool disposeItems) { var items = Items.ToList(); Items.Clear(); if (disposeItems) foreach (var c in items.OfType<LayoutControlItem>().Select(i => i.Control).Where(c => c != null)) c.Dispose(); }
        public void BeginUpdate() => Owner?.BeginUpdate();
        public void EndUpdate() => Owner?.EndUpdate();
    }
    public enum LayoutMode { Regular, Flow, Table }
    public class OptionsItemText { public TextAlignModeGroup TextAlignMode { get; set; } public int TextToControlDistance { get; set; } = 5; }
    public class LayoutControlGroup : LayoutGroup
    {
        public OptionsItemText OptionsItemText { get; } = new OptionsItemText();
        internal LayoutControl OwnerControl;
        public LayoutControlGroup() { }
        public bool TextVisible2 { get; set; }
    }
    public class TabbedGroup : LayoutGroup { }
    public class TabbedControlGroup : TabbedGroup
    {
        public LayoutGroupItemCollection TabPages => Items;
        public int SelectedTabPageIndex { get; set; }
        public LayoutGroup SelectedTabPage { get => Items.ElementAtOrDefault(SelectedTabPageIndex) as LayoutGroup; set => SelectedTabPageIndex = Math.Max(0, Items.IndexOf(value)); }
        public event EventHandler SelectedPageChanged;
        public LayoutControlGroup AddTabPage(string text) { var g = new LayoutControlGroup { Text = text }; Items.Add(g); return g; }
    }

    public class OptionsView2 { public bool UseDefaultDragAndDropRendering { get; set; } = true; public bool AlwaysScrollActiveControlIntoView { get; set; } = true; public bool ShareLookAndFeelWithChildren { get; set; } = true; public bool UseParentAutoScaleFactor { get; set; } public bool DrawItemBorders { get; set; } public bool AllowItemSkinning { get; set; } = true; public DefaultBoolean AllowHotTrack { get; set; } public bool EnableIndentsInGroupsWithoutBorders2 { get; set; } public DefaultBoolean EnableIndentsInGroupsWithoutBorders { get; set; } public bool HighlightFocusedItem { get; set; } public bool ControlDefaultMaxSizeCalcMode2 { get; set; } public bool RightToLeftMirroringApplied { get; set; } public bool AutoSizeInLayoutControl2 { get; set; } public bool AutoSizeModeInLayoutControl2 { get; set; } public bool IsReadOnly2 { get; set; } public bool ItemBorderColor2 { get; set; } }
    public class OptionsCustomizationForm { public System.Drawing.Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; } public bool ShowPropertyGrid { get; set; } public bool EnableUndoManager { get; set; } = true; public bool ShowLoadButton { get; set; } = true; public bool ShowSaveButton { get; set; } = true; public bool ShowRedoButton { get; set; } = true; public bool ShowUndoButton { get; set; } = true; public bool AllowHandleDeleteKey { get; set; } = true; public DefaultBoolean AllowUndoManager2 { get; set; } }
    public class OptionsFocus { public bool EnableAutoTabOrder { get; set; } = true; public bool MoveFocusRightToLeft { get; set; } public bool AllowFocusGroups { get; set; } = true; public bool AllowFocusTabbedGroups { get; set; } = true; public bool AllowFocusControlOnLabelClick { get; set; } public bool AllowFocusReadonlyEditors { get; set; } = true; public bool ActivateSelectedControlOnGotFocus { get; set; } = true; }

    /// <summary>Lays out its Root group's items and shows their controls.</summary>
    public class LayoutControl : ContainerControl, ISupportInitialize
    {
        /// <summary>Images the items' captions refer to by index (kept only).</summary>
        public object Images { get; set; }
        int updating; bool laying;
        public LayoutControl() { Root = new LayoutControlGroup { OwnerControl = null }; Root.OwnerControl = this; Root.GroupBordersVisible = false; Size = new Size(300, 200); }
        public LayoutControlGroup Root { get; set; }
        public LayoutItemCollection HiddenItems { get; } = new LayoutItemCollection();
        public LayoutItemCollection Items { get { var c = new LayoutItemCollection(); void Walk(LayoutGroup g) { foreach (var i in g.Items) { c.Add(i); if (i is LayoutGroup sg) Walk(sg); } } Walk(Root); return c; } }
        public OptionsView2 OptionsView { get; } = new OptionsView2();
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();
        public OptionsFocus OptionsFocus { get; } = new OptionsFocus();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel(null);
        public AppearanceObject Appearance2 { get; } = new AppearanceObject();
        public BaseLayoutItemAppearance Appearance { get; } = new BaseLayoutItemAppearance();
        public bool AllowCustomization { get; set; } = true;
        public bool AllowCustomizationMenu { get; set; } = true;
        public DevExpress.Utils.Menu.IDXMenuManager MenuManager { get; set; }
        public event LayoutGroupEventHandler GroupExpandChanged;
        public event EventHandler ItemAdded;
        public void BeginInit() => updating++;
        public void EndInit() { if (--updating <= 0) { updating = 0; LayoutItems(); } }
        public void BeginUpdate() => updating++;
        public void EndUpdate() => EndInit();
        public void BestFit() => LayoutItems();
        public void Refresh2() => LayoutItems();
        public void ShowCustomizationForm() { }
        public void HideCustomizationForm() { }
        public void RestoreDefaultLayout() { }
        public void SaveLayoutToXml(string path) { }
        public void RestoreLayoutFromXml(string path) { }
        public void SaveLayoutToStream(System.IO.Stream s) { }
        public void RestoreLayoutFromStream(System.IO.Stream s) { }
        public LayoutControlItem GetItemByControl(Control control) => Items.OfType<LayoutControlItem>().FirstOrDefault(i => i.Control == control);
        public LayoutControlItem AddItem(string text, Control control) => Root.AddItem(text, control);
        protected override void OnResize(EventArgs e) { base.OnResize(e); LayoutItems(); }
        protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); }
        /// <summary>Places every item: at its own bounds when it has a size, else stacked under the previous one.</summary>
        internal void LayoutItems()
        {
            if (updating > 0 || laying) return;
            laying = true;
            try { LayoutGroup(Root, ClientRectangle); }
            finally { laying = false; }
            Invalidate();
        }
        void LayoutGroup(LayoutGroup g, Rectangle area)
        {
            var items = g.Items.Where(i => i.Visible).ToList();
            bool explicitBounds = items.Count > 0 && items.All(i => !i.Size.IsEmpty);
            int inset = g != Root && g.GroupBordersVisible ? 20 : 0;
            var inner = new Rectangle(area.X + (inset > 0 ? 4 : 0), area.Y + inset, Math.Max(0, area.Width - (inset > 0 ? 8 : 0)), Math.Max(0, area.Height - inset - (inset > 0 ? 4 : 0)));
            int totalW = explicitBounds ? Math.Max(1, items.Max(i => i.Location.X + i.Size.Width)) : 1;
            int y = inner.Y;
            foreach (var item in items)
            {
                Rectangle r;
                if (explicitBounds)
                {
                    // scale horizontally so the rightmost item ends at the group's right edge
                    double sx = inner.Width / (double)totalW;
                    int x1 = inner.X + (int)(item.Location.X * sx), x2 = inner.X + (int)((item.Location.X + item.Size.Width) * sx);
                    bool lastRow = item.Location.Y + item.Size.Height >= items.Max(i => i.Location.Y + i.Size.Height);
                    r = new Rectangle(x1, inner.Y + item.Location.Y, x2 - x1, lastRow ? Math.Max(item.Size.Height, inner.Bottom - inner.Y - item.Location.Y) : item.Size.Height);
                }
                else { int h = item is LayoutControlItem lci && lci.Control != null ? Math.Max(lci.Control.Height, 24) + 4 : 26; r = new Rectangle(inner.X, y, inner.Width, h); y += h; }
                if (item is LayoutGroup sub) LayoutGroup(sub, r);
                else if (item is LayoutControlItem ci && ci.Control != null)
                {
                    var c = ci.Control;
                    if (c.Parent != this) Controls.Add(c);
                    int tw = ci.TextVisible && !string.IsNullOrEmpty(ci.Text) ? (ci.TextSize.Width > 0 ? ci.TextSize.Width : TextRenderer.MeasureText(ci.Text, Font).Width) + ci.TextToControlDistance : 0;
                    var cr = ci.TextLocation == DevExpress.Utils.Locations.Top && tw > 0 ? new Rectangle(r.X + 2, r.Y + Font.Height + 4, r.Width - 4, r.Height - Font.Height - 6) : new Rectangle(r.X + 2 + tw, r.Y + 2, r.Width - 4 - tw, r.Height - 4);
                    c.Bounds = cr;
                    c.Visible = true;
                }
            }
            foreach (var hidden in g.Items.Where(i => !i.Visible).OfType<LayoutControlItem>()) if (hidden.Control != null) hidden.Control.Visible = false;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var ci in Items.OfType<LayoutControlItem>().Where(i => i.Visible && i.TextVisible && !string.IsNullOrEmpty(i.Text) && i.Control != null))
            {
                var c = ci.Control;
                var r = ci.TextLocation == DevExpress.Utils.Locations.Top ? new Rectangle(c.Left, c.Top - Font.Height - 2, c.Width, Font.Height + 2) : new Rectangle(c.Left - (ci.TextSize.Width > 0 ? ci.TextSize.Width : TextRenderer.MeasureText(ci.Text, Font).Width) - ci.TextToControlDistance, c.Top, (ci.TextSize.Width > 0 ? ci.TextSize.Width : TextRenderer.MeasureText(ci.Text, Font).Width), Math.Min(c.Height, Font.Height + 6));
                var text = ci.AllowHtmlStringInCaption ? System.Text.RegularExpressions.Regex.Replace(ci.Text, "<[^>]*>", "") : ci.Text;
                TextRenderer.DrawText(e.Graphics, text, ci.AppearanceItemCaption.IsFontSet ? ci.AppearanceItemCaption.Font : Font, r, ci.AppearanceItemCaption.Options.UseForeColor ? ci.AppearanceItemCaption.ForeColor : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
        }
    }
}
