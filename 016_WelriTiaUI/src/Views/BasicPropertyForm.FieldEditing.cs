/*
 * Builds and drives the field editors of the basic property form. AddField picks a FieldBinding
 * subclass for each field's editor kind, adds it to a layout group and paints its changed state.
 * Every edit then goes through Write or EditInDialog into TryWrite, which runs the model write,
 * reports exceptions through WriteFailed and raises EditEnded, but does nothing while the form is
 * updating or has no model. The bindings, the kept expression properties and the passingWheel flag
 * are form state shared across these calls, and InitializeComponent lays out the header, hint,
 * empty label and layout control around them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;
using WelriTia.UI.Controls.ModelDiff;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Resources;
using Diff = WelriTia.Shared.ModelDiff.Diff;
using Windows.Win32;
using Windows.Win32.Foundation;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The simple property form for the currently selected object.
    /// </summary>
    internal partial class BasicPropertyForm : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Private sentinel an editor can hold for a "none" choice; Write turns it into null before
        /// it reaches the model, so it never collides with a real value.
        /// </summary>
        private static readonly object NoneValue = new object();

        /// <summary>
        /// LevelList, PrecedenceList and ItemList share RowListBinding; Memo gets a multiline
        /// TextBinding and any other editor kind a single-line one. MarkChanged must come after
        /// AddTo, because MarkItem reads the layout item that AddTo creates and skips a null one.
        /// </summary>
        private FieldBinding AddField(BasicFieldState state, LayoutControlGroup group)
        {
            FieldBinding binding = state.Editor switch
            {
                BasicEditor.Check => new CheckBinding(this, state),
                BasicEditor.Combo => new ComboBinding(this, state),
                BasicEditor.EditableCombo => new EditableComboBinding(this, state),
                BasicEditor.RelationshipEnd => new RelationshipEndBinding(this, state),
                BasicEditor.FilterList => new FilterListBinding(this, state),
                BasicEditor.ExpressionList => new ExpressionListBinding(this, state),
                BasicEditor.Format => new FormatBinding(this, state),
                BasicEditor.LevelList or BasicEditor.PrecedenceList or BasicEditor.ItemList => new RowListBinding(this, state),
                BasicEditor.Button => new ButtonBinding(this, state),
                BasicEditor.CalendarBox => new CalendarBoxBinding(this, state),
                BasicEditor.Label => new LabelBinding(this, state),
                BasicEditor.Memo => new TextBinding(this, state, true),
                _ => new TextBinding(this, state, false),
            };
            bindings.Add(binding);
            binding.AddTo(group);
            MarkChanged(binding);
            return binding;
        }

        /// <summary>
        /// A field counts as changed only when change indicators are switched on and its state
        /// reports a change. Painting Color.Empty in the other case wipes out a mark left by an
        /// earlier refresh.
        /// </summary>
        private void MarkChanged(FieldBinding binding)
        {
            var changed = showChangeIndicators && binding.State.IsChanged;
            if (changed)
            {
                var colors = ModelDiffPalette.GetRowColors(LookAndFeel, Diff.Modified);
                binding.PaintChanged(colors.BackColor, colors.ForeColor);
            }
            else
            {
                binding.PaintChanged(Color.Empty, Color.Empty);
            }
            // The caption icon and, for lists with a header, the header's flag follow the same
            // changed value as the colours.
            binding.MarkItem(changed);
            if (headedLists.TryGetValue(binding, out var header))
                header.Changed = changed;
        }

        private bool Write(FieldBinding binding, object value) =>
            TryWrite(() => model.Write(binding.State, value == NoneValue ? null : value));

        /// <summary>
        /// The model is captured once, so the dialog result is written to the same model the dialog
        /// was opened on. A null result from the dialog writes nothing, but TryWrite still ends the
        /// edit.
        /// </summary>
        private void EditInDialog(BasicFieldState state)
        {
            if (model is null) return;

            var current = model;
            TryWrite(() =>
            {
                var value = current.EditInDialog(state);
                if (value != null) current.Write(state, value);
            });
        }

        private void AddCalculationItem()
        {
            // Only the first ItemList field is used; without one there is nowhere to add the item.
            var state = model?.Fields.FirstOrDefault(f => f.Editor == BasicEditor.ItemList);
            if (state is null) return;

            CalculationItem item = null;
            // The expression editor opens only when the add ran without throwing and produced an
            // item.
            if (TryWrite(() => { item = model.AddCalculationItem(state); }) && item is not null)
                EditExpressionRequested?.Invoke(this, new BasicExpressionRequest(item, ExpressionProperty.Expression));
        }

        private bool TryWrite(Action write)
        {
            // Returning false here raises no events at all, not even EditEnded.
            if (updating || model is null) return false;

            var wrote = false;
            try
            {
                write();
                wrote = true;
            }
            catch (Exception ex)
            {
                WriteFailed?.Invoke(this, ex);
            }
            // EditEnded is raised with true once the action has run, whether or not it threw; the
            // return value tells the caller whether the action finished.
            EndEdit(true);
            return wrote;
        }

        private void EndEdit(bool wrote)
        {
            // Suppressed while the form is updating, so refreshes driven by the model do not look
            // like user edits.
            if (!updating) EditEnded?.Invoke(this, wrote);
        }

        /// <summary>
        /// A row is shown when it is the main expression, has an excerpt, or was shown before.
        /// Every shown property goes into keptExpressions, so a row that was shown with an excerpt
        /// stays visible after its text is cleared and its excerpt becomes null.
        /// </summary>
        private IReadOnlyList<BasicExpressionRow> VisibleExpressions(BasicFieldState state)
        {
            var rows = state.ExpressionRows
                .Where(r => r.IsMain || r.Excerpt != null || keptExpressions.Contains(r.Property))
                .ToList();
            keptExpressions.UnionWith(rows.Select(r => r.Property));
            return rows;
        }

        private void AddExpression(BasicExpressionRow row)
        {
            // Added before the refresh, so the rebuilt list includes the new row even though it
            // has no excerpt yet.
            keptExpressions.Add(row.Property);
            var binding = Binding("Expressions");
            if (binding != null)
            {
                // The finally block resumes layout even if the refresh throws; otherwise the
                // layout control would stay frozen.
                layoutControl.BeginUpdate();
                try
                {
                    binding.Update(binding.State);
                }
                finally
                {
                    layoutControl.EndUpdate();
                }
            }
            OpenExpression(row);
        }

        private void OpenExpression(BasicExpressionRow row) =>
            EditExpressionRequested?.Invoke(this, new BasicExpressionRequest(row.Object, row.Property));

        private void OpenFilter(BasicFilterRow row) =>
            EditExpressionRequested?.Invoke(this, new BasicExpressionRequest(row.Permission, ExpressionProperty.Expression));

        private void FitLists()
        {
            // Each binding sizes itself; the base Fit does nothing, so only bindings that override
            // it change.
            foreach (var binding in bindings) binding.Fit();
        }

        /// <summary>
        /// passingWheel stays set only for the synchronous SendMessage, so code that receives the
        /// message during the call can tell it was forwarded. The delta goes in the high word of
        /// wParam, and lParam packs Y high and X low. Delta -120 at screen (300, 500) gives wParam
        /// 0xFF880000 and lParam (500 &lt;&lt; 16) | 300. Masking X to 16 bits stops a negative X
        /// from spilling into the Y word.
        /// </summary>
        private void SendWheelToForm(int delta, Point screen)
        {
            passingWheel = true;
            try
            {
                PInvoke.SendMessage((HWND)layoutControl.Handle, WM_MOUSEWHEEL,
                    (WPARAM)(nuint)(uint)(delta << 16),
                    (LPARAM)(nint)(screen.Y << 16 | screen.X & 0xFFFF));
            }
            finally
            {
                passingWheel = false;
            }
        }

        private void lblHint_HyperlinkClick(object sender, DevExpress.Utils.HyperlinkClickEventArgs e) =>
            ShowAdvancedRequested?.Invoke(this, HintLinkSource);

        private void lblEmpty_HyperlinkClick(object sender, DevExpress.Utils.HyperlinkClickEventArgs e) =>
            ShowAdvancedRequested?.Invoke(this, EmptyLinkSource);

        /// <summary>
        /// Height is clamped to at least 1 and pinned by equal min and max. When the item keeps a
        /// smaller minimum than asked, the height is bumped by one and retried, up to four times. A
        /// max width of 0 leaves the width free.
        /// </summary>
        private static void SetControlHeight(LayoutControlItem item, int height)
        {
            item.SizeConstraintsType = SizeConstraintsType.Custom;
            height = Math.Max(1, height);
            for (var attempt = 0; attempt < 4; attempt++)
            {
                item.ControlMinSize = new Size(1, height);
                item.ControlMaxSize = new Size(0, height);
                if (item.ControlMinSize.Height >= height) return;
                height++;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls dock in reverse order of adding, so pnlHeader takes the top first, pnlHint the
        /// bottom, lblEmpty sits under the header and layoutControl fills the rest. focusSink is
        /// zero-sized and out of the tab order.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            sharedResources1 = new SharedResources(components);
            pnlHeader = new PanelControl();
            focusSink = new Control();
            lblName = new LabelControl();
            layoutControl = new LayoutControl();
            layoutRoot = new LayoutControlGroup();
            pnlHint = new PanelControl();
            lblHint = new LabelControl();
            lblEmpty = new LabelControl();
            ((ISupportInitialize)pnlHeader).BeginInit();
            pnlHeader.SuspendLayout();
            ((ISupportInitialize)layoutControl).BeginInit();
            ((ISupportInitialize)layoutRoot).BeginInit();
            ((ISupportInitialize)pnlHint).BeginInit();
            pnlHint.SuspendLayout();
            SuspendLayout();
            //
            // sharedResources1
            //
            sharedResources1.DpiControl = null;
            //
            // pnlHeader
            //
            pnlHeader.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            pnlHeader.Controls.Add(lblName);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(0, 0);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Padding = new System.Windows.Forms.Padding(10, 6, 10, 0);
            pnlHeader.Size = new Size(320, 30);
            pnlHeader.TabIndex = 0;
            pnlHeader.MouseDown += Background_MouseDown;
            //
            // lblName
            //
            lblName.Appearance.Options.UseTextOptions = true;
            lblName.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            lblName.AutoEllipsis = true;
            lblName.AutoSizeMode = LabelAutoSizeMode.None;
            lblName.Dock = DockStyle.Fill;
            lblName.Location = new Point(10, 8);
            lblName.Name = "lblName";
            lblName.Size = new Size(300, 24);
            lblName.TabIndex = 1;
            lblName.MouseDown += Background_MouseDown;
            //
            // layoutControl
            //
            layoutControl.AllowCustomization = false;
            layoutControl.Dock = DockStyle.Fill;
            layoutControl.Location = new Point(0, 64);
            layoutControl.Name = "layoutControl";
            layoutControl.Root = layoutRoot;
            layoutControl.Size = new Size(320, 216);
            layoutControl.TabIndex = 2;
            layoutControl.MouseDown += Background_MouseDown;
            //
            // layoutRoot
            //
            layoutRoot.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutRoot.GroupBordersVisible = false;
            layoutRoot.Name = "layoutRoot";
            layoutRoot.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 4, 4, 4);
            layoutRoot.Size = new Size(320, 216);
            layoutRoot.TextVisible = false;
            //
            // pnlHint
            //
            pnlHint.AutoSize = true;
            pnlHint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            pnlHint.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            pnlHint.Controls.Add(lblHint);
            pnlHint.Dock = DockStyle.Bottom;
            pnlHint.Location = new Point(0, 280);
            pnlHint.Name = "pnlHint";
            pnlHint.Padding = new System.Windows.Forms.Padding(10, 6, 10, 6);
            pnlHint.Size = new Size(320, 40);
            pnlHint.TabIndex = 3;
            pnlHint.Visible = false;
            pnlHint.MouseDown += Background_MouseDown;
            //
            // lblHint
            //
            lblHint.AllowHtmlString = true;
            lblHint.Appearance.Options.UseTextOptions = true;
            lblHint.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            lblHint.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            lblHint.AutoSizeMode = LabelAutoSizeMode.Vertical;
            lblHint.Dock = DockStyle.Top;
            lblHint.ImageAlignToText = ImageAlignToText.LeftTop;
            lblHint.Location = new Point(10, 6);
            lblHint.Name = "lblHint";
            lblHint.Size = new Size(300, 28);
            lblHint.TabIndex = 0;
            lblHint.HyperlinkClick += lblHint_HyperlinkClick;
            //
            // lblEmpty
            //
            lblEmpty.AllowHtmlString = true;
            lblEmpty.Appearance.Options.UseTextOptions = true;
            lblEmpty.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            lblEmpty.AutoSizeMode = LabelAutoSizeMode.Vertical;
            lblEmpty.Dock = DockStyle.Top;
            lblEmpty.Location = new Point(0, 40);
            lblEmpty.Name = "lblEmpty";
            lblEmpty.Padding = new System.Windows.Forms.Padding(10, 6, 10, 6);
            lblEmpty.Size = new Size(320, 24);
            lblEmpty.TabIndex = 1;
            lblEmpty.Visible = false;
            lblEmpty.HyperlinkClick += lblEmpty_HyperlinkClick;
            //
            // focusSink
            //
            focusSink.Location = new Point(0, 0);
            focusSink.Name = "focusSink";
            focusSink.Size = new Size(0, 0);
            focusSink.TabIndex = 4;
            focusSink.TabStop = false;
            //
            // BasicPropertyForm
            //
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(focusSink);
            Controls.Add(layoutControl);
            Controls.Add(lblEmpty);
            Controls.Add(pnlHint);
            Controls.Add(pnlHeader);
            Name = "BasicPropertyForm";
            Size = new Size(320, 320);
            MouseDown += Background_MouseDown;
            ((ISupportInitialize)pnlHeader).EndInit();
            pnlHeader.ResumeLayout(false);
            ((ISupportInitialize)layoutControl).EndInit();
            ((ISupportInitialize)layoutRoot).EndInit();
            ((ISupportInitialize)pnlHint).EndInit();
            pnlHint.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// The popup opens just below the anchor's bottom edge, shifted right by x.
        /// </summary>
        private void ShowPopup(Control anchor, IReadOnlyList<BasicPopupEntry> entries, string name, int x = 0) =>
            new BasicPopup(this, entries, name).Show(anchor, new Point(x, anchor.Height));

        /// <summary>
        /// Base for one field editor. It holds the field state and its layout item, and provides
        /// sizing and change-marking helpers. Update swaps in a new state and redraws the same
        /// controls, so the binding and its layout item survive a refresh.
        /// </summary>
        private abstract class FieldBinding
        {
            /// <summary>
            /// Logical pixels; FitWidth scales it to device units.
            /// </summary>
            protected const int FieldWidth = 250;
            protected abstract void Show();
            protected FieldBinding(BasicPropertyForm form, BasicFieldState state)
            {
                Form = form;
                State = state;
            }

            protected BasicPropertyForm Form { get; }
            public BasicFieldState State { get; private set; }
            public virtual Control Editor => null;

            /// <summary>
            /// When set, AddTo pins the editor to exactly this height.
            /// </summary>
            public virtual int? FixedHeight => null;

            public virtual IReadOnlyList<BasicBoxRow> Rows => Array.Empty<BasicBoxRow>();
            public virtual BoxList List => null;

            public virtual RowList OrderedList => null;

            public virtual bool HasPendingEdit => false;

            /// <summary>
            /// Derived from Rows, so bindings without rows report an empty list.
            /// </summary>
            public virtual IReadOnlyList<string> RowNames => Rows.Select(r => r.Name).ToList();

            public virtual void Click(int index) { }

            public virtual void Fit() { }

            // The layout item the field sits in; measurement and caption marking read it.
            protected LayoutControlItem Item { get; private set; }

            /// <summary>The same binding, refreshed with the given state.</summary>
            public void Update(BasicFieldState newState)
            {
                State = newState;
                Show();
            }

            /// <summary>
            /// The caption is hidden for expression lists, which also makes MarkCaption skip them.
            /// </summary>
            public virtual void AddTo(LayoutControlGroup group)
            {
                Item = new LayoutControlItem
                {
                    Name = "lci" + State.Field.Name,
                    Control = Editor,
                    Text = State.Label,
                    TextLocation = DevExpress.Utils.Locations.Left,
                    TextVisible = State.Editor != BasicEditor.ExpressionList,
                    TextToControlDistance = 1,
                    Padding = ItemPadding,
                };
                group.AddItem(Item);
                if (FixedHeight is int h) SetControlHeight(Item, h);
            }

            /// <summary>
            /// Only BaseEdit editors are recoloured here; other editors are left as they are unless
            /// a subclass overrides this.
            /// </summary>
            public virtual void PaintChanged(Color backColor, Color foreColor)
            {
                if (Editor is DevExpress.XtraEditors.BaseEdit edit)
                {
                    edit.Properties.Appearance.BackColor = backColor;
                    edit.Properties.Appearance.ForeColor = foreColor;
                }
            }

            public virtual void MarkItem(bool changed)
            {
                MarkCaption(Item, changed);
            }

            protected static void MarkCaption(LayoutControlItem item, bool changed)
            {
                if (item is null || !item.TextVisible) return;

                // -1 clears the caption image when the field is no longer changed.
                item.ImageOptions.ImageIndex = changed ? 197 : -1;
                item.ImageOptions.Alignment = ContentAlignment.MiddleRight;
            }

            protected static DevExpress.XtraLayout.Utils.Padding ItemPadding => new DevExpress.XtraLayout.Utils.Padding(0, 0, 3, 3);
            protected bool Write(object value) => Form.Write(this, value);

            /// <summary>
            /// Allowance of two font heights for the button and borders; a 15-pixel font gives 30.
            /// </summary>
            private static int DropDownChrome(BaseEdit edit) =>
                edit.Font.Height * 2;

            protected void FitDropDown(BaseEdit edit, IEnumerable<string> shown) =>
                FitWidth(Item, edit, shown, DropDownChrome(edit));

            /// <summary>
            /// Measured on each open, using an image item's description where there is one. The
            /// popup is at least as wide as the editor. Widest item 180, chrome 30 and scrollbar 17
            /// give 227, so an editor 250 wide keeps a 250-wide popup.
            /// </summary>
            protected static void FitListOnOpen(ComboBoxEdit edit) =>
                edit.QueryPopUp += (_, __) =>
                {
                    var width = edit.Properties.Items.Cast<object>()
                        .Select(i => TextRenderer.MeasureText(
                            (i as DevExpress.XtraEditors.Controls.ImageComboBoxItem)?.Description ?? i?.ToString() ?? string.Empty,
                            edit.Font).Width)
                        .DefaultIfEmpty(0).Max() + DropDownChrome(edit) + SystemInformation.VerticalScrollBarWidth;
                    edit.Properties.PopupFormMinSize = new Size(Math.Max(width, edit.Width), 0);
                };

            /// <summary>
            /// The width is capped at the scaled field width unless the widest text plus chrome
            /// exceeds it, in which case the max width is 0, which leaves it free. At 96 DPI a cap
            /// of 250 against 260 + 30 = 290 lets the field grow. The height is fixed to the
            /// editor's best height.
            /// </summary>
            protected void FitWidth(LayoutControlItem item, BaseEdit edit,
                IEnumerable<string> texts, int chrome)
            {
                if (item is null) return;

                var width = Form.LogicalToDeviceUnits(FieldWidth);
                var natural = texts.Select(t => TextRenderer.MeasureText(t ?? string.Empty, edit.Font).Width)
                    .DefaultIfEmpty(0).Max() + chrome;
                var height = edit.CalcBestSize().Height;
                item.SizeConstraintsType = SizeConstraintsType.Custom;
                item.ControlMinSize = new Size(1, height);
                item.ControlMaxSize = new Size(natural > width ? 0 : width, height);
            }

            // The name and the wheel rule every editor relies on.
            protected static void ApplyCommon(BaseEdit edit, BasicFieldState state)
            {
                edit.Name = "edit" + state.Field.Name;
                if (edit.Properties is RepositoryItemComboBox combo)
                    combo.AllowMouseWheel = false;
                // Wide enough for the whole list, however the panel is laid out.
                if (edit is ComboBoxEdit selectable) FitListOnOpen(selectable);
            }

            /// <summary>Ends the edit without writing.</summary>
            protected void EndWithoutWrite() => Form.EndEdit(false);

            /// <summary>Whether the two are the same options.</summary>
            protected static bool SameOptions(IReadOnlyList<BasicOption> shown, IReadOnlyList<BasicOption> options) =>
                shown is not null && shown.Count == options.Count &&
                shown.Zip(options).All(p => p.First.Text == p.Second.Text && Equals(p.First.Value, p.Second.Value));
        }

        /// <summary>
        /// Stepping is true while a key other than Tab, Enter, Escape, F4 or a modifier is held
        /// down on a closed list without Alt. It is cleared on key-up and on leaving, so a binding
        /// can tell that a value change came from stepping with the keyboard.
        /// </summary>
        private sealed class ClosedListKeys
        {
            public ClosedListKeys(PopupBaseEdit edit)
            {
                edit.KeyDown += (_, e) =>
                    Stepping = !edit.IsPopupOpen && !e.Alt &&
                        e.KeyCode is not (Keys.Tab or Keys.Enter or Keys.ShiftKey or Keys.ControlKey
                            or Keys.Menu or Keys.Escape or Keys.F4);
                edit.KeyUp += (_, _) => Stepping = false;
                edit.Leave += (_, _) => Stepping = false;
            }

            public bool Stepping { get; private set; }
        }

        private sealed partial class TextBinding : FieldBinding
        {
            private readonly TextEdit edit;
            private readonly bool multiline;
            /// <summary>
            /// The normalized text last loaded from the state.
            /// </summary>
            private string original;
            private string display;
            private bool multiple;
            private bool severalLines;
            private bool linesPosted;
            private const int OneLineLength = 40;
            /// <summary>
            /// Null becomes empty and carriage returns are dropped, so "a\r\nb" and "a\nb" compare
            /// equal.
            /// </summary>
            private static string Normalize(string text) =>
                (text ?? string.Empty).Replace("\r", string.Empty);
        }
    }
}
