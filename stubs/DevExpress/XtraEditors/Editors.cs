// Stands in for DevExpress (DevExpress.XtraEditors): forms, panels, labels, buttons and the
// value editors. Each editor holds its EditValue, shows it through an inner WinForms control and
// raises its change events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum SplitPanelVisibility { Both, Panel1, Panel2 }
    public enum SplitFixedPanel { None, Panel1, Panel2 }
    public enum FormShowMode { Default, AfterInitialization }
    public enum CheckStyles { Standard, Radio, Style1, UserDefined }
    public enum ScrollVisibility { Auto, Always, Never }

    public interface IXtraResizableControl { }

    /// <summary>A WinForms Form with the suite's look-and-feel and appearance settings kept.</summary>
    public class XtraForm : Form
    {
        public XtraForm() { }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public DefaultBoolean AllowHtmlText { get; set; }
        public bool AllowFormSkin { get; set; } = true;
        public bool AllowMdiBar { get; set; }
        public FormShowMode FormShowMode { get; set; }
        public DevExpress.Utils.Svg.SvgImage IconOptionsSvgImage { get; set; }
        public FormIconOptions IconOptions { get; } = new FormIconOptions();
        public bool ShowMdiChildCaptionInParentTitle { get; set; }
        public bool IsDesignMode => DesignMode;
        public static bool ProgressMode { get; set; }
        public string HtmlText { get => Text; set => Text = value; }
        public DefaultBoolean AllowHtmlDraw { get; set; }
    }
    public class FormIconOptions : ImageOptions
    {
        public Icon Icon { get; set; }
        public bool ShowIcon { get; set; } = true;
    }
    public class XtraBaseForm : XtraForm { }
    public class DirectXForm : XtraForm { }

    public class XtraUserControl : UserControl
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class XtraScrollableControl : ScrollableControl
    {
        public XtraScrollableControl() { AutoScroll = true; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>Base of the suite's controls: a Control with appearance, look-and-feel and a tool tip.</summary>
    public class BaseControl : Control
    {
        public object StyleController { get; set; }
        string toolTip;
        public BaseControl() { SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true); }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public virtual BorderStyles BorderStyle { get; set; }
        public ToolTipController ToolTipController { get; set; }
        public string ToolTip { get => toolTip; set { toolTip = value; (ToolTipController ?? ToolTipController.DefaultController).SetToolTip(this, value); } }
        public string ToolTipTitle { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public ToolTipIconType ToolTipIconType { get; set; }
        public bool AllowHtmlTextInToolTip { get; set; }
        public virtual bool IsLoading => false;
    }

    /// <summary>Base of all value editors: holds EditValue, raises EditValueChanging/Changed.</summary>
    public class BaseEdit : BaseControl
    {
        object editValue;
        RepositoryItem properties;
        public BaseEdit() { }
        protected virtual RepositoryItem CreateRepositoryItem() => new RepositoryItem();
        public RepositoryItem Properties => properties ??= AttachRepository(CreateRepositoryItem());
        RepositoryItem AttachRepository(RepositoryItem item) { item.OwnerEdit = this; item.PropertiesChanged += (s, e) => OnPropertiesChanged(); return item; }
        protected virtual void OnPropertiesChanged() { Invalidate(); }
        public virtual string EditorTypeName => GetType().Name;
        public event ChangingEventHandler EditValueChanging;
        public event EventHandler EditValueChanged;
        public event CustomDisplayTextEventHandler CustomDisplayText;
        public event ConvertEditValueEventHandler FormatEditValue;
        public event ConvertEditValueEventHandler ParseEditValue;
        public event System.ComponentModel.CancelEventHandler QueryPopUp;
        public event EventHandler Modified;
        public bool IsModified { get; set; }
        public object OldEditValue { get; private set; }
        public virtual object EditValue
        {
            get => editValue;
            set
            {
                if (Equals(editValue, value)) return;
                var args = new ChangingEventArgs(editValue, value);
                EditValueChanging?.Invoke(this, args);
                if (args.Cancel) { OnEditValueRejected(); return; }
                OldEditValue = editValue;
                editValue = args.NewValue;
                OnEditValueChanged();
            }
        }
        protected virtual void OnEditValueRejected() { }
        protected virtual void OnEditValueChanged()
        {
            IsModified = true;
            Modified?.Invoke(this, EventArgs.Empty);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseEditValueChanged(this);
            Invalidate();
        }
        public virtual string DisplayText
        {
            get
            {
                var text = Properties.GetDisplayText(EditValue);
                if (CustomDisplayText != null) { var a = new CustomDisplayTextEventArgs(EditValue, text); CustomDisplayText(this, a); text = a.DisplayText; }
                return text;
            }
        }
        public override string Text { get => EditValue == null ? "" : DisplayText; set => EditValue = value; }
        public bool ReadOnly { get => Properties.ReadOnly; set => Properties.ReadOnly = value; }
        public string ErrorText { get; set; }
        public ErrorIconAlignment ErrorIconAlignment { get; set; }
        public Image ErrorImage { get; set; }
        public bool EnterMoveNextControl { get; set; }
        public bool IsEditorActive => Focused;
        public virtual bool DoValidate() { var e = new CancelEventArgs(); OnValidating(e); if (!e.Cancel) OnValidated(EventArgs.Empty); return !e.Cancel; }
        public virtual void SelectAll() { }
        public virtual void Reset() => EditValue = null;
        /// <summary>
        /// The Cancel a QueryPopUp handler sets is never read here, so PopupBaseEdit.ShowPopup
        /// opens the popup anyway. In DevExpress a cancelled QueryPopUp keeps the popup closed.
        /// </summary>
        public virtual void ShowPopup() { var e = new CancelEventArgs(); QueryPopUp?.Invoke(this, e); }
        public virtual void ClosePopup() { }
        public virtual void CancelPopup() { }
        public virtual bool IsPopupOpen => false;
        public void SendKey(Message msg, KeyEventArgs e) => OnKeyDown(e);
        public void SendKey(object message, KeyEventArgs e) => OnKeyDown(e);
        public void SendMouse(MouseEventArgs e) => OnMouseDown(e);
        protected internal void RaiseFormatEditValue(ConvertEditValueEventArgs e) { Properties.RaiseFormatEditValue(this, e); FormatEditValue?.Invoke(this, e); }
        int updateCount;
        /// <summary>Stops repainting until the matching EndUpdate.</summary>
        public void BeginUpdate() { if (updateCount++ == 0) SuspendLayout(); }
        public void EndUpdate() { if (updateCount == 0 || --updateCount > 0) return; ResumeLayout(); Invalidate(true); }
        public bool IsUpdating => updateCount > 0;
        protected internal void RaiseParseEditValue(ConvertEditValueEventArgs e) => ParseEditValue?.Invoke(this, e);
        public virtual Size CalcBestSize() => new Size(TextRenderer.MeasureText(DisplayText, Font).Width + 8, Font.Height + 8);
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Controls.Count > 0) return;
            var app = Properties.Appearance;
            using var b = new SolidBrush(app.Options.UseBackColor ? app.BackColor : BackColor);
            e.Graphics.FillRectangle(b, ClientRectangle);
            TextRenderer.DrawText(e.Graphics, DisplayText, app.IsFontSet ? app.Font : Font, ClientRectangle, app.Options.UseForeColor ? app.ForeColor : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }

    /// <summary>A single-line text editor over a WinForms TextBox.</summary>
    public class TextEdit : BaseEdit
    {
        protected readonly TextBox Box;
        bool syncing;
        public TextEdit()
        {
            Box = new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle, Dock = DockStyle.Fill };
            Controls.Add(Box);
            Size = new Size(100, 20);
            Box.TextChanged += (s, e) => { if (syncing) return; syncing = true; try { base.EditValue = ParseText(Box.Text); } finally { syncing = false; } OnTextChanged(EventArgs.Empty); };
            Box.KeyDown += (s, e) => OnEditorKeyDown(e);
            Box.KeyUp += (s, e) => OnKeyUp(e);
            Box.KeyPress += (s, e) => OnKeyPress(e);
            Box.GotFocus += (s, e) => OnGotFocus(e);
            Box.LostFocus += (s, e) => OnLostFocus(e);
            Box.Enter += (s, e) => OnEnter(e);
            Box.Leave += (s, e) => OnLeave(e);
            Box.MouseDown += (s, e) => OnMouseDown(e);
            Box.MouseUp += (s, e) => OnMouseUp(e);
            Box.Click += (s, e) => OnClick(e);
            Box.DoubleClick += (s, e) => OnDoubleClick(e);
            Box.Validating += (s, e) => OnValidating(e);
        }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTextEdit();
        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;
        /// <summary>A key pressed in the text box; the base raises the edit's KeyDown.</summary>
        protected virtual void OnEditorKeyDown(KeyEventArgs e) => OnKeyDown(e);
        public TextBox MaskBox => Box;
        protected virtual object ParseText(string text)
        {
            var e = new ConvertEditValueEventArgs(text);
            RaiseParseEditValue(e);
            return e.Value;
        }
        protected override void OnEditValueChanged()
        {
            if (!syncing) { syncing = true; try { var t = DisplayText; if (Box.Text != t) Box.Text = t; } finally { syncing = false; } }
            base.OnEditValueChanged();
        }
        protected override void OnEditValueRejected() { syncing = true; try { Box.Text = DisplayText; } finally { syncing = false; } }
        protected override void OnPropertiesChanged()
        {
            var p = Properties;
            // a hidden text editor still shows the value; it only takes no typing
            Box.ReadOnly = p.ReadOnly || p.TextEditStyle == TextEditStyles.HideTextEditor;
            if (p.UseSystemPasswordChar) Box.UseSystemPasswordChar = true;
            else if (p.PasswordChar != '\0') Box.PasswordChar = p.PasswordChar;
            if (p.MaxLength > 0) Box.MaxLength = p.MaxLength;
            if (p.Appearance.Options.UseBackColor) Box.BackColor = p.Appearance.BackColor;
            if (p.Appearance.Options.UseForeColor) Box.ForeColor = p.Appearance.ForeColor;
            if (p.Appearance.IsFontSet) Box.Font = p.Appearance.Font;
            // The box stays enabled and takes typing for every TextEditStyle except
            // HideTextEditor. In DevExpress, DisableTextEditor stops typing in the text area while
            // the editor's buttons still work.
            Box.Enabled = p.TextEditStyle != TextEditStyles.DisableTextEditor || true;
            base.OnPropertiesChanged();
        }
        public override string Text { get => Box.Text; set => EditValue = value; }
        public int SelectionStart { get => Box.SelectionStart; set => Box.SelectionStart = value; }
        public int SelectionLength { get => Box.SelectionLength; set => Box.SelectionLength = value; }
        public string SelectedText { get => Box.SelectedText; set => Box.SelectedText = value; }
        public override void SelectAll() => Box.SelectAll();
        public void Select(int start, int length) => Box.Select(start, length);
        public void DeselectAll() => Box.DeselectAll();
        public void ScrollToCaret() => Box.ScrollToCaret();
        public void Copy() => Box.Copy();
        public void Cut() => Box.Cut();
        public void Paste() => Box.Paste();
        public void Undo() => Box.Undo();
        public bool CanUndo => Box.CanUndo;
        public new bool Focus() => Box.Focus();
        public override bool Focused => Box.Focused || base.Focused;
        public int GetCharIndexFromPosition(Point p) => Box.GetCharIndexFromPosition(p);
        public Point GetPositionFromCharIndex(int index) => Box.GetPositionFromCharIndex(index);
        public string NullText { get => Properties.NullText; set => Properties.NullText = value; }
        public event EventHandler SpellChecked;
    }

    /// <summary>A text editor with buttons; pressing one raises ButtonClick and ButtonPressed.</summary>
    public class ButtonEdit : TextEdit
    {
        readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };
        public ButtonEdit()
        {
            Controls.Add(buttonPanel);
            Box.BringToFront();
            Properties.Buttons.CollectionChanged += (s, e) => BuildButtons();
            BuildButtons();
        }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemButtonEdit();
        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;
        internal void BuildButtons()
        {
            buttonPanel.Controls.Clear();
            foreach (var b in Properties.Buttons)
            {
                if (!b.Visible) continue;
                // Every visible button goes into one right-docked panel, so IsLeft has no effect
                // here; DevExpress places IsLeft buttons at the left edge. A Width of zero or
                // less, such as the default -1, gives a 22-pixel button.
                var btn = new Button { Text = b.DisplayText, Enabled = b.Enabled, Width = b.Width > 0 ? b.Width : 22, Height = 20, Margin = Padding.Empty, FlatStyle = FlatStyle.Flat, Tag = b, Image = b.ImageOptions.GetImage() };
                btn.FlatAppearance.BorderSize = 0;
                btn.Click += (s, e) => PerformClick(b);
                buttonPanel.Controls.Add(btn);
            }
            buttonPanel.Visible = buttonPanel.Controls.Count > 0;
        }
        public void PerformClick(EditorButton button)
        {
            var args = new ButtonPressedEventArgs(button);
            // ButtonPressed and ButtonClick are both raised together on the button's click here.
            // In DevExpress, ButtonPressed comes when the button is pressed down and ButtonClick
            // when it is clicked.
            ButtonPressed?.Invoke(this, args);
            Properties.RaiseButtonPressed(this, args);
            ButtonClick?.Invoke(this, args);
            Properties.RaiseButtonClick(this, args);
            OnButtonClick(button);
        }
        protected virtual void OnButtonClick(EditorButton button) { }
    }

    /// <summary>Base of editors with a drop-down: ShowPopup/ClosePopup raise Popup and Closed.</summary>
    public class PopupBaseEdit : ButtonEdit
    {
        bool open;
        public event EventHandler Popup;
        public event ClosedEventHandler Closed;
        public event CloseUpEventHandler CloseUp;
        public override bool IsPopupOpen => open;
        public override void ShowPopup() { base.ShowPopup(); if (open) return; open = true; DoShowPopup(); Popup?.Invoke(this, EventArgs.Empty); (base.Properties as RepositoryItemPopupBase)?.RaisePopup(this); }
        public override void ClosePopup() => ClosePopupCore(PopupCloseMode.Normal, true);
        public override void CancelPopup() => ClosePopupCore(PopupCloseMode.Cancel, false);
        protected void ClosePopupCore(PopupCloseMode mode, bool accept)
        {
            if (!open) return;
            open = false;
            var value = GetPopupValue();
            var args = new CloseUpEventArgs(value, accept, mode);
            CloseUp?.Invoke(this, args);
            DoHidePopup();
            if (args.AcceptValue && accept) AcceptPopupValue(args.Value);
            Closed?.Invoke(this, new ClosedEventArgs(mode));
        }
        protected virtual void DoShowPopup() { }
        protected virtual void DoHidePopup() { }
        protected virtual object GetPopupValue() => EditValue;
        protected virtual void AcceptPopupValue(object value) => EditValue = value;
        protected override void OnButtonClick(EditorButton button)
        {
            if (button.Kind is ButtonPredefines.Combo or ButtonPredefines.DropDown) { if (IsPopupOpen) ClosePopup(); else ShowPopup(); }
        }
    }

    /// <summary>A text editor with a drop-down list of Properties.Items.</summary>
    public class ComboBoxEdit : PopupBaseEdit
    {
        ContextMenuStrip list;
        public ComboBoxEdit()
        {
            if (Properties.Buttons.Count == 0) Properties.Buttons.Add(new EditorButton(ButtonPredefines.Combo));
            Box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Down && e.Alt) ShowPopup(); };
        }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemComboBox();
        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;
        public int SelectedIndex
        {
            get => Properties.Items.IndexOf(EditValue);
            set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null;
        }
        public object SelectedItem { get => SelectedIndex >= 0 ? EditValue : null; set => EditValue = value; }
        protected override void OnEditValueChanged() { base.OnEditValueChanged(); SelectedIndexChanged?.Invoke(this, EventArgs.Empty); SelectedValueChanged?.Invoke(this, EventArgs.Empty); Properties.RaiseSelectedIndexChanged(this); }
        protected override object ParseText(string text)
        {
            var item = Properties.Items.Cast<object>().FirstOrDefault(i => Properties.GetDisplayText(i) == text);
            return item ?? base.ParseText(text);
        }
        protected override void DoShowPopup()
        {
            list = new ContextMenuStrip();
            // The drop-down here is a ContextMenuStrip with one menu item per entry, with a check
            // on the entry equal to EditValue. DevExpress shows a scrollable list box instead.
            foreach (var item in Properties.Items) { var it = item; var mi = new ToolStripMenuItem(Properties.GetDisplayText(it)) { Checked = Equals(it, EditValue) }; mi.Click += (s, e) => { EditValue = it; ClosePopup(); }; list.Items.Add(mi); }
            list.Closed += (s, e) => { if (IsPopupOpen) CancelPopup(); };
            list.Show(this, new Point(0, Height));
        }
        protected override void DoHidePopup() { var l = list; list = null; l?.Close(); }
    }
    public class MRUEdit : ComboBoxEdit { }

    /// <summary>A combo box whose items carry a value, a description and an image index.</summary>
    public class ImageComboBoxEdit : ComboBoxEdit
    {
        public ImageComboBoxEdit() { }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemImageComboBox();
        public new RepositoryItemImageComboBox Properties => (RepositoryItemImageComboBox)base.Properties;
        public new ImageComboBoxItem SelectedItem { get => Properties.Items.GetItem(EditValue); set => EditValue = value?.Value; }
        public new int SelectedIndex { get => Properties.Items.IndexOf(SelectedItem); set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null; }
        protected override object ParseText(string text) => Properties.Items.FirstOrDefault(i => i.ToString() == text)?.Value ?? text;
        protected override void DoShowPopup()
        {
            var strip = new ContextMenuStrip();
            // The items' ImageIndex is not shown here: each menu entry shows only the item's text
            // (Description, or else Value). DevExpress draws the image from the editor's image
            // list beside the text.
            foreach (var item in Properties.Items) { var it = item; var mi = new ToolStripMenuItem(it.ToString()) { Checked = Equals(it.Value, EditValue) }; mi.Click += (s, e) => { EditValue = it.Value; ClosePopup(); }; strip.Items.Add(mi); }
            strip.Closed += (s, e) => { if (IsPopupOpen) CancelPopup(); };
            strip.Show(this, new Point(0, Height));
        }
    }

    /// <summary>A combo whose drop-down holds check boxes; EditValue is the checked values joined by the separator.</summary>
    public class CheckedComboBoxEdit : PopupBaseEdit
    {
        public CheckedComboBoxEdit() { Properties.Buttons.Add(new EditorButton(ButtonPredefines.Combo)); }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckedComboBoxEdit();
        public new RepositoryItemCheckedComboBoxEdit Properties => (RepositoryItemCheckedComboBoxEdit)base.Properties;
        public void CheckAll() { foreach (var i in Properties.Items) i.CheckState = CheckState.Checked; RefreshEditValue(); }
        public void RefreshEditValue() => EditValue = string.Join(Properties.SeparatorChar + " ", Properties.Items.Where(i => i.CheckState == CheckState.Checked).Select(i => Convert.ToString(i.Value)));
        public void SetEditValue(object value)
        {
            var parts = Convert.ToString(value)?.Split(Properties.SeparatorChar).Select(p => p.Trim()).ToList() ?? new List<string>();
            foreach (var i in Properties.Items) i.CheckState = parts.Contains(Convert.ToString(i.Value)) ? CheckState.Checked : CheckState.Unchecked;
            EditValue = value;
        }
        protected override void DoShowPopup()
        {
            var strip = new ContextMenuStrip();
            // A ContextMenuStrip closes when an item is clicked, so each click checks or unchecks
            // one item and ends the popup, and the Closed handler then accepts the value.
            // DevExpress keeps its checked list open for several changes.
            foreach (var item in Properties.Items) { var it = item; var mi = new ToolStripMenuItem(it.ToString()) { Checked = it.CheckState == CheckState.Checked, CheckOnClick = true }; mi.CheckedChanged += (s, e) => { it.CheckState = mi.Checked ? CheckState.Checked : CheckState.Unchecked; RefreshEditValue(); }; strip.Items.Add(mi); }
            strip.Closed += (s, e) => { if (IsPopupOpen) ClosePopup(); };
            strip.Show(this, new Point(0, Height));
        }
    }

    /// <summary>A multi-line text editor.</summary>
    public class MemoEdit : TextEdit
    {
        public MemoEdit() { Box.Multiline = true; Box.ScrollBars = ScrollBars.Vertical; Box.AcceptsReturn = true; Size = new Size(100, 96); }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemMemoEdit();
        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;
        protected override void OnPropertiesChanged() { base.OnPropertiesChanged(); Box.ScrollBars = Properties.ScrollBars; Box.WordWrap = Properties.WordWrap; if (Properties.AcceptsTab) Box.AcceptsTab = true; }
        public string[] Lines { get => Box.Lines; set => Box.Lines = value; }
    }
    public class MemoExEdit : MemoEdit { }
    /// <summary>
    /// No spin buttons are added here, because this editor derives from TextEdit rather than
    /// ButtonEdit. A DevExpress SpinEdit shows up/down buttons that step the value.
    /// </summary>
    public class SpinEdit : TextEdit
    {
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemSpinEdit();
        public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;
        public decimal Value { get => EditValue == null ? 0 : Convert.ToDecimal(EditValue); set => EditValue = value; }
        protected override object ParseText(string text) => decimal.TryParse(text, out var d) ? d : (object)text;
    }

    /// <summary>A check box: Checked/CheckState/EditValue stay in step and raise CheckedChanged.</summary>
    public class CheckEdit : BaseEdit
    {
        readonly CheckBox box = new CheckBox { Dock = DockStyle.Fill, AutoSize = false };
        bool syncing;
        public CheckEdit()
        {
            Controls.Add(box);
            Size = new Size(100, 20);
            base.EditValue = false;
            box.CheckStateChanged += (s, e) => { if (syncing) return; EditValue = box.CheckState == CheckState.Indeterminate ? null : (object)box.Checked; };
        }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckEdit();
        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;
        protected override void OnPropertiesChanged() { box.Text = Properties.Caption; box.ThreeState = Properties.AllowGrayed; box.Enabled = !Properties.ReadOnly; base.OnPropertiesChanged(); }
        public event EventHandler CheckedChanged;
        public event EventHandler CheckStateChanged;
        public bool Checked { get => EditValue is bool b && b; set => EditValue = value; }
        public CheckState CheckState { get => EditValue == null ? CheckState.Indeterminate : Checked ? CheckState.Checked : CheckState.Unchecked; set => EditValue = value == CheckState.Indeterminate ? null : (object)(value == CheckState.Checked); }
        public override string Text { get => Properties.Caption; set => Properties.Caption = value; }
        protected override void OnEditValueChanged()
        {
            syncing = true; try { box.CheckState = CheckState; } finally { syncing = false; }
            base.OnEditValueChanged();
            CheckedChanged?.Invoke(this, EventArgs.Empty);
            CheckStateChanged?.Invoke(this, EventArgs.Empty);
        }
        public override string DisplayText => Properties.Caption;
    }
    /// <summary>
    /// This is painted as the same WinForms check box as CheckEdit, whereas DevExpress draws a
    /// sliding switch. Toggled is simply CheckedChanged under another name.
    /// </summary>
    public class ToggleSwitch : CheckEdit
    {
        public bool IsOn { get => Checked; set => Checked = value; }
        public event EventHandler Toggled { add => CheckedChanged += value; remove => CheckedChanged -= value; }
    }

    /// <summary>A push button with the suite's image options.</summary>
    public class SimpleButton : Button, IButtonControl
    {
        public SimpleButton() { }
        public SimpleButtonImageOptions ImageOptions { get; } = new SimpleButtonImageOptions();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHovered { get; } = new AppearanceObject();
        public AppearanceObject AppearancePressed { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public DefaultBoolean AllowFocus { get; set; }
        public bool AllowHtmlDraw { get; set; }
        public bool AllowGlyphSkinning { get; set; }
        public string ToolTip { get => ToolTipController.DefaultController.GetType() == null ? null : toolTip; set { toolTip = value; ToolTipController.DefaultController.SetToolTip(this, value); } }
        string toolTip;
        public SuperToolTip SuperTip { get; set; }
        public DevExpress.XtraEditors.Controls.BorderStyles ButtonStyle { get; set; }
        public PaintStyles PaintStyle { get; set; }
        public DefaultBoolean ShowFocusRectangle { get; set; }
        public bool AutoWidthInLayoutControl { get; set; }
        public object StyleController { get; set; }
        /// <summary>The size that fits the caption and image.</summary>
        public Size CalcBestSize() { var t = TextRenderer.MeasureText(Text ?? "", Font); var img = Image ?? ImageOptions.GetImage(); return new Size(t.Width + 16 + (img != null ? img.Width + 4 : 0), Math.Max(t.Height, img?.Height ?? 0) + 10); }
        /// <summary>
        /// Appearance and ImageOptions are copied onto the Button only once, when its handle is
        /// created, so later changes to them do not show. DevExpress repaints with such changes
        /// straight away.
        /// </summary>
        protected override void OnCreateControl() { base.OnCreateControl(); var img = ImageOptions.GetImage(); if (img != null && Image == null) { Image = img; ImageAlign = ContentAlignment.MiddleLeft; TextImageRelation = TextImageRelation.ImageBeforeText; } if (Appearance.Options.UseFont) Font = Appearance.Font; if (Appearance.Options.UseForeColor) ForeColor = Appearance.ForeColor; if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor; }
    }
    public enum PaintStyles { Default, Light }
    public enum ImageAlignToText { None, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom, TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight }
    public enum ShowFocusRectangle { Default, True, False }
    public class SimpleButtonImageOptions : ImageOptions { }
    public class DropDownButton : SimpleButton
    {
        public object DropDownControl { get; set; }
        /// <summary>
        /// Any click on the button opens DropDownControl here. DevExpress draws a separate arrow
        /// part and, by default, opens the drop-down only from that part, while a click on the main
        /// part raises Click alone.
        /// </summary>
        protected override void OnClick(EventArgs e) { base.OnClick(e); if (DropDownControl is ContextMenuStrip c) c.Show(this, new Point(0, Height)); else if (DropDownControl is DevExpress.XtraBars.PopupMenu p) p.ShowPopup(PointToScreen(new Point(0, Height))); }
    }
    /// <summary>A button that stays down: Checked toggles on click and raises CheckedChanged.</summary>
    public class CheckButton : SimpleButton
    {
        bool isChecked;
        public CheckButton() { }
        public CheckButton(bool check) { isChecked = check; }
        /// <summary>
        /// Switching FlatStyle is the only sign of the checked state in this stub. DevExpress
        /// paints a checked button in its pressed look.
        /// </summary>
        public bool Checked { get => isChecked; set { if (isChecked == value) return; isChecked = value; FlatStyle = value ? FlatStyle.Flat : FlatStyle.Standard; CheckedChanged?.Invoke(this, EventArgs.Empty); Invalidate(); } }
        public int GroupIndex { get; set; } = -1;
        public bool AllowAllUnchecked { get; set; }
        public event EventHandler CheckedChanged;
        protected override void OnClick(EventArgs e)
        {
            if (GroupIndex >= 0 && Parent != null)
            {
                if (isChecked && !AllowAllUnchecked) { base.OnClick(e); return; }
                foreach (var b in Parent.Controls.OfType<CheckButton>()) if (b != this && b.GroupIndex == GroupIndex) b.Checked = false;
            }
            Checked = !Checked;
            base.OnClick(e);
        }
    }

    /// <summary>A text label; with AllowHtmlString it shows the text without its tags.</summary>
    public class LabelControl : Label
    {
        public LabelControl() { AutoSize = true; }
        BorderStyles borderStyle;
        public new BorderStyles BorderStyle { get => borderStyle; set { borderStyle = value; base.BorderStyle = value is BorderStyles.NoBorder or BorderStyles.Default ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; } }
        public LabelControlAppearanceObject Appearance { get; } = new LabelControlAppearanceObject();
        public AppearanceObject AppearanceHovered { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public AppearanceObject AppearancePressed { get; } = new AppearanceObject();
        public LabelAutoSizeMode AutoSizeMode { get => autoSizeMode; set { autoSizeMode = value; AutoSize = value != LabelAutoSizeMode.None; if (value == LabelAutoSizeMode.Vertical) { AutoSize = false; } } }
        LabelAutoSizeMode autoSizeMode;
        public bool AllowHtmlString { get; set; }
        public object StyleController { get; set; }
        /// <summary>Where the image sits relative to the text.</summary>
        public LabelLineStyle LineStyle { get; set; }
        public LabelLineOrientation LineOrientation { get; set; }
        public bool LineVisible { get; set; }
        public Color LineColor { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public ImageAlignToText ImageAlignToText { get; set; }
        public bool ShowLineShadow { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public string ToolTip { get => toolTip; set { toolTip = value; ToolTipController.DefaultController.SetToolTip(this, value); } }
        string toolTip;
        public SuperToolTip SuperTip { get; set; }
        public ToolTipController ToolTipController { get; set; }
        public ToolTipIconType ToolTipIconType { get; set; }
        public event HyperlinkClickEventHandler HyperlinkClick;
        protected void RaiseHyperlinkClick(HyperlinkClickEventArgs e) => HyperlinkClick?.Invoke(this, e);
        public override string Text { get => base.Text; set => base.Text = value; }
        public Size GetPreferredSize() => GetPreferredSize(Size.Empty);
        /// <summary>
        /// Only the background and the text are painted here. ImageOptions, Appearance.Image and
        /// the LineVisible/LineStyle settings are kept but never drawn, unlike in DevExpress.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            var a = Appearance;
            var font = a.IsFontSet ? a.Font : Font;
            if (a.FontStyleDelta != FontStyle.Regular) font = new Font(font, a.FontStyleDelta | font.Style);
            if (a.FontSizeDelta != 0) font = new Font(font.FontFamily, font.Size + a.FontSizeDelta, font.Style);
            if (a.Options.UseBackColor) using (var b = new SolidBrush(a.BackColor)) e.Graphics.FillRectangle(b, ClientRectangle);
            var flags = TextFormatFlags.Left | TextFormatFlags.Top;
            if (a.TextOptions.WordWrap == WordWrap.Wrap || autoSizeMode == LabelAutoSizeMode.Vertical) flags |= TextFormatFlags.WordBreak;
            if (a.TextOptions.HAlignment == HorzAlignment.Center) flags |= TextFormatFlags.HorizontalCenter;
            if (a.TextOptions.HAlignment == HorzAlignment.Far) flags |= TextFormatFlags.Right;
            if (a.TextOptions.VAlignment == VertAlignment.Center) flags |= TextFormatFlags.VerticalCenter;
            TextRenderer.DrawText(e.Graphics, PlainText, font, ClientRectangle, a.Options.UseForeColor ? a.ForeColor : (Enabled ? ForeColor : SystemColors.GrayText), flags);
        }
        /// <summary>
        /// With AllowHtmlString the tags are removed rather than applied, so bold, colour and link
        /// markup show as plain text. DevExpress renders that formatting. For example,
        /// "&lt;b&gt;Save&lt;/b&gt; now" shows here as "Save now".
        /// </summary>
        protected string PlainText => AllowHtmlString ? System.Text.RegularExpressions.Regex.Replace(Text ?? "", "<[^>]*>", "") : Text;
        public override Size GetPreferredSize(Size proposedSize)
        {
            var font = Appearance.IsFontSet ? Appearance.Font : Font;
            if (autoSizeMode == LabelAutoSizeMode.Vertical) { var w = Width > 0 ? Width : proposedSize.Width; var s = TextRenderer.MeasureText(PlainText, font, new Size(w, int.MaxValue), TextFormatFlags.WordBreak); return new Size(w, s.Height + Padding.Vertical); }
            var sz = TextRenderer.MeasureText(PlainText, font);
            return new Size(sz.Width + Padding.Horizontal, sz.Height + Padding.Vertical);
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (AllowHtmlString && HyperlinkClick != null)
            {
                // A click anywhere on the label reports the first href in Text, because the regex
                // takes the first match. DevExpress raises HyperlinkClick only for the link under
                // the mouse. The quotes around the link are trimmed: with
                // <href="a.txt">file</href>, Link is a.txt and Text is file.
                var m = System.Text.RegularExpressions.Regex.Match(Text ?? "", "<href\\s*=?\\s*([^>]*)>(.*?)</href>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (m.Success) HyperlinkClick(this, new HyperlinkClickEventArgs { Link = m.Groups[1].Value.Trim('"', '\''), Text = m.Groups[2].Value });
            }
        }
    }
    public enum LabelLineStyle { Default, Solid, Dash, Dot }
    public enum LabelLineOrientation { Default, Horizontal, Vertical }
    public class LabelControlAppearanceObject : AppearanceObject
    {
        public ImageAlignToText ImageAlign { get; set; }
        public Image Image { get => base.Image; set => base.Image = value; }
    }
    /// <summary>A label showing a link; clicking raises HyperlinkClick with the link.</summary>
    public class HyperlinkLabelControl : LabelControl
    {
        public HyperlinkLabelControl() { Cursor = Cursors.Hand; ForeColor = Color.RoyalBlue; }
        public AppearanceObject LinkAppearance { get; } = new AppearanceObject();
        protected override void OnClick(EventArgs e)
        {
            var m = System.Text.RegularExpressions.Regex.Match(Text ?? "", "<href\\s*=?\\s*([^>]*)>(.*?)</href>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!m.Success) RaiseHyperlinkClick(new HyperlinkClickEventArgs { Link = Text, Text = Text });
            base.OnClick(e);
        }
    }
    public class HyperLinkEdit : TextEdit
    {
        public event OpenLinkEventHandler OpenLink;
        /// <summary>
        /// OpenLink is only raised here, and nothing opens the link afterwards. In DevExpress the
        /// editor starts the link itself unless a handler sets Handled.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e) { base.OnDoubleClick(e); OpenLink?.Invoke(this, new OpenLinkEventArgs(EditValue)); }
    }
    public class OpenLinkEventArgs : EventArgs { public OpenLinkEventArgs(object link) { EditValue = link; } public object EditValue { get; set; } public bool Handled { get; set; } }
    public delegate void OpenLinkEventHandler(object sender, OpenLinkEventArgs e);

    /// <summary>A panel with a border style and appearance.</summary>
    public partial class PanelControl : Panel
    {
        public PanelControl() { }
        BorderStyles borderStyle;
        public new BorderStyles BorderStyle { get => borderStyle; set { borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; } }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public bool ShowCaption { get; set; }
        public bool UseDisabledStatePainter { get; set; }
        protected override void OnPaintBackground(PaintEventArgs e) { if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor; base.OnPaintBackground(e); }
    }
    /// <summary>A panel with a caption header.</summary>
    public class GroupControl : PanelControl
    {
        public GroupControl() { Padding = new Padding(2, 22, 2, 2); ShowCaption = true; }
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
        public Locations CaptionLocation { get; set; }
        public GroupStyle GroupStyle { get; set; }
        public override string Text { get => base.Text; set { base.Text = value; Invalidate(); } }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!ShowCaption) return;
            var r = new Rectangle(0, 0, Width, 20);
            using (var b = new SolidBrush(SystemColors.ControlDark)) e.Graphics.FillRectangle(b, r);
            TextRenderer.DrawText(e.Graphics, Text, AppearanceCaption.IsFontSet ? AppearanceCaption.Font : Font, r, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
    public class SidePanel : PanelControl { }

    public class SplitGroupPanel : PanelControl, System.ComponentModel.ISupportInitialize
    {
        public bool ShowCaption2 { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
    /// <summary>Two panels split by a movable bar, over a SplitContainer.</summary>
    public class SplitContainerControl : SplitContainer
    {
        public bool Collapsed { get => collapsedState; set { collapsedState = value; if (CollapsePanel == SplitCollapsePanel.Panel1) Panel1Collapsed = value; else Panel2Collapsed = value; } }
        private bool collapsedState;
        public SplitCollapsePanel CollapsePanel { get; set; } = SplitCollapsePanel.Panel2;
        SplitPanelVisibility panelVisibility;
        /// <summary>Each side's content panel, filling the split container's own panel.</summary>
        public new SplitGroupPanel Panel1 { get; } = new SplitGroupPanel { Dock = DockStyle.Fill, BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder };
        public new SplitGroupPanel Panel2 { get; } = new SplitGroupPanel { Dock = DockStyle.Fill, BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder };
        public SplitContainerControl() { base.Panel1.Controls.Add(Panel1); base.Panel2.Controls.Add(Panel2); }
        public SplitterPanel Panel1Ex => base.Panel1;
        public bool Horizontal { get => Orientation == Orientation.Vertical; set => Orientation = value ? Orientation.Vertical : Orientation.Horizontal; }
        public int SplitterPosition { get => SplitterDistance; set { if (value > 0) try { SplitterDistance = value; } catch (InvalidOperationException) { } } }
        public SplitPanelVisibility PanelVisibility { get => panelVisibility; set { panelVisibility = value; Panel1Collapsed = value == SplitPanelVisibility.Panel2; Panel2Collapsed = value == SplitPanelVisibility.Panel1; } }
        public SplitFixedPanel FixedPanel2 { get; set; }
        public new SplitFixedPanel FixedPanel { get => base.FixedPanel switch { System.Windows.Forms.FixedPanel.Panel1 => SplitFixedPanel.Panel1, System.Windows.Forms.FixedPanel.Panel2 => SplitFixedPanel.Panel2, _ => SplitFixedPanel.None }; set => base.FixedPanel = value switch { SplitFixedPanel.Panel1 => System.Windows.Forms.FixedPanel.Panel1, SplitFixedPanel.Panel2 => System.Windows.Forms.FixedPanel.Panel2, _ => System.Windows.Forms.FixedPanel.None }; }
        public bool IsSplitterFixed2 { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public DefaultBoolean ShowSplitGlyph { get; set; }
        public DefaultBoolean ShowSplitGlyph2 { get; set; }
        /// <summary>
        /// Each add wraps the handler in a new lambda on SplitterMoved, and remove does nothing, so
        /// a handler once added keeps being called. In DevExpress, removing a handler detaches it.
        /// </summary>
        public event EventHandler SplitterPositionChanged { add => SplitterMoved += (s, e) => value(s, e); remove { } }
    }
    public class SplitterControl : Splitter
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public bool ShowSplitGlyph { get; set; }
    }

    /// <summary>Shows an image (EditValue) in a PictureBox.</summary>
    public class PictureEdit : BaseEdit
    {
        readonly PictureBox box = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
        public PictureEdit() { Controls.Add(box); }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemPictureEdit();
        public new RepositoryItemPictureEdit Properties => (RepositoryItemPictureEdit)base.Properties;
        public Image Image { get => EditValue as Image; set => EditValue = value; }
        public DevExpress.Utils.Svg.SvgImage SvgImage { get => svg; set { svg = value; box.Image = value?.Render(Size); } }
        DevExpress.Utils.Svg.SvgImage svg;
        protected override void OnEditValueChanged() { box.Image = EditValue as Image; base.OnEditValueChanged(); }
        /// <summary>
        /// Stretch and Clip map to PictureBox modes, and every other PictureSizeMode, Squeeze and
        /// the one-direction stretches included, falls back to Zoom here.
        /// </summary>
        protected override void OnPropertiesChanged() { box.SizeMode = Properties.SizeMode switch { PictureSizeMode.Stretch => PictureBoxSizeMode.StretchImage, PictureSizeMode.Clip => PictureBoxSizeMode.Normal, _ => PictureBoxSizeMode.Zoom }; base.OnPropertiesChanged(); }
    }

    /// <summary>A search box: typing raises EditValueChanged after FindDelay, and filters its Client.</summary>
    public class SearchControl : ButtonEdit
    {
        readonly Timer delay = new Timer();
        public SearchControl()
        {
            delay.Tick += (s, e) => { delay.Stop(); ((Client ?? Properties.Client) as ISearchControlClient)?.ApplyFindFilter(Text); };
        }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemSearchControl();
        public new RepositoryItemSearchControl Properties => (RepositoryItemSearchControl)base.Properties;
        public object Client { get; set; }
        protected override void OnEditValueChanged() { base.OnEditValueChanged(); delay.Stop(); delay.Interval = Math.Max(1, Properties.FindDelay); delay.Start(); }
        protected override void OnButtonClick(EditorButton button) { if (button is ClearButton) EditValue = null; }
    }
    public interface ISearchControlClient { void ApplyFindFilter(string text); }

    /// <summary>Shows an HTML template's text content.</summary>
    public class HtmlContentControl : XtraScrollableControl, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        public Utils.Html.HtmlTemplate HtmlTemplate { get; } = new Utils.Html.HtmlTemplate();
        public DefaultBoolean AllowContentSelection { get; set; }
        /// <summary>Raised when the selected text changes (the stand-in paints the text only, so nothing is ever selected).</summary>
        public event EventHandler SelectedTextChanged { add { } remove { } }
        public object DataContext { get; set; }
        public event EventHandler<Utils.Html.HtmlElementMouseEventArgs> ElementMouseClick;
        /// <summary>
        /// No element tree is built in this stub, so this always returns null, and
        /// ElementMouseClick and DataContext take no part in painting. DevExpress parses the
        /// template and binds data to it.
        /// </summary>
        public Utils.Html.DxHtmlElement FindElementById(string id) => null;
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The template is shown as plain text with each tag replaced by a space, ignoring the
            // HtmlTemplate's styles. DevExpress lays out and renders the HTML with its CSS.
            var text = System.Text.RegularExpressions.Regex.Replace(HtmlTemplate.Template ?? "", "<[^>]*>", " ");
            TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }
    }

    public class VScrollBar : System.Windows.Forms.VScrollBar
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public ScrollUIMode ScrollBarMode { get; set; }
    }
    public class HScrollBar : System.Windows.Forms.HScrollBar
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
    }
    public enum ScrollUIMode { Default, Classic, Desktop, Touch, Fluent }

    /// <summary>A list box of arbitrary items over a WinForms ListBox.</summary>
    public partial class BaseListBoxControl : ListBox
    {
        public BaseListBoxControl() { IntegralHeight = false; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public BorderStyles BorderStyle2 { get; set; }
        public bool HotTrackItems { get; set; }
        public bool HighlightedItemStyle { get; set; }
        public int ItemHeight2 { get; set; }
        public event ListBoxDrawItemEventHandler DrawItem2;
        public string DisplayMember2 { get; set; }
        public int IndexFromPoint(Point p, bool _) => IndexFromPoint(p);
        public object GetItem(int index) => index >= 0 && index < base.Items.Count ? base.Items[index] : null;
        public virtual string GetItemText(int index) => GetItemText(GetItem(index));
        public void MakeItemVisible(int index) { if (index >= 0 && index < base.Items.Count) TopIndex = index; }
        public void Refresh2() => Refresh();
        public new void BeginUpdate() => base.BeginUpdate();
        public new void EndUpdate() => base.EndUpdate();
    }
    public class ListBoxControl : BaseListBoxControl { }
    /// <summary>A list box whose items carry an image index.</summary>
    public class ImageListBoxControl : BaseListBoxControl
    {
        /// <summary>
        /// Each change to Items clears and refills the inner ListBox. ImageList and the items'
        /// ImageIndex are kept but never drawn, so only the item text shows, unlike in DevExpress.
        /// </summary>
        public ImageListBoxControl() { Items.ListChanged += (s, e) => { base.Items.Clear(); foreach (var i in Items) base.Items.Add(i); }; }
        public new ImageListBoxItemCollection Items { get; } = new ImageListBoxItemCollection();
        public object ImageList { get; set; }
        public int ItemCount => base.Items.Count;
        /// <summary>Whether item text is drawn as HTML (kept only).</summary>
        public DefaultBoolean AllowHtmlDraw { get; set; }
    }
    /// <summary>A list of check boxes over a CheckedListBox; raises ItemCheck/ItemChecking.</summary>
    public class CheckedListBoxControl : CheckedListBox, ISupportInitialize
    {
        bool syncing;
        public void BeginInit() { }
        public void EndInit() { }
        public CheckedListBoxControl()
        {
            IntegralHeight = false; CheckOnClick = true;
            Items.ListChanged += (s, e) => Sync();
            base.ItemCheck += (s, e) =>
            {
                if (syncing) return;
                var args = new ItemCheckingEventArgs(e.Index, e.NewValue, e.CurrentValue);
                ItemChecking?.Invoke(this, args);
                if (args.Cancel) { e.NewValue = e.CurrentValue; return; }
                Items[e.Index].CheckState = e.NewValue;
                // WinForms raises its ItemCheck before the box's state changes. Posting the
                // suite's ItemCheck with BeginInvoke lets its handlers read the new state, as
                // DevExpress raises ItemCheck after the change. Before the handle exists, the
                // event is raised at once.
                BeginInvokeSafe(() => ItemCheck?.Invoke(this, new Controls.ItemCheckEventArgs(e.Index, e.NewValue)));
            };
        }
        void BeginInvokeSafe(Action a) { if (IsHandleCreated) BeginInvoke(a); else a(); }
        void Sync() { syncing = true; try { base.Items.Clear(); foreach (var i in Items) base.Items.Add(i, i.CheckState); } finally { syncing = false; } }
        public new CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
        public new event Controls.ItemCheckEventHandler ItemCheck;
        public event ItemCheckingEventHandler ItemChecking;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public new BorderStyles BorderStyle { get; set; }
        public CheckStyles CheckStyle { get; set; }
        public bool HotTrackItems { get; set; }
        public void CheckAll() { foreach (var i in Items) i.CheckState = CheckState.Checked; Sync(); }
        public void UnCheckAll() { foreach (var i in Items) i.CheckState = CheckState.Unchecked; Sync(); }
        public void SetItemChecked2(int index, bool value) { Items[index].CheckState = value ? CheckState.Checked : CheckState.Unchecked; Sync(); }
        public new void SetItemChecked(int index, bool value) { Items[index].CheckState = value ? CheckState.Checked : CheckState.Unchecked; base.SetItemChecked(index, value); }
        public new void SetItemCheckState(int index, CheckState value) { Items[index].CheckState = value; base.SetItemCheckState(index, value); }
        public new CheckState GetItemCheckState(int index) => Items[index].CheckState;
        public new bool GetItemChecked(int index) => Items[index].CheckState == CheckState.Checked;
        public object GetItemValue(int index) => Items[index].Value;
        public IList<object> CheckedItemsValues => Items.Where(i => i.CheckState == CheckState.Checked).Select(i => i.Value).ToList();
        public object StyleController { get; set; }
        public int CheckedItemsCount => Items.Count(i => i.CheckState == CheckState.Checked);
        /// <summary>Flips the check state of the selected items (all checked when any was unchecked).</summary>
        public void ToggleSelectedItems()
        {
            var sel = SelectedIndices.Cast<int>().ToList(); if (sel.Count == 0) return;
            var state = sel.Any(i => Items[i].CheckState != CheckState.Checked) ? CheckState.Checked : CheckState.Unchecked;
            foreach (var i in sel) SetItemCheckState(i, state);
        }
        public ViewInfo.CheckedListBoxViewInfo GetViewInfo() => new ViewInfo.CheckedListBoxViewInfo(this);
    }

    /// <summary>A drop-down editor whose popup is a PopupContainerControl.</summary>
    public class PopupContainerEdit : PopupBaseEdit, DevExpress.Utils.Win.IPopupControl
    {
        Popup.PopupContainerForm form;
        public Control PopupWindow => form;
        /// <summary>The popup form's size: the popup control's height and at least the edit's width.</summary>
        protected virtual Size CalcPopupFormSize() { var c = Properties.PopupControl; var w = c?.Width ?? Width; if (Properties.PopupSizeable && w < Width) w = Width; return new Size(Math.Max(w, Properties.PopupFormMinSize.Width), Math.Max(c?.Height ?? 200, Properties.PopupFormMinSize.Height)); }
        /// <summary>Takes the popup control off the popup form and drops the form.</summary>
        protected virtual void DestroyPopupFormCore(bool dispose) { var f = form; form = null; if (f == null) return; f.Controls.Clear(); if (dispose) f.Dispose(); }
        protected override void Dispose(bool disposing) { if (disposing) DestroyPopupFormCore(true); base.Dispose(disposing); }
        public PopupContainerEdit() { Properties.Buttons.Add(new EditorButton(ButtonPredefines.Combo)); }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemPopupContainerEdit();
        public new RepositoryItemPopupContainerEdit Properties => (RepositoryItemPopupContainerEdit)base.Properties;
        public event QueryResultValueEventHandler QueryResultValue;
        public event QueryDisplayTextEventHandler QueryDisplayText;
        public event System.ComponentModel.CancelEventHandler QueryCloseUp;
        protected override void DoShowPopup()
        {
            var c = Properties.PopupControl;
            if (c == null) return;
            if (form == null || form.IsDisposed)
            {
                form = new Popup.PopupContainerForm(this);
                // A popup that leaves the focus in the edit does not lose it when the edit's own form is activated again.
                form.Deactivate += (s, e) => { if (!IsPopupOpen || !Properties.CloseOnLostFocus || Form.ActiveForm != null && Form.ActiveForm == form.Owner && !Properties.FocusPopupControl) return; var q = new CancelEventArgs(); QueryCloseUp?.Invoke(this, q); if (!q.Cancel) ClosePopup(); };
            }
            var size = CalcPopupFormSize();
            c.OwnerEdit = this; c.Visible = true; c.Dock = DockStyle.Fill;
            if (c.Parent != form) form.Controls.Add(c);
            var owner = FindForm();
            // Below the edit, where its parent places it even while the edit itself is hidden.
            var at = Parent != null ? Parent.PointToScreen(new Point(Left, Bottom)) : Cursor.Position;
            form.Bounds = new Rectangle(at, size);
            if (!form.Visible) { if (owner != null && form.Owner == null) form.Owner = owner; form.Show(); }
            if (Properties.FocusPopupControl) c.Focus(); else owner?.Activate();
        }
        protected override void DoHidePopup() { if (form != null && !form.IsDisposed) form.Hide(); }
        protected override object GetPopupValue() { var e = new QueryResultValueEventArgs { Value = EditValue }; QueryResultValue?.Invoke(this, e); return e.Value; }
        public override string DisplayText { get { var e = new QueryDisplayTextEventArgs(EditValue, base.DisplayText); QueryDisplayText?.Invoke(this, e); return e.DisplayText; } }
    }
    public class QueryResultValueEventArgs : EventArgs { public object Value { get; set; } }
    public delegate void QueryResultValueEventHandler(object sender, QueryResultValueEventArgs e);
    public class QueryDisplayTextEventArgs : EventArgs { public QueryDisplayTextEventArgs(object value, string text) { EditValue = value; DisplayText = text; } public object EditValue { get; } public string DisplayText { get; set; } }
    public delegate void QueryDisplayTextEventHandler(object sender, QueryDisplayTextEventArgs e);
    /// <summary>The control a PopupContainerEdit shows in its drop-down.</summary>
    public class PopupContainerControl : PanelControl, ISupportInitialize
    {
        public PopupContainerControl() { Visible = false; }
        public void BeginInit() { }
        public void EndInit() { }
        public PopupContainerEdit OwnerEdit { get; internal set; }
    }

    /// <summary>Message boxes over MessageBox.</summary>
    public static class XtraMessageBox
    {
        public static bool AllowHtmlText { get; set; }
        public static DialogResult Show(string text) => MessageBox.Show(Strip(text));
        public static DialogResult Show(string text, string caption) => MessageBox.Show(Strip(text), caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(Strip(text), caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(Strip(text), caption, buttons, icon);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton def) => MessageBox.Show(Strip(text), caption, buttons, icon, def);
        public static DialogResult Show(IWin32Window owner, string text) => MessageBox.Show(owner, Strip(text));
        public static DialogResult Show(IWin32Window owner, string text, string caption) => MessageBox.Show(owner, Strip(text), caption);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(owner, Strip(text), caption, buttons);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, Strip(text), caption, buttons, icon);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton def) => MessageBox.Show(owner, Strip(text), caption, buttons, icon, def);
        /// <summary>
        /// The allowHtml argument is not used here; only the static AllowHtmlText decides whether
        /// tags are stripped.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, DefaultBoolean allowHtml) => MessageBox.Show(owner, Strip(text), caption, buttons, icon);
        /// <summary>
        /// Of the args, only Owner, Text, Caption, Buttons and Icon reach MessageBox.
        /// DefaultButtonIndex, the per-call AllowHtmlText, ImageOptions and AutoCloseOptions are
        /// not used here, unlike in DevExpress.
        /// </summary>
        public static DialogResult Show(XtraMessageBoxArgs args) => args.Owner != null ? MessageBox.Show(args.Owner, Strip(args.Text), args.Caption, ButtonsOf(args.Buttons), args.Icon) : MessageBox.Show(Strip(args.Text), args.Caption, ButtonsOf(args.Buttons), args.Icon);
        /// <summary>
        /// The custom button list is squeezed into the nearest standard set. For example, null or {
        /// OK } gives OK, { Yes, No } gives YesNo, { Yes, No, Cancel } gives YesNoCancel, and any
        /// set of two or more without Yes, such as { Retry, Cancel }, gives OKCancel. DevExpress
        /// shows exactly the listed buttons.
        /// </summary>
        static MessageBoxButtons ButtonsOf(DialogResult[] b) => b == null || b.Length <= 1 ? MessageBoxButtons.OK : b.Contains(DialogResult.Yes) ? (b.Contains(DialogResult.Cancel) ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo) : MessageBoxButtons.OKCancel;
        /// <summary>
        /// With AllowHtmlText the tags are removed rather than rendered, and a null text becomes an
        /// empty string. Without it the text passes through unchanged.
        /// </summary>
        static string Strip(string s) => AllowHtmlText ? System.Text.RegularExpressions.Regex.Replace(s ?? "", "<[^>]*>", "") : s;
    }
    public class XtraMessageBoxArgs
    {
        public XtraMessageBoxArgs() { }
        public XtraMessageBoxArgs(IWin32Window owner, string text, string caption, DialogResult[] buttons) { Owner = owner; Text = text; Caption = caption; Buttons = buttons; }
        public IWin32Window Owner { get; set; }
        public string Text { get; set; }
        public string Caption { get; set; }
        public DialogResult[] Buttons { get; set; }
        public MessageBoxIcon Icon { get; set; }
        public int DefaultButtonIndex { get; set; }
        public DefaultBoolean AllowHtmlText { get; set; }
        public Image ImageOptions { get; set; }
        public int AutoCloseOptions { get; set; }
    }

    /// <summary>File dialogs over the WinForms ones.</summary>
    public class XtraOpenFileDialog : FileDialogBase
    {
        public XtraOpenFileDialog() : base(new OpenFileDialog()) { }
        public XtraOpenFileDialog(IContainer container) : this() { container?.Add(this); }
        public bool Multiselect { get => ((OpenFileDialog)Dialog).Multiselect; set => ((OpenFileDialog)Dialog).Multiselect = value; }
    }
    public class XtraSaveFileDialog : FileDialogBase
    {
        public XtraSaveFileDialog() : base(new SaveFileDialog()) { }
        public XtraSaveFileDialog(IContainer container) : this() { container?.Add(this); }
        public bool OverwritePrompt { get => ((SaveFileDialog)Dialog).OverwritePrompt; set => ((SaveFileDialog)Dialog).OverwritePrompt = value; }
    }
    public class XtraFolderBrowserDialog : Component
    {
        readonly FolderBrowserDialog d = new FolderBrowserDialog();
        public XtraFolderBrowserDialog() { }
        public XtraFolderBrowserDialog(IContainer container) { container?.Add(this); }
        public string SelectedPath { get => d.SelectedPath; set => d.SelectedPath = value; }
        public string Description { get => d.Description; set => d.Description = value; }
        /// <summary>
        /// Title and Description share the one WinForms Description, so setting either replaces the
        /// other. DialogStyle is not used here.
        /// </summary>
        public string Title { get => d.Description; set => d.Description = value; }
        public bool ShowNewFolderButton { get => d.ShowNewFolderButton; set => d.ShowNewFolderButton = value; }
        public FolderBrowserDialogStyle DialogStyle { get; set; }
        public DialogResult ShowDialog() => d.ShowDialog();
        public DialogResult ShowDialog(IWin32Window owner) => d.ShowDialog(owner);
    }
    public enum FolderBrowserDialogStyle { Default, Wide, Compact }

    public static class WindowsFormsSettings
    {
        public static DefaultBoolean AllowDpiScale { get; set; }
        /// <summary>Applies the settings the application's config file gives (appSettings keys "WindowsFormsSettings.Name").</summary>
        public static void LoadApplicationSettings() => WindowsFormsSettingsLoader.Load();
        public static bool AllowAutoScale { get; set; }
        public static ScrollUIMode ScrollUIMode { get; set; }
        public static TouchUIMode TouchUIMode { get; set; }
        public static DefaultBoolean AllowHoverAnimation { get; set; }
        public static DefaultBoolean AllowDefaultSvgImages { get; set; }
        public static DefaultBoolean SmartMouseWheelProcessing { get; set; }
        public static Font DefaultFont { get; set; } = Control.DefaultFont;
        public static Font DefaultMenuFont { get; set; } = Control.DefaultFont;
        public static DefaultBoolean ShowTouchScrollBarOnMouseMove { get; set; }
        public static DefaultBoolean AnimationMode2 { get; set; }
        public static AnimationMode AnimationMode { get; set; }
        public static bool ForceDirectXPaint2 { get; set; }
        /// <summary>
        /// ForceDirectXPaint, EnableFormSkins, SetDPIAware and SetPerMonitorDpiAware do nothing in
        /// this stub. In DevExpress they switch on DirectX rendering, skinned form borders and the
        /// process's DPI awareness.
        /// </summary>
        public static void ForceDirectXPaint() { }
        public static void EnableFormSkins() { }
        public static void SetDPIAware() { }
        public static void SetPerMonitorDpiAware() { }
        public static DefaultBoolean AllowRoundedWindowCorners { get; set; }
        public static DefaultBoolean UseDXDialogs { get; set; }
        public static DefaultBoolean UseAdvancedTextEdit { get; set; }
        public static DefaultBoolean AllowWindowGhosting { get; set; }
        public static DefaultBoolean FilterCriteriaDisplayStyle2 { get; set; }
        public static DefaultBoolean OptimizeRemoteConnectionPerformance { get; set; }
        public static DefaultBoolean AllowSkinEditorAttach { get; set; }
        public static DefaultBoolean CompactUIMode { get; set; }
        public static DefaultBoolean ShowAutoFilterRowInColumnMenu { get; set; }
        public static FormBorderStyle2 FormThickBorder2 { get; set; }
        public static bool FormThickBorder { get; set; }
        public static DefaultBoolean DefaultAllowHtmlDraw { get; set; }
    }
    public enum FormBorderStyle2 { Default }
    public enum TouchUIMode { Default, True, False }
    public enum AnimationMode { Default, EnableAll, EnableFluentAnimations, DisableAll }
}
namespace DevExpress.XtraEditors { public enum FindPanelBehavior { Default, Filter, Search } }
