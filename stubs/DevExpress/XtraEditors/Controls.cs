// Stands in for DevExpress (DevExpress.XtraEditors.Controls): editor buttons, list items and the
// event argument types of the editors.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum ButtonPredefines { Glyph, Ellipsis, Combo, DropDown, Delete, OK, Close, Right, Left, Up, Down, Plus, Minus, Redo, Undo, Search, Clear, Separator, SpinUp, SpinDown, SpinRight, SpinLeft }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum ShowDropDown { SingleClick, DoubleClick, Never }
    public enum PopupCloseMode { Normal, Immediate, Cancel, CloseUpKey, ButtonClick }
    public enum ImageLocation { Default, MiddleCenter, MiddleLeft, MiddleRight, TopCenter, TopLeft, TopRight, BottomCenter, BottomLeft, BottomRight }
    public enum PictureSizeMode { Clip, Stretch, Zoom, StretchHorizontal, StretchVertical, Squeeze }
    public enum HighlightStyle { Default, Standard, Skinned }
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowOnlyInEditor, ShowForFocusedCell, ShowForFocusedRow }

    /// <summary>A button on a ButtonEdit; clicking it raises the editor's ButtonClick.</summary>
    public class EditorButton
    {
        /// <summary>
        /// The parameterless constructor leaves Kind at Glyph, the first enum value. A DevExpress
        /// EditorButton created this way starts as Ellipsis.
        /// </summary>
        public EditorButton() { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public EditorButton(ButtonPredefines kind, string caption) { Kind = kind; Caption = caption; }
        /// <summary>
        /// The align argument is not used here, while DevExpress applies it to the button's
        /// caption.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, HorzAlignment align, Image image) { Kind = kind; Caption = caption; Width = width; Enabled = enabled; Visible = visible; IsLeft = isLeft; ImageOptions.Image = image; }
        /// <summary>
        /// The enableImageTransparency argument is not used in this stub.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, EditorButtonImageOptions imageOptions, KeyShortcut shortcut, SuperToolTip superTip, object tag, string toolTip, bool enableImageTransparency) : this(kind, caption, width, enabled, visible, isLeft, HorzAlignment.Default, null) { if (imageOptions != null) ImageOptions = imageOptions; Shortcut = shortcut; SuperTip = superTip; Tag = tag; ToolTip = toolTip; }
        /// <summary>
        /// The four appearance arguments and toolTipAnchor are not used here, so the button keeps
        /// its default appearance. DevExpress applies them to the button.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, EditorButtonImageOptions imageOptions, KeyShortcut shortcut, AppearanceObject appearance, AppearanceObject appearanceHovered, AppearanceObject appearancePressed, AppearanceObject appearanceDisabled, string toolTip, object tag, SuperToolTip superTip, ToolTipAnchor toolTipAnchor) : this(kind, caption, width, enabled, visible, isLeft, HorzAlignment.Default, null) { if (imageOptions != null) ImageOptions = imageOptions; Shortcut = shortcut; SuperTip = superTip; Tag = tag; ToolTip = toolTip; }
        ButtonPredefines kind; string caption; bool visible = true, enabled = true;
        public ButtonPredefines Kind { get => kind; set { kind = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public string Caption { get => caption; set { caption = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Visible { get => visible; set { visible = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Enabled { get => enabled; set { enabled = value; Changed?.Invoke(this, EventArgs.Empty); } }
        /// <summary>
        /// Only Kind, Caption, Visible and Enabled raise Changed. Setting Width, IsLeft, Tag, the
        /// tool tips or ImageOptions after a button is added does not rebuild a ButtonEdit here.
        /// DevExpress updates the editor for these too.
        /// </summary>
        public int Width { get; set; } = -1;
        public bool IsLeft { get; set; }
        public bool IsDefaultButton { get; set; }
        public object Tag { get; set; }
        public string ToolTip { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public KeyShortcut Shortcut { get; set; }
        public EditorButtonImageOptions ImageOptions { get; set; } = new EditorButtonImageOptions();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public int Index => Collection?.IndexOf(this) ?? -1;
        public EditorButtonCollection Collection { get; internal set; }
        internal event EventHandler Changed;
        /// <summary>
        /// Predefined kinds show as a text character on a plain button here, while DevExpress
        /// paints skin glyphs. A Caption that is not empty always wins over the Kind's character.
        /// </summary>
        internal string DisplayText => !string.IsNullOrEmpty(Caption) ? Caption : Kind switch
        {
            ButtonPredefines.Ellipsis => "…", ButtonPredefines.Combo or ButtonPredefines.DropDown or ButtonPredefines.Down => "▾", ButtonPredefines.Delete or ButtonPredefines.Clear or ButtonPredefines.Close => "×",
            ButtonPredefines.Search => "⌕", ButtonPredefines.OK => "OK", ButtonPredefines.Plus => "+", ButtonPredefines.Minus => "-", ButtonPredefines.Up or ButtonPredefines.SpinUp => "▴",
            ButtonPredefines.Right or ButtonPredefines.SpinRight => "▸", ButtonPredefines.Left or ButtonPredefines.SpinLeft => "◂", ButtonPredefines.Undo => "↶", ButtonPredefines.Redo => "↷", _ => ""
        };
    }
    public enum ToolTipAnchor { Default, Cursor, Object }
    public class EditorButtonImageOptions : ImageOptions { }
    public class EditorButtonCollection : Collection<EditorButton>
    {
        public event EventHandler CollectionChanged;
        public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); }
        protected override void InsertItem(int index, EditorButton item) { item.Collection = this; item.Changed += OnChanged; base.InsertItem(index, item); OnChanged(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { this[index].Changed -= OnChanged; base.RemoveItem(index); OnChanged(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(this, EventArgs.Empty); }
        void OnChanged(object s, EventArgs e) => CollectionChanged?.Invoke(this, EventArgs.Empty);
        public EditorButton this[string caption] => this.FirstOrDefault(b => b.Caption == caption);
        public int VisibleCount => this.Count(b => b.Visible);
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public ChangingEventArgs(object oldValue, object newValue, bool cancel) : base(cancel) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; set; }
    }
    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    public class ClosedEventArgs : EventArgs
    {
        public ClosedEventArgs(PopupCloseMode mode) { CloseMode = mode; }
        public PopupCloseMode CloseMode { get; }
    }
    public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);
    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value) { Value = value; AcceptValue = true; }
        public CloseUpEventArgs(object value, bool accept) { Value = value; AcceptValue = accept; }
        public CloseUpEventArgs(object value, bool accept, PopupCloseMode mode) { Value = value; AcceptValue = accept; CloseMode = mode; }
        public object Value { get; set; }
        public bool AcceptValue { get; set; }
        public PopupCloseMode CloseMode { get; }
    }
    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);
    public class ConvertEditValueEventArgs : EventArgs
    {
        public ConvertEditValueEventArgs(object value) { Value = value; }
        public object Value { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void ConvertEditValueEventHandler(object sender, ConvertEditValueEventArgs e);
    public class QueryPopUpEventArgs : CancelEventArgs { }
    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }
    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class ListBoxItem
    {
        public ListBoxItem() { }
        public ListBoxItem(object value) { Value = value; }
        public ListBoxItem(object value, string description) { Value = value; Description = description; }
        public object Value { get; set; }
        public string Description { get; set; }
        public object Tag { get; set; }
        public override string ToString() => Description ?? Convert.ToString(Value);
    }
    public class CheckedListBoxItem : ListBoxItem
    {
        public CheckedListBoxItem() { }
        public CheckedListBoxItem(object value) : base(value) { }
        public CheckedListBoxItem(object value, bool isChecked) : base(value) { CheckState = isChecked ? CheckState.Checked : CheckState.Unchecked; }
        public CheckedListBoxItem(object value, string description) : base(value, description) { }
        public CheckedListBoxItem(object value, CheckState state) : base(value) { CheckState = state; }
        public CheckedListBoxItem(object value, string description, CheckState state) : base(value, description) { CheckState = state; }
        public CheckedListBoxItem(object value, string description, CheckState state, bool enabled) : base(value, description) { CheckState = state; Enabled = enabled; }
        public CheckState CheckState { get; set; }
        public bool Enabled { get; set; } = true;
    }
    public class ImageListBoxItem : ListBoxItem
    {
        public ImageListBoxItem() { }
        public ImageListBoxItem(object value) : base(value) { }
        public ImageListBoxItem(object value, int imageIndex) : base(value) { ImageOptions.ImageIndex = imageIndex; }
        public ImageListBoxItem(object value, string description) : base(value, description) { }
        public ImageListBoxItem(object value, string description, int imageIndex) : base(value, description) { ImageOptions.ImageIndex = imageIndex; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public int ImageIndex { get => ImageOptions.ImageIndex; set => ImageOptions.ImageIndex = value; }
    }
    public class ImageComboBoxItem
    {
        public ImageComboBoxItem() { }
        public ImageComboBoxItem(object value) { Value = value; }
        public ImageComboBoxItem(string description) { Description = description; Value = description; }
        public ImageComboBoxItem(string description, int imageIndex) : this(description) { ImageIndex = imageIndex; }
        public ImageComboBoxItem(object value, int imageIndex) { Value = value; ImageIndex = imageIndex; }
        public ImageComboBoxItem(string description, object value) { Description = description; Value = value; }
        public ImageComboBoxItem(string description, object value, int imageIndex) { Description = description; Value = value; ImageIndex = imageIndex; }
        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; } = -1;
        public object Tag { get; set; }
        public override string ToString() => Description ?? Convert.ToString(Value);
    }
    public class ComboBoxItem
    {
        public ComboBoxItem() { }
        public ComboBoxItem(object value) { Value = value; }
        public object Value { get; set; }
        public override string ToString() => Convert.ToString(Value);
    }
    /// <summary>The items of a combo box; raises CollectionChanged so the editor can show them.</summary>
    public class ComboBoxItemCollection : Collection<object>
    {
        public event CollectionChangeEventHandler CollectionChanged;
        int updating;
        public void AddRange(object[] items) { BeginUpdate(); foreach (var i in items) Add(i); EndUpdate(); }
        public void AddRange(System.Collections.ICollection items) { BeginUpdate(); foreach (var i in items) Add(i); EndUpdate(); }
        public void BeginUpdate() => updating++;
        public void EndUpdate() { if (--updating <= 0) { updating = 0; Fire(); } }
        public void Assign(ComboBoxItemCollection other) { BeginUpdate(); Clear(); foreach (var i in other) Add(i); EndUpdate(); }
        void Fire() { if (updating == 0) CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null)); }
        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); Fire(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Fire(); }
        protected override void ClearItems() { base.ClearItems(); Fire(); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); Fire(); }
    }
    public class ImageComboBoxItemCollection : Collection<ImageComboBoxItem>
    {
        public event CollectionChangeEventHandler CollectionChanged;
        int updating;
        public void AddRange(ImageComboBoxItem[] items) { BeginUpdate(); foreach (var i in items) Add(i); EndUpdate(); }
        public void Add(string description, object value, int imageIndex) => Add(new ImageComboBoxItem(description, value, imageIndex));
        public void BeginUpdate() => updating++;
        public void EndUpdate() { if (--updating <= 0) { updating = 0; Fire(); } }
        public void AddEnum(Type enumType) { BeginUpdate(); foreach (var v in Enum.GetValues(enumType)) Add(new ImageComboBoxItem(v.ToString(), v)); EndUpdate(); }
        public void AddEnum<T>() => AddEnum(typeof(T));
        public ImageComboBoxItem GetItem(object value) => this.FirstOrDefault(i => Equals(i.Value, value));
        void Fire() { if (updating == 0) CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null)); }
        protected override void InsertItem(int index, ImageComboBoxItem item) { base.InsertItem(index, item); Fire(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Fire(); }
        protected override void ClearItems() { base.ClearItems(); Fire(); }
    }
    public class CheckedListBoxItemCollection : Collection<CheckedListBoxItem>
    {
        public event EventHandler ListChanged;
        public void AddRange(CheckedListBoxItem[] items) { foreach (var i in items) Add(i); }
        public void AddRange(object[] values) { foreach (var v in values) Add(v as CheckedListBoxItem ?? new CheckedListBoxItem(v)); }
        public void Add(object value, bool isChecked) => Add(new CheckedListBoxItem(value, isChecked));
        public void Add(object value, string description) => Add(new CheckedListBoxItem(value, description));
        public void Add(object value, string description, CheckState state, bool enabled) => Add(new CheckedListBoxItem(value, description, state, enabled));
        /// <summary>
        /// BeginUpdate does nothing in this stub, so each Add inside AddRange raises ListChanged on
        /// its own. DevExpress holds notifications back until the matching EndUpdate.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() => ListChanged?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// This returns the checked items themselves. DevExpress's GetCheckedValues returns the
        /// Value of each checked item instead.
        /// </summary>
        public IEnumerable<CheckedListBoxItem> GetCheckedValues() => this.Where(i => i.CheckState == CheckState.Checked);
        protected override void InsertItem(int index, CheckedListBoxItem item) { base.InsertItem(index, item); ListChanged?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); ListChanged?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); ListChanged?.Invoke(this, EventArgs.Empty); }
    }
    public class ImageListBoxItemCollection : Collection<ImageListBoxItem>
    {
        public event EventHandler ListChanged;
        public void AddRange(ImageListBoxItem[] items) { foreach (var i in items) Add(i); }
        public void Add(object value, int imageIndex) => Add(new ImageListBoxItem(value, imageIndex));
        /// <summary>
        /// BeginUpdate does nothing here, so every Add still raises ListChanged, unlike DevExpress,
        /// which waits for EndUpdate.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() => ListChanged?.Invoke(this, EventArgs.Empty);
        protected override void InsertItem(int index, ImageListBoxItem item) { base.InsertItem(index, item); ListChanged?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); ListChanged?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); ListChanged?.Invoke(this, EventArgs.Empty); }
    }
    public class ListBoxItemCollection : Collection<object>
    {
        public event EventHandler ListChanged;
        public void AddRange(object[] items) { foreach (var i in items) Add(i); }
        /// <summary>
        /// BeginUpdate does nothing here, so every Add still raises ListChanged, unlike DevExpress,
        /// which waits for EndUpdate.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() => ListChanged?.Invoke(this, EventArgs.Empty);
        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); ListChanged?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); ListChanged?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); ListChanged?.Invoke(this, EventArgs.Empty); }
    }
    public class ItemCheckEventArgs : EventArgs
    {
        public ItemCheckEventArgs(int index, CheckState state) { Index = index; State = state; }
        public int Index { get; }
        public CheckState State { get; }
    }
    public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);
    public class ItemCheckingEventArgs : CancelEventArgs
    {
        public ItemCheckingEventArgs(int index, CheckState newValue, CheckState oldValue) { Index = index; NewValue = newValue; OldValue = oldValue; }
        public int Index { get; }
        public CheckState NewValue { get; set; }
        public CheckState OldValue { get; }
    }
    public delegate void ItemCheckingEventHandler(object sender, ItemCheckingEventArgs e);
    public class ListBoxDrawItemEventArgs : EventArgs
    {
        public ListBoxDrawItemEventArgs(DevExpress.Utils.Drawing.GraphicsCache cache, AppearanceObject appearance, Rectangle bounds, object item, int index) { Cache = cache; Appearance = appearance; Bounds = bounds; Item = item; Index = index; }
        public DevExpress.Utils.Drawing.GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public AppearanceObject Appearance { get; }
        public Rectangle Bounds { get; }
        public object Item { get; }
        public int Index { get; }
        public bool Handled { get; set; }
        public DrawItemState State { get; set; }
        /// <summary>
        /// DefaultDraw draws nothing in this stub. In DevExpress it paints the item the standard
        /// way, so a handler that calls it and then draws on top works there, but here it leaves
        /// only what the handler draws.
        /// </summary>
        public void DefaultDraw() { }
    }
    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);
}
