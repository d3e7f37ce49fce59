using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using WelriTia.UI.ViewModels;

namespace WelriTia.UI.Views;

internal partial class BasicPropertyForm : XtraUserControl
{
    private sealed partial class TextBinding : FieldBinding
    {
        public TextBinding(BasicPropertyForm form, BasicFieldState state, bool multiline) : base(form, state)
        {
            this.multiline = multiline;

            // Properties edited in a dialog get a button next to the text box.
            edit = multiline
                ? new MemoEdit()
                : state.HasDialog ? NewDialogEdit(form) : new TextEdit();
            ApplyCommon(edit, state);
            // Empty text shows the prompt too, not only a null value.
            edit.Properties.NullValuePromptShowForEmptyValue = true;

            if (multiline)
            {
                var memo = (MemoEdit)edit;
                // The scrollbar only appears once the text overflows the box (FitScrollBar).
                memo.Properties.ScrollBars = ScrollBars.None;
                edit.TextChanged += (_, _) =>
                {
                    FitScrollBar();
                    RequestLines(!edit.ContainsFocus); // while typing, the box does not shrink
                };
                edit.SizeChanged += (_, _) =>
                {
                    FitScrollBar();
                    RequestLines(!edit.ContainsFocus); // the width changed without the text changing
                };
                // Leaving the field is the point where it may shrink back to one line.
                edit.Leave += (_, _) => RequestLines(true);
                form.PassWheelToForm(edit, () => edit.ContainsFocus); // the form scrolls unless the field has focus
            }

            edit.KeyDown += Edit_KeyDown;
            edit.Validated += (_, _) => Commit();
            // Runs before the field has a layout item, so the line fitting it triggers returns
            // early until AddTo.
            Show();
        }

        public override Control Editor => edit;

        /// <summary>A text box with an ellipsis button that edits the value in a dialog.</summary>
        private ButtonEdit NewDialogEdit(BasicPropertyForm form)
        {
            var button = new ButtonEdit();
            button.Properties.Buttons[0].Kind = ButtonPredefines.Ellipsis;
            button.Properties.Buttons[0].ToolTip = Resources.Strings.BasicChooseInDialog;
            // Deferred until the click has been handled. The field may have been disposed or made
            // read-only in between, so both are checked again.
            button.ButtonClick += (_, _) => form.BeginInvoke(() => { if (!button.IsDisposed && !State.IsReadOnly) form.EditInDialog(State); });
            return button;
        }

        /// <summary>The multi-line field's height; null for single-line fields.</summary>
        public override int? FixedHeight => edit is MemoEdit ? LinesHeight(severalLines) : null;

        /// <summary>The field's height for one line or for several lines.</summary>
        private int LinesHeight(bool several) => several
            ? edit.Font.Height * 4 + 12
            : edit.Font.Height + 8;

        /// <summary>
        /// Whether the current text doesn't fit on one line: measured against the box's width once the field's
        /// layout item exists, estimated from the character count otherwise.
        /// </summary>
        private bool NeedsSeveralLines()
        {
            string text = edit.Text ?? string.Empty;
            // Any line break needs several lines, whatever the width.
            if (text.Contains('\n')) return true;
            int width = edit.ClientSize.Width - 8; // the border and the memo's inner margins
            if (Item is not null && width > 0)
            {
                // Measured as one unwrapped line with no size limit, so the result is the text's
                // full width.
                return TextRenderer.MeasureText(text, edit.Font, Size.Empty,
                    TextFormatFlags.SingleLine | TextFormatFlags.TextBoxControl) is { Width: var w } && w > width;
            }
            return text.Length > OneLineLength;
        }

        /// <summary>Fits the field's height to its text after the current message has been handled.</summary>
        private void RequestLines(bool mayShrink)
        {
            if (Item is null || linesPosted || !Form.IsHandleCreated) return; // Posted once per pending change; the next event requests again
            // The flag is cleared inside the posted call, before fitting. A change that arrives
            // while the call waits is measured by that same call.
            linesPosted = true;
            Form.BeginInvoke(() =>
            {
                linesPosted = false;
                // The field may be disposed before the posted call runs.
                if (!edit.IsDisposed) FitLines(mayShrink);
            });
        }

        /// <summary>Switches the field between one and several lines; it only shrinks when allowed.</summary>
        private void FitLines(bool mayShrink)
        {
            bool several = NeedsSeveralLines();
            // Grows as soon as the text needs it, but shrinks only when allowed, so typing that
            // briefly fits one line doesn't make the box jump.
            if (several == severalLines || (!several && !mayShrink)) return;
            severalLines = several;
            SetControlHeight(Item, LinesHeight(several)); FitScrollBar();
        }

        public override void AddTo(LayoutControlGroup group)
        {
            // Item exists only after base.AddTo, so width fitting has to come after it.
            base.AddTo(group);
            FitWidth();
        }

        /// <summary>Sizes a single-line field to its text's natural width.</summary>
        private void FitWidth()
        {
            if (!multiline) FitWidth(Item, edit, [display, edit.Properties.NullValuePrompt],
                edit.Font.Height * (edit is ButtonEdit ? 2 : 1)); // room for the dialog button
            // Multi-line fields stay at full width.
        }

        /// <summary>Shows the vertical scrollbar only while the text runs past the box.</summary>
        private void FitScrollBar()
        {
            var memo = (MemoEdit)edit;
            var inner = memo.ClientSize - new Size(8, 4); // the border and the memo's inner margins
            if (inner.Width <= 0 || inner.Height <= 0) return; // not arranged yet
            // A trailing space keeps a final empty line in the measurement.
            ScrollBars scrollBars = TextRenderer.MeasureText(memo.Text + " ", memo.Font, new Size(inner.Width - SystemInformation.VerticalScrollBarWidth, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl).Height > inner.Height ? ScrollBars.Vertical : ScrollBars.None;
            if (memo.Properties.ScrollBars != scrollBars)
            {
                memo.Properties.ScrollBars = scrollBars;
            }
        }

        protected override void Show()
        {
            edit.Properties.ReadOnly = State.IsReadOnly;
            if (edit is ButtonEdit withButton) withButton.Properties.Buttons[0].Enabled = !State.IsReadOnly;
            multiple = State.HasMultipleValues;
            SetBaseline(Normalize(State.Value as string));
            // Several differing values show as an empty box with the multiple-values prompt, which
            // the constructor lets appear for empty text.
            edit.EditValue = multiple ? null : display;
            edit.Properties.NullValuePrompt = multiple ? Resources.Strings.BasicMultipleValues : State.EmptyText;
            FitWidth();
            if (multiline)
            {
                // Before AddTo there is no layout item to resize. The height is only recorded here
                // and read through FixedHeight.
                if (Item is null) severalLines = NeedsSeveralLines(); // first fill: the height is taken as it comes
                else FitLines(true);
            }
        }

        private string CurrentText => Normalize(edit.EditValue as string);

        /// <summary>Sets the text that counts as committed and the text displayed for it.</summary>
        private void SetBaseline(string text)
        {
            original = text;
            // Only the text put into the memo gets CRLF line breaks. The committed text keeps the
            // normalised form, which is what CurrentText is compared with.
            display = multiline ? text.Replace("\n", "\r\n") : text;
        }

        /// <summary>Whether the focused field would write a different value on commit.</summary>
        public override bool HasPendingEdit =>
            !State.IsReadOnly && edit.ContainsFocus
            && (multiple ? CurrentText.Length > 0 : CurrentText != original);

        /// <summary>
        /// Enter commits (Ctrl+Enter in a multi-line field); Esc restores the committed text and ends editing.
        /// </summary>
        private void Edit_KeyDown(object sender, KeyEventArgs e)
        {
            // In a memo a plain Enter inserts a line break, and only Ctrl+Enter commits.
            if (e.KeyCode == Keys.Enter && (edit is not MemoEdit || e.Control))
            {
                e.SuppressKeyPress = true;
                Commit();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                // Restores the displayed form (CRLF for memos) rather than the committed one,
                // since the text goes back into the control.
                edit.EditValue = multiple ? null : display;
                EndWithoutWrite();
            }
        }

        /// <summary>Writes the text if it differs from the committed one; otherwise ends editing.</summary>
        private void Commit()
        {
            if (State.IsReadOnly) return;
            // With several values shown the box starts empty, so empty text means nothing was
            // typed and nothing is written. Leaving a multi-value field empty therefore never
            // clears it.
            if (multiple ? CurrentText.Length == 0 : CurrentText == original) EndWithoutWrite();
            else
            {
                string text = CurrentText; // the widgets resynchronise mid-write, so not via the control's readback
                // The baseline moves only when the write succeeds. After a failed write the old
                // text still counts as committed.
                if (Write(text))
                {
                    // After a successful write every selected object holds this text, so the field
                    // no longer shows multiple values.
                    multiple = false;
                    SetBaseline(text);
                }
            }
        }
    }

    /// <summary>
    /// A field with two values (true/false), shown as a switch.
    /// </summary>
    private sealed class CheckBinding : FieldBinding
    {
        private readonly BasicSwitch edit;

        public CheckBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state)
        {
            edit = new BasicSwitch(form.LookAndFeel)
            {
                Name = "edit" + state.Field.Name,
                AccessibleName = state.Label
            };
            edit.Toggled += (_, _) => { FitSwitch(); Write(edit.IsOn); }; // a toggle commits on its own
            Show();
        }
        public override Control Editor => edit;

        public override void AddTo(LayoutControlGroup group)
        {
            base.AddTo(group);
            // Custom constraints make the min and max sizes set in FitSwitch take effect.
            Item.SizeConstraintsType = SizeConstraintsType.Custom;
            FitSwitch();
        }

        /// <summary>Fixes the item's size to the switch's preferred size.</summary>
        private void FitSwitch()
        {
            // Show runs from the constructor, before AddTo creates the item.
            if (Item is null) return;
            var size = new Size(edit.PreferredWidth, edit.PreferredHeight);
            Item.ControlMinSize = size;
            Item.ControlMaxSize = size;
        }

        protected override void Show()
        {
            edit.ReadOnly = State.IsReadOnly;
            // Differing values show the switch off, with a side note instead of a guessed state.
            edit.IsOn = !State.HasMultipleValues && State.Value is true;
            edit.SideText = State.HasMultipleValues ? Resources.Strings.BasicMultipleValues : null;
            FitSwitch();
        }

        public override void PaintChanged(Color backColor, Color foreColor)
        {
        }
    }

    /// <summary>
    /// A closed drop-down list of options.
    /// </summary>
    private sealed class ComboBinding : FieldBinding
    {
        private readonly ImageComboBoxEdit edit;
        private readonly ClosedListKeys keys;
        private IReadOnlyList<BasicOption> shownOptions; // the combo's items as they are, to be replaced only when they change
        private bool showing; // set while Show sets the value, so it isn't written back
        private bool stepped; // an item stepped to with the keyboard but not committed yet

        public ComboBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state)
        {
            edit = new ImageComboBoxEdit();
            ApplyCommon(edit, state);
            edit.Properties.TextEditStyle = TextEditStyles.HideTextEditor;

            keys = new ClosedListKeys(edit);
            edit.EditValueChanged += Edit_EditValueChanged;
            edit.Closed += (_, _) => EndWithoutWrite();
            edit.Validated += (_, _) => CommitStepped(); // leaving the field commits a stepped item
            edit.KeyDown += Edit_KeyDown;
            Show();
        }

        public override Control Editor => edit;

        /// <summary>An open list or a stepped item counts as edited.</summary>
        public override bool HasPendingEdit => edit.IsPopupOpen || stepped;

        private void Edit_EditValueChanged(object sender, EventArgs e)
        {
            // A null value only comes from the multi-value display and is never written.
            if (showing || edit.EditValue is null) return;
            if (keys.Stepping) stepped = true; // committed later by Enter or on leaving
            else Write(edit.EditValue);
        }

        /// <summary>
        /// With the list closed, Enter commits a stepped item and Esc reverts it.
        /// </summary>
        private void Edit_KeyDown(object sender, KeyEventArgs e)
        {
            if (edit.IsPopupOpen) return;
            // Enter with nothing stepped only swallows the key. Esc is left alone unless a stepped
            // item needs reverting.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; CommitStepped(); }
            else if (e.KeyCode == Keys.Escape && stepped) { e.SuppressKeyPress = true; Show(); EndWithoutWrite(); }
        }

        /// <summary>Commits a stepped item unless it is the committed one.</summary>
        private void CommitStepped()
        {
            if (!stepped) return;
            stepped = false; // before the write - receivers can respond straight back with new options, not yet stepped on
            if (edit.EditValue is not null && !Equals(edit.EditValue, State.Value ?? NoneValue)) Write(edit.EditValue);
            else EndWithoutWrite();
        }

        public override void AddTo(LayoutControlGroup group)
        {
            base.AddTo(group);
            FitWidth();
        }

        /// <summary>Sizes the drop-down to its current text's natural width.</summary>
        private void FitWidth()
        {
            // With several values the predicate never matches, so the width comes from the null
            // text, which is the multiple-values label. A value not among the options falls back
            // to the null text too.
            string text = State.Options.FirstOrDefault(o => !State.HasMultipleValues && Equals(o.Value, State.Value))?.Text
                ?? edit.Properties.NullText;
            FitDropDown(edit, [text]);
        }

        protected override void Show()
        {
            edit.Properties.ReadOnly = State.IsReadOnly;
            edit.Properties.NullText = State.HasMultipleValues ? Resources.Strings.BasicMultipleValues : Resources.Strings.BasicNone;
            if (!SameOptions(shownOptions, State.Options))
            {
                edit.Properties.Items.Clear();
                foreach (var option in State.Options)
                    edit.Properties.Items.Add(new ImageComboBoxItem(option.Text, option.Value ?? NoneValue, -1));
                shownOptions = State.Options;
            }
            // Show replaces the displayed value, so any stepped item is dropped.
            stepped = false;
            // The flag is reset in finally, so a throwing assignment can't leave every later
            // change ignored.
            showing = true; try { edit.EditValue = State.HasMultipleValues ? null : (State.Value ?? NoneValue); } finally { showing = false; }
            FitWidth();
        }
    }

    /// <summary>
    /// A list of format options with a text box for a user-defined format.
    /// </summary>
    private sealed class FormatBinding : FieldBinding
    {
        private readonly ImageComboBoxEdit choice;
        private readonly ClosedListKeys keys;
        private readonly TextEdit custom; // the box for a user-defined format

        public override void AddTo(LayoutControlGroup group)
        {
            base.AddTo(group);
            FitWidth();
            // The custom box goes in its own layout item, after the list, in the same group.
            customItem = new LayoutControlItem { Name = "lci" + State.Field.Name + "Custom", Control = custom, TextVisible = false, Padding = ItemPadding };
            group.AddItem(customItem);
            FitCustomWidth();
        }

        /// <summary>Sizes the list to its text's natural width.</summary>
        private void FitWidth() => FitDropDown(choice, [choice.Text, Resources.Strings.BasicMultipleValues]);

        /// <summary>Sizes the custom box to its text's natural width.</summary>
        private void FitCustomWidth() => FitWidth(customItem, custom, [original, custom.Properties.NullValuePrompt], custom.Font.Height);

        /// <summary>Whether the user-defined format option is selected.</summary>
        private bool IsCustom => Equals(choice.EditValue, BasicFormModel.CustomFormat);
        private LayoutControlItem customItem;
        private IReadOnlyList<BasicOption> shownOptions; // the combo's items as they are, to be replaced only when they change
        private string original; // the committed text
        private bool multiple;
        private bool showing; // set while Show sets the value, so it isn't written back

        private bool stepped; // an item stepped to with the keyboard but not committed yet

        public FormatBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state)
        {
            choice = new ImageComboBoxEdit();
            ApplyCommon(choice, state);

            choice.Properties.TextEditStyle = TextEditStyles.HideTextEditor;

            keys = new ClosedListKeys(choice);
            choice.EditValueChanged += Choice_EditValueChanged;
            choice.Closed += (_, _) => EndWithoutWrite();
            choice.Validated += (_, _) => CommitStepped(false); // leaving the list commits a stepped item without moving focus
            choice.KeyDown += Choice_KeyDown;

            custom = new TextEdit { Name = "edit" + state.Field.Name + "Custom", AccessibleName = Resources.Strings.BasicFormatStringBox };
            custom.Properties.NullValuePromptShowForEmptyValue = true;
            custom.KeyDown += Custom_KeyDown;
            custom.Validated += (_, _) => Commit();
            Show();
        }

        public override Control Editor => choice;

        private string CurrentText => custom.EditValue as string ?? string.Empty;
        /// <summary>
        /// Changed text counts only while the custom box has focus. With several values, any typed
        /// text counts.
        /// </summary>
        public override bool HasPendingEdit => choice.IsPopupOpen || stepped || (!State.IsReadOnly && custom.ContainsFocus
            && CurrentText != (multiple ? string.Empty : original));

        // A picked option is written at once; the user-defined format option moves focus to the custom box.
        private void Choice_EditValueChanged(object sender, EventArgs e)
        {
            if (showing) return;
            // Stepping through the options with the keyboard commits nothing yet
            if (keys.Stepping) stepped = true;
            else Apply(moveToCustom: true);
        }

        /// <summary>Writes the picked format, or moves to the custom box when the user-defined option is picked.</summary>
        private void Apply(bool moveToCustom)
        {
            // Focus moves only after the list has finished handling the change.
            if (IsCustom) { if (moveToCustom) Form.BeginInvoke(() => { if (!custom.IsDisposed) custom.Focus(); }); }
            else if (choice.EditValue is string value) Write(value);
        }

        /// <summary>With the list closed, Enter commits a stepped item and Esc reverts it.</summary>
        private void Choice_KeyDown(object sender, KeyEventArgs e)
        {
            if (choice.IsPopupOpen) return;
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; CommitStepped(true); }
            else if (e.KeyCode == Keys.Escape && stepped) { e.SuppressKeyPress = true; ShowModelValue(); }
        }

        /// <summary>Commits a stepped item unless it is the committed one.</summary>
        private void CommitStepped(bool moveToCustom)
        {
            if (!stepped) return;
            stepped = false; // before the write - receivers can respond straight back with new options, not yet stepped on
            // Picking the user-defined option always goes on to Apply, even when unchanged, so
            // focus still reaches the custom box. With several values a null choice counts as
            // unchanged.
            if (!IsCustom && Equals(choice.EditValue, multiple ? null : original)) EndWithoutWrite();
            else Apply(moveToCustom);
        }

        /// <summary>Shows the model's value again and ends editing.</summary>
        private void ShowModelValue()
        {
            Show(); EndWithoutWrite();
        }

        /// <summary>Enter commits the custom text; Esc reverts it.</summary>
        private void Custom_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Commit(); }
            else if (e.KeyCode == Keys.Escape) { e.SuppressKeyPress = true; ShowModelValue(); }
        }

        private void Commit()
        {
            // Unlike the plain text field, an unchanged or read-only commit redisplays the model's
            // value, which resets both the list and the box.
            if (State.IsReadOnly || CurrentText == (multiple ? string.Empty : original))
                ShowModelValue();
            else
            {
                string text = CurrentText; // the widgets resynchronise mid-write, so not via the control's readback
                if (Write(text)) { multiple = false; original = text; }
            }
        }

        public override void PaintChanged(Color backColor, Color foreColor)
        {
            foreach (BaseEdit edit in new BaseEdit[] { choice, custom })
            {
                edit.Properties.Appearance.BackColor = backColor;
                edit.Properties.Appearance.ForeColor = foreColor;
            }
        }

        protected override void Show()
        {
            choice.Properties.ReadOnly = State.IsReadOnly;
            custom.Properties.ReadOnly = State.IsReadOnly;
            if (!SameOptions(shownOptions, State.Options))
            {
                choice.Properties.Items.Clear();
                foreach (var option in State.Options)
                    choice.Properties.Items.Add(new ImageComboBoxItem(option.Text, option.Value, -1));
                shownOptions = State.Options;
            }
            multiple = State.HasMultipleValues;
            original = State.Value as string ?? string.Empty;
            BasicOption picked = State.Options.FirstOrDefault(o => o.Value is string value && value == original);

            // The list is null only while several values are shown, so its null text is always the
            // multiple-values label.
            choice.Properties.NullText = Resources.Strings.BasicMultipleValues;
            stepped = false;
            // A value that matches no option selects the user-defined option, and the custom box
            // shows the text as it is.
            showing = true; try { choice.EditValue = multiple ? null : picked?.Value ?? BasicFormModel.CustomFormat; } finally { showing = false; }
            FitWidth();
            custom.EditValue = multiple ? null : original;
            custom.Properties.NullValuePrompt = multiple ? Resources.Strings.BasicMultipleValues : State.EmptyText;
            FitCustomWidth();
        }
    }

    /// <summary>
    /// A free-typed field that also offers a list of suggestions.
    /// </summary>
    private sealed class EditableComboBinding : FieldBinding
    {
        private readonly ComboBoxEdit edit;
        private IReadOnlyList<BasicOption> shownOptions; // the combo's items as they are, to be replaced only when they change
        private string original; // the committed text
        private bool multiple;

        public EditableComboBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state)
        {
            edit = new ComboBoxEdit();
            ApplyCommon(edit, state);
            edit.Properties.TextEditStyle = TextEditStyles.Standard; // free typing
            edit.Properties.NullValuePromptShowForEmptyValue = true;

            edit.Closed += (_, e) =>
            {
                // A normal close commits the picked suggestion; any other close ends editing
                if (e.CloseMode == PopupCloseMode.Normal) Commit();
                else EndWithoutWrite();
            };
            edit.Validated += (_, _) => Commit();

            // With the list closed, Enter commits and Esc reverts a changed text.
            edit.KeyDown += (_, e) =>
            {
                if (!edit.IsPopupOpen)
                {
                    if (e.KeyCode == Keys.Enter)
                    {
                        e.SuppressKeyPress = true;
                        Commit();
                    }
                    else if (e.KeyCode == Keys.Escape && CurrentText != (multiple ? string.Empty : original))
                    {
                        // Esc is only taken when there is a change to revert. Otherwise the key is
                        // left unhandled here.
                        e.SuppressKeyPress = true;
                        edit.EditValue = multiple ? null : original;
                        EndWithoutWrite();
                    }
                }
            };

            Show();
        }

        public override Control Editor => edit;

        public override void AddTo(LayoutControlGroup group)
        {
            base.AddTo(group);
            FitWidth();
        }

        /// <summary>Sizes the combo to its text's natural width.</summary>
        private void FitWidth() => FitDropDown(edit, [State.Value as string, edit.Properties.NullValuePrompt]);

        protected override void Show()
        {
            edit.Properties.ReadOnly = State.IsReadOnly;
            if (!SameOptions(shownOptions, State.Options))
            {
                edit.Properties.Items.Clear();
                // Suggestions are texts only. Picking one puts its text into the box, and that
                // text is what gets written.
                edit.Properties.Items.AddRange(State.Options.Select(o => o.Text).ToArray());
                shownOptions = State.Options;
            }
            FitWidth();
            original = State.Value as string ?? string.Empty;
            multiple = State.HasMultipleValues;
            edit.EditValue = multiple ? null : original;
            edit.Properties.NullValuePrompt = multiple ? Resources.Strings.BasicMultipleValues : State.EmptyText;
        }

        private string CurrentText => edit.EditValue as string ?? string.Empty;
        public override bool HasPendingEdit => edit.IsPopupOpen || (!State.IsReadOnly && edit.ContainsFocus
            && CurrentText != (multiple ? string.Empty : original));

        private void Commit()
        {
            if (State.IsReadOnly || CurrentText == (multiple ? string.Empty : original)) EndWithoutWrite();
            else
            {
                string text = CurrentText; // the widgets resynchronise mid-write, so not via the control's readback
                if (Write(text)) { multiple = false; original = text; }
            }
        }
    }

    /// <summary>One end of a relationship: a table and a column, edited through an <see cref="EditRelationshipViewModel"/>.</summary>
    private sealed partial class RelationshipEndBinding : FieldBinding
    {
        private const int MinSideBySideWidth = 140;

        private readonly bool from; // which end - From, or To
        private readonly ImageComboBoxEdit tableEdit;
        private readonly ImageComboBoxEdit columnEdit;
        private readonly ClosedListKeys tableKeys;
        private readonly ClosedListKeys columnKeys;
        private LayoutControlGroup endGroup;
        private LayoutControlItem columnItem;

        private IReadOnlyList<BasicOption> shownOptions;

        private EditRelationshipViewModel editor;
        private bool changed;
        private bool stepped;
        private bool showing;
        private bool? sideBySide;
        private bool arrangePosted;
    }
}
