// Stands in for DevExpress (DevExpress.XtraEditors.Repository): editor settings objects. Each
// holds its editor's settings, formats display text and creates its editor for in-place editing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItem : Component
    {
        bool readOnly; string nullText = ""; bool locked;
        public RepositoryItem() { Appearance.Changed += (s, e) => OnPropertiesChanged(); }
        /// <summary>Raised when an editor of this item turns its value into display text.</summary>
        public event ConvertEditValueEventHandler FormatEditValue;
        internal void RaiseFormatEditValue(object sender, ConvertEditValueEventArgs e) => FormatEditValue?.Invoke(sender, e);
        public BaseEdit OwnerEdit { get; internal set; }
        public virtual string EditorTypeName => "BaseEdit";
        public string Name { get; set; }
        public object Tag { get; set; }
        public bool ReadOnly { get => readOnly; set { readOnly = value; OnPropertiesChanged(); } }
        public string NullText { get => nullText; set { nullText = value ?? ""; OnPropertiesChanged(); } }
        public bool AllowFocused { get; set; } = true;
        public bool AutoHeight { get; set; } = true;
        public bool AllowMouseWheel { get; set; } = true;
        public BorderStyles BorderStyle { get; set; }
        public Padding Padding { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel(null);
        public DefaultBoolean AllowHtmlDraw { get; set; }
        public ExportMode ExportMode { get; set; }
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event CustomDisplayTextEventHandler CustomDisplayText;
        public event EventHandler PropertiesChanged;
        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event KeyEventHandler KeyDown;
        public event CancelEventHandler Validating;
        internal void RaiseEditValueChanged(object sender) => EditValueChanged?.Invoke(sender, EventArgs.Empty);
        internal void RaiseEditValueChanging(object sender, ChangingEventArgs e) => EditValueChanging?.Invoke(sender, e);
        /// <summary>
        /// A single flag, not a counter, so the first EndUpdate or CancelUpdate ends every nested
        /// BeginUpdate at once, whereas DevExpress counts nested calls and unlocks only at the
        /// outermost end. Assign calls BeginUpdate and EndUpdate itself, so it raises
        /// PropertiesChanged even inside an outer update or BeginInit block.
        /// </summary>
        public void BeginUpdate() => locked = true;
        public void EndUpdate() { locked = false; OnPropertiesChanged(); }
        public void CancelUpdate() => locked = false;
        protected void OnPropertiesChanged() { if (!locked) PropertiesChanged?.Invoke(this, EventArgs.Empty); }
        public virtual string GetDisplayText(object value)
        {
            string text = value == null || value is DBNull ? NullText : DisplayFormat.GetDisplayText(value);
            if (CustomDisplayText != null) { var e = new CustomDisplayTextEventArgs(value, text); CustomDisplayText(this, e); text = e.DisplayText; }
            return text;
        }
        /// <summary>
        /// The format argument is ignored in this stub and DisplayFormat is used instead, unlike
        /// DevExpress, which formats the value with the FormatInfo it is given.
        /// </summary>
        public virtual string GetDisplayText(FormatInfo format, object value) => GetDisplayText(value);
        /// <summary>Creates an editor of this kind with a copy of these settings.</summary>
        public virtual BaseEdit CreateEditor() { var e = CreateEditorCore(); e.Properties.Assign(this); return e; }
        protected virtual BaseEdit CreateEditorCore() => new TextEdit();
        public virtual void Assign(RepositoryItem item)
        {
            if (item == null || item == this) return;
            BeginUpdate();
            // Only these settings and Appearance are copied here, unlike DevExpress, whose Assign
            // also copies DisplayFormat, EditFormat and the focused, read-only and disabled
            // appearances; those keep their own values on the copy and on editors made by
            // CreateEditor.
            readOnly = item.readOnly; nullText = item.nullText; AllowFocused = item.AllowFocused; AutoHeight = item.AutoHeight; BorderStyle = item.BorderStyle; Padding = item.Padding;
            Appearance.Assign(item.Appearance); AllowHtmlDraw = item.AllowHtmlDraw;
            EditValueChanged += (s, e) => item.EditValueChanged?.Invoke(s, e);
            EditValueChanging += (s, e) => item.EditValueChanging?.Invoke(s, e);
            if (item.CustomDisplayText != null) CustomDisplayText += (s, e) => item.CustomDisplayText?.Invoke(s, e);
            EndUpdate();
        }
        public virtual RepositoryItem Clone() { var c = (RepositoryItem)Activator.CreateInstance(GetType()); c.Assign(this); return c; }
        /// <summary>
        /// Always false in this stub, even between BeginInit and EndInit, unlike DevExpress, where
        /// IsLoading is true while the item is being initialized.
        /// </summary>
        public bool IsLoading => false;
    }
    public enum ExportMode { Default, Value, DisplayText }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        bool useSystemPasswordChar; char passwordChar; int maxLength; TextEditStyles textEditStyle;
        public override string EditorTypeName => "TextEdit";
        public bool UseSystemPasswordChar { get => useSystemPasswordChar; set { useSystemPasswordChar = value; OnPropertiesChanged(); } }
        public char PasswordChar { get => passwordChar; set { passwordChar = value; OnPropertiesChanged(); } }
        public int MaxLength { get => maxLength; set { maxLength = value; OnPropertiesChanged(); } }
        public TextEditStyles TextEditStyle { get => textEditStyle; set { textEditStyle = value; OnPropertiesChanged(); } }
        public string NullValuePrompt { get; set; }
        public bool NullValuePromptShowForEmptyValue { get; set; }
        public bool ShowNullValuePromptWhenFocused { get; set; }
        public CharacterCasing CharacterCasing { get; set; }
        public HorzAlignment HAlignment { get; set; }
        public bool AutoSelectAll2 { get; set; }
        public MaskProperties Mask { get; } = new MaskProperties();
        public MaskSettings MaskSettings { get; } = new MaskSettings();
        public bool ValidateOnEnterKey { get; set; }
        public bool AllowNullInput2 { get; set; }
        public DefaultBoolean AllowNullInput { get; set; }
        public ImageOptions ContextImageOptions { get; } = new ImageOptions();
        public bool UseAdvancedMode2 { get; set; }
        public DefaultBoolean UseAdvancedMode { get; set; }
        public ErrorImageOptions ErrorImageOptions { get; } = new ErrorImageOptions();
        public override string GetDisplayText(object value)
        {
            var t = base.GetDisplayText(value);
            return useSystemPasswordChar || passwordChar != '\0' ? new string('●', t.Length) : t;
        }
        protected override BaseEdit CreateEditorCore() => new TextEdit();
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemTextEdit t) { useSystemPasswordChar = t.useSystemPasswordChar; passwordChar = t.passwordChar; maxLength = t.maxLength; textEditStyle = t.textEditStyle; NullValuePrompt = t.NullValuePrompt; }
        }
    }
    public class ErrorImageOptions : ImageOptions { }
    public class MaskProperties { public MaskType MaskType { get; set; } public string EditMask { get; set; } public bool UseMaskAsDisplayFormat { get; set; } }
    /// <summary>
    /// Configure has an empty body in this stub, so calling it sets up no mask, unlike DevExpress,
    /// where it configures the item's mask of the given kind.
    /// </summary>
    public class MaskSettings { public void Configure<T>() { } public string MaskExpression { get; set; } }
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public RepositoryItemButtonEdit() { Buttons.CollectionChanged += (s, e) => OnPropertiesChanged(); }
        public override string EditorTypeName => "ButtonEdit";
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public DevExpress.XtraEditors.Controls.BorderStyles ButtonsStyle { get; set; }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;
        internal void RaiseButtonClick(object sender, ButtonPressedEventArgs e) => ButtonClick?.Invoke(sender, e);
        internal void RaiseButtonPressed(object sender, ButtonPressedEventArgs e) => ButtonPressed?.Invoke(sender, e);
        public void CreateDefaultButton() { if (Buttons.Count == 0) Buttons.Add(new EditorButton()); }
        protected override BaseEdit CreateEditorCore() => new ButtonEdit();
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemButtonEdit b)
            {
                Buttons.Clear(); foreach (var x in b.Buttons) Buttons.Add(new EditorButton(x.Kind, x.Caption) { Width = x.Width, Enabled = x.Enabled, Visible = x.Visible, IsLeft = x.IsLeft, Tag = x.Tag, ToolTip = x.ToolTip, ImageOptions = x.ImageOptions });
                ButtonClick += (s, e) => b.ButtonClick?.Invoke(s, e);
                ButtonPressed += (s, e) => b.ButtonPressed?.Invoke(s, e);
            }
        }
    }
    public class SearchButton : EditorButton { public SearchButton() : base(ButtonPredefines.Search) { } }
    public class ClearButton : EditorButton { public ClearButton() : base(ButtonPredefines.Clear) { } }
    public class MRUButton : EditorButton { public MRUButton() : base(ButtonPredefines.Combo) { } }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public event EventHandler Popup;
        public event CloseUpEventHandler CloseUp;
        public event ClosedEventHandler Closed;
        public Size PopupFormMinSize { get; set; }
        public Size PopupFormSize { get; set; }
        public bool PopupSizeable { get; set; } = true;
        public ShowDropDown ShowDropDown { get; set; }
        public bool ShowPopupShadow { get; set; }
        public PopupBorderStyles PopupBorderStyle { get; set; }
        public bool CloseOnOuterMouseClick { get; set; } = true;
        public bool ImmediatePopup { get; set; }
        public ShowDropDown ShowDropDownMode { get; set; }
        internal void RaisePopup(object sender) => Popup?.Invoke(sender, EventArgs.Empty);
    }
    public enum PopupBorderStyles { Default, NoBorder, Simple, Flat, Style3D }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public RepositoryItemComboBox() { Items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
        public override string EditorTypeName => "ComboBoxEdit";
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public int DropDownRows { get; set; } = 7;
        public bool AutoComplete { get; set; } = true;
        public bool CycleOnDblClick { get; set; }
        public bool HighlightedItemStyle2 { get; set; }
        public bool Sorted { get; set; }
        public int DropDownItemHeight { get; set; }
        public bool UseCtrlScroll { get; set; }
        public event EventHandler SelectedIndexChanged;
        public event ListBoxDrawItemEventHandler DrawItem;
        internal void RaiseSelectedIndexChanged(object sender) => SelectedIndexChanged?.Invoke(sender, EventArgs.Empty);
        protected override BaseEdit CreateEditorCore() => new ComboBoxEdit();
        public override void Assign(RepositoryItem item) { base.Assign(item); if (item is RepositoryItemComboBox c) Items.Assign(c.Items); }
    }
    public class RepositoryItemMRUEdit : RepositoryItemComboBox { }
    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        public RepositoryItemImageComboBox() { Items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
        public override string EditorTypeName => "ImageComboBoxEdit";
        public new ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();
        public object SmallImages { get; set; }
        public object LargeImages { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public override string GetDisplayText(object value) { var i = Items.GetItem(value); return i != null ? i.ToString() : base.GetDisplayText(value); }
        protected override BaseEdit CreateEditorCore() => new ImageComboBoxEdit();
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemImageComboBox c) { Items.BeginUpdate(); Items.Clear(); foreach (var i in c.Items) Items.Add(i); Items.EndUpdate(); SmallImages = c.SmallImages; }
        }
    }
    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemPopupBase
    {
        public override string EditorTypeName => "CheckedComboBoxEdit";
        public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
        public char SeparatorChar { get; set; } = ',';
        public bool SelectAllItemVisible { get; set; } = true;
        public string SelectAllItemCaption { get; set; }
        public bool ShowButtons { get; set; } = true;
        public bool AllowMultiSelect { get; set; }
        public bool IncrementalSearch { get; set; }
        public object DataSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public void SetItems(IEnumerable<object> values) { Items.Clear(); foreach (var v in values) Items.Add(new CheckedListBoxItem(v)); }
        public void SetFlags(Type enumType) { Items.Clear(); foreach (var v in Enum.GetValues(enumType)) Items.Add(new CheckedListBoxItem(v, v.ToString())); }
        public IEnumerable<CheckedListBoxItem> GetItems() => Items;
        protected override BaseEdit CreateEditorCore() => new CheckedComboBoxEdit();
        public override void Assign(RepositoryItem item) { base.Assign(item); if (item is RepositoryItemCheckedComboBoxEdit c) { Items.Clear(); foreach (var i in c.Items) Items.Add(i); SeparatorChar = c.SeparatorChar; } }
    }
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public bool AutoWidth { get; set; }
        public DevExpress.XtraEditors.Controls.StyleIndeterminate NullStyle { get; set; }
        string caption = ""; bool allowGrayed;
        public override string EditorTypeName => "CheckEdit";
        public string Caption { get => caption; set { caption = value ?? ""; OnPropertiesChanged(); } }
        public bool AllowGrayed { get => allowGrayed; set { allowGrayed = value; OnPropertiesChanged(); } }
        public CheckBoxStyle CheckBoxOptions2 { get; set; }
        public CheckBoxOptions CheckBoxOptions { get; } = new CheckBoxOptions();
        public CheckStyles CheckStyle { get; set; }
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public object ValueGrayed { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public bool FullFocusRect { get; set; }
        public override string GetDisplayText(object value) => value is bool b ? (b ? "Checked" : "Unchecked") : base.GetDisplayText(value);
        protected override BaseEdit CreateEditorCore() => new CheckEdit();
        public override void Assign(RepositoryItem item) { base.Assign(item); if (item is RepositoryItemCheckEdit c) { caption = c.caption; allowGrayed = c.allowGrayed; } }
    }
    public enum CheckBoxStyle { Default, CheckBox, Radio, SvgCheckBox1, SvgToggle1, Custom }
    public class CheckBoxOptions { public CheckBoxStyle Style { get; set; } public DevExpress.Utils.Svg.SvgImage SvgImageChecked { get; set; } public DevExpress.Utils.Svg.SvgImage SvgImageUnchecked { get; set; } public Size SvgImageSize { get; set; } }
    public class RepositoryItemToggleSwitch : RepositoryItemCheckEdit { public string OnText { get; set; } public string OffText { get; set; } public bool ShowText { get; set; } }
    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        ScrollBars scrollBars = ScrollBars.Vertical; bool wordWrap = true;
        public override string EditorTypeName => "MemoEdit";
        public ScrollBars ScrollBars { get => scrollBars; set { scrollBars = value; OnPropertiesChanged(); } }
        public bool WordWrap { get => wordWrap; set { wordWrap = value; OnPropertiesChanged(); } }
        public bool AcceptsTab { get; set; }
        public bool AcceptsReturn { get; set; } = true;
        public int LinesCount { get; set; }
        protected override BaseEdit CreateEditorCore() => new MemoEdit();
    }
    public class RepositoryItemMemoExEdit : RepositoryItemMemoEdit { }
    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public decimal Increment { get; set; } = 1;
        public bool IsFloatValue { get; set; }
        protected override BaseEdit CreateEditorCore() => new SpinEdit();
    }
    public class RepositoryItemSearchControl : RepositoryItemButtonEdit
    {
        public RepositoryItemSearchControl() { }
        public override string EditorTypeName => "SearchControl";
        public int FindDelay { get; set; } = 1000;
        public bool ShowSearchButton { get; set; } = true;
        public bool ShowClearButton { get; set; } = true;
        public bool ShowMRUButton { get; set; }
        public bool ShowDefaultButtonsMode2 { get; set; }
        public ShowDefaultButtonsMode ShowDefaultButtonsMode { get; set; }
        /// <summary>The control the search boxes made from this item filter.</summary>
        public object Client { get; set; }
        public bool AllowAutoApply { get; set; }
        protected override BaseEdit CreateEditorCore() => new SearchControl();
    }
    public enum ShowDefaultButtonsMode { Default, Always, AutoChangeSearchToClear, AutoShowClear, Inside }
    public class RepositoryItemHypertextLabel : RepositoryItem
    {
        public override string EditorTypeName => "HypertextLabel";
        public event HyperlinkClickEventHandler HyperlinkClick;
        public void RaiseHyperlinkClick(HyperlinkClickEventArgs e) => HyperlinkClick?.Invoke(this, e);
        public override string GetDisplayText(object value) => System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(base.GetDisplayText(value), "<[^>]*>", ""));
    }
    public class RepositoryItemPictureEdit : RepositoryItem
    {
        /// <summary>The image shown when the value is no image.</summary>
        public ImageOptions ErrorImageOptions { get; } = new ImageOptions();
        public PictureSizeMode SizeMode { get; set; }
        public bool ShowMenu { get; set; }
        public bool AllowZoom2 { get; set; }
        public DefaultBoolean AllowZoom { get; set; }
        public bool AllowScrollOnMouseWheel2 { get; set; }
        public DefaultBoolean AllowScrollOnMouseWheel { get; set; }
        public bool AllowAnimationOnValueChanged2 { get; set; }
        public DefaultBoolean AllowAnimationOnValueChanged { get; set; }
        public SvgImageColorizationMode SvgImageColorizationMode { get; set; }
        public PictureStoreMode PictureStoreMode { get; set; }
        public bool ShowZoomSubMenu2 { get; set; }
        protected override BaseEdit CreateEditorCore() => new PictureEdit();
    }
    public enum PictureStoreMode { Default, Image, ByteArray }
    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        public override string EditorTypeName => "PopupContainerEdit";
        public PopupContainerControl PopupControl { get; set; }
        public bool ShowPopupCloseButton { get; set; }
        public bool CloseOnLostFocus { get; set; } = true;
        /// <summary>Whether the popup control takes the keyboard focus when it opens.</summary>
        public bool FocusPopupControl { get; set; } = true;
        public bool CloseOnOuterMouseClick { get; set; } = true;
        protected override BaseEdit CreateEditorCore() => new PopupContainerEdit();
        public override void Assign(RepositoryItem item) { base.Assign(item); if (item is RepositoryItemPopupContainerEdit p) PopupControl = p.PopupControl; }
    }
    public class RepositoryItemProgressBar : RepositoryItem { public int Minimum { get; set; } public int Maximum { get; set; } = 100; public bool ShowTitle { get; set; } }
    public class RepositoryItemHyperLinkEdit : RepositoryItemTextEdit { }
    public class RepositoryItemLookUpEdit : RepositoryItemPopupBase { public object DataSource { get; set; } public string DisplayMember { get; set; } public string ValueMember { get; set; } }

    /// <summary>A set of repository items shared by the controls that use them.</summary>
    public class RepositoryItemCollection : System.Collections.ObjectModel.Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items) { foreach (var i in items) Add(i); }
        public RepositoryItem this[string name] => this.FirstOrDefault(i => i.Name == name);
        /// <summary>Creates, adds and returns the repository item of the editor with the given name (for example "ComboBoxEdit").</summary>
        public RepositoryItem Add(string editorName)
        {
            var reg = DevExpress.XtraEditors.Registrator.EditorRegistrationInfo.Default.Editors[editorName];
            var type = reg?.RepositoryType ?? typeof(RepositoryItem).Assembly.GetTypes().FirstOrDefault(t => typeof(RepositoryItem).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && ((RepositoryItem)Activator.CreateInstance(t)).EditorTypeName == editorName);
            if (type == null) throw new ArgumentException("Unknown editor: " + editorName, nameof(editorName));
            var item = (RepositoryItem)Activator.CreateInstance(type);
            Add(item);
            return item;
        }
    }
    public class PersistentRepository : Component
    {
        public PersistentRepository() { }
        public PersistentRepository(IContainer c) { c?.Add(this); }
        public RepositoryItemCollection Items { get; } = new RepositoryItemCollection();
    }
}
