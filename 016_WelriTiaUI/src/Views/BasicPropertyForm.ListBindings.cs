/*
 * Field bindings for the basic property form that edit one end of a relationship or show a field
 * as a sized list. RelationshipEndBinding pairs a table combo with a column combo and stages each
 * pick in the form's relationship editor. It writes both ends to the model only on a completed
 * mouse pick, on Enter, or when focus leaves the pair with a complete, valid end; an incomplete
 * leave or Escape reloads from the relationship. FittedListBinding sets its control's height to
 * what the list wants at its current width, posting the work through BeginInvoke because resizing
 * during layout reenters it. BoxListBinding builds on that with a BoxList whose clicks come back
 * as row indexes; the expression, filter and calendar bindings fill it from the field state and
 * hand clicks to the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using WelriTia.TOMWrapper;
using WelriTia.UI;
using WelriTia.UI.Resources;
using WelriTia.UI.ViewModels;
using Padding = DevExpress.XtraLayout.Utils.Padding;

namespace WelriTia.UI.Views
{
    internal partial class BasicPropertyForm : XtraUserControl
    {
        private sealed partial class RelationshipEndBinding : FieldBinding
        {
            /// <summary>
            /// Builds both combos and wires their events before calling Show, so the first load
            /// runs under the showing flag and the change handlers ignore it.
            /// </summary>
            public RelationshipEndBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state)
            {
                // Only the Relationship_FromColumn kind edits the From end, using the editor's
                // From properties and From captions; every other kind edits the To end.
                from = state.Field.Kind == BasicFieldKind.Relationship_FromColumn;
                tableEdit = NewCombo("Table");
                columnEdit = NewCombo("Column");
                tableKeys = new ClosedListKeys(tableEdit);
                columnKeys = new ClosedListKeys(columnEdit);

                tableEdit.EditValueChanged += (_, __) => TableChanged();
                columnEdit.EditValueChanged += (_, __) => ColumnChanged();

                // Closing the column list without a pick leaves changed false, so the edit ends
                // without a write.
                columnEdit.Closed += (_, __) => { if (!changed) EndWithoutWrite(); };
                tableEdit.KeyDown += Edit_KeyDown;
                columnEdit.KeyDown += Edit_KeyDown;

                // Tabbing between the two is not leaving the group.
                tableEdit.Validating += (_, e) => Leaving(columnEdit, e);
                columnEdit.Validating += (_, e) => Leaving(tableEdit, e);

                // Size changes decide between side-by-side and stacked. The disposal handler
                // removes this subscription and the editor's validation handler, so neither calls
                // into a disposed binding.
                form.layoutControl.SizeChanged += Layout_SizeChanged;
                tableEdit.Disposed += (_, __) =>
                {
                    form.layoutControl.SizeChanged -= Layout_SizeChanged;
                    if (editor != null) editor.PropertyValidation -= Editor_PropertyValidation;
                };

                Show();
            }

            public override System.Windows.Forms.Control Editor => tableEdit;

            /// <summary>
            /// Still pending while either list is open, while a keyboard pick waits for focus to
            /// leave, or while a staged change is unwritten.
            /// </summary>
            public override bool HasPendingEdit =>
                tableEdit.IsPopupOpen || columnEdit.IsPopupOpen || stepped || changed;

            /// <summary>
            /// The text editor is hidden so values come only from the list, and the wheel is off so
            /// scrolling the form cannot change a value.
            /// </summary>
            private ImageComboBoxEdit NewCombo(string part)
            {
                var edit = new ImageComboBoxEdit();
                edit.Name = "edit" + State.Field.Name + part;
                edit.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
                edit.Properties.AllowMouseWheel = false;
                FitListOnOpen(edit);
                return edit;
            }

            /// <summary>
            /// base.AddTo puts the table item inside a borderless, unpadded table group rather than
            /// the outer group, so the table and column items can be rearranged as one cell pair.
            /// </summary>
            public override void AddTo(LayoutControlGroup group)
            {
                endGroup = new LayoutControlGroup();
                endGroup.Name = "grp" + State.Field.Name;
                endGroup.GroupBordersVisible = false;
                endGroup.TextVisible = false;
                endGroup.Padding = new Padding(0);
                endGroup.Spacing = new Padding(0);
                endGroup.LayoutMode = LayoutMode.Table;
                group.AddItem(endGroup);

                base.AddTo(endGroup);
                Item.Text = from ? Strings.BasicRelationshipFromTable : Strings.BasicRelationshipToTable;

                columnItem = new LayoutControlItem()
                {
                    Name = "lci" + State.Field.Name + "Column",
                    Control = columnEdit,
                    Text = from ? Strings.BasicRelationshipFromColumn : Strings.BasicRelationshipToColumn,
                    TextLocation = Locations.Left,
                    TextToControlDistance = 1,
                    Padding = ItemPadding,
                };
                endGroup.AddItem(columnItem);

                // Both items are held to the combo's best height, so the rows keep their height
                // whatever the group's size.
                int height = tableEdit.CalcBestSize().Height;
                foreach (var item in new LayoutControlItem[] { Item, columnItem })
                {
                    item.SizeConstraintsType = SizeConstraintsType.Custom;
                    item.ControlMinSize = new Size(1, height);
                    item.ControlMaxSize = new Size(0, height);
                }

                // Arrange returns at once until endGroup exists, so this is the first call that
                // can lay the pair out.
                Arrange();
            }

            public override void MarkItem(bool changed)
            {
                base.MarkItem(changed);
                MarkCaption(columnItem, changed);
            }

            private void Layout_SizeChanged(object sender, EventArgs e)
            {
                // The arrangePosted flag queues at most one Arrange for a burst of size events;
                // without a window handle BeginInvoke cannot be used, so the event is skipped.
                if (arrangePosted || tableEdit.IsDisposed || !Form.IsHandleCreated) return;
                arrangePosted = true;
                Form.BeginInvoke((Action)(() =>
                {
                    arrangePosted = false;
                    if (!tableEdit.IsDisposed) Arrange();
                }));
            }

            private void Arrange()
            {
                if (endGroup == null) return;

                // Side by side needs the client width, less one font height, to hold twice the
                // DPI-scaled minimum; for example, width 600, font 16 and minimum 200 give 584 >=
                // 400, which fits, while width 350 gives 334 and the items stack.
                bool fits = Form.layoutControl.ClientSize.Width - Form.Font.Height
                    >= 2 * Form.LogicalToDeviceUnits(MinSideBySideWidth);
                // Nothing is rebuilt unless the choice flips, so repeated size events cost little.
                if (fits == sideBySide) return;
                sideBySide = fits;

                var options = endGroup.OptionsTableLayoutGroup;
                endGroup.BeginUpdate();
                try
                {
                    options.ColumnDefinitions.Clear();
                    options.RowDefinitions.Clear();
                    // Side by side gives two 50% columns and one auto-size row; stacked gives one
                    // column and two auto-size rows, with the column item in row 1.
                    for (int i = 0; i < (fits ? 2 : 1); i++) options.ColumnDefinitions.Add(new ColumnDefinition
                    { SizeType = SizeType.Percent, Width = 50 });

                    for (int i = 0; i < (fits ? 1 : 2); i++) options.RowDefinitions.Add(new RowDefinition
                    { SizeType = SizeType.AutoSize });

                    // Side by side, the inner edges of the two cells get a small gap.
                    columnItem.OptionsTableLayoutItem.ColumnIndex = fits ? 1 : 0;
                    columnItem.OptionsTableLayoutItem.RowIndex = fits ? 0 : 1;
                    // The inset is a quarter of the font height, for example 4 pixels at height
                    // 16. Stacked it is 0, which clears a gap left by an earlier side-by-side
                    // layout.
                    int inset = fits ? Form.Font.Height / 4 : 0;
                    var padding = Item.Padding;
                    // The Padding arguments run left, right, top, bottom, so the table item gets
                    // the inset on its right and the column item gets it on its left.
                    Item.Padding = new Padding(padding.Left, inset, padding.Top, padding.Bottom);
                    padding = columnItem.Padding;
                    columnItem.Padding = new Padding(inset, padding.Right, padding.Top, padding.Bottom);
                }
                finally
                {
                    endGroup.EndUpdate();
                }
            }

            /// <summary>
            /// The binding assumes the form's first model object is a single-column relationship.
            /// </summary>
            private SingleColumnRelationship Relationship => (SingleColumnRelationship)Form.model.Objects[0];

            protected override void Show()
            {
                // When the form hands back a different editor, the validation handler moves to it,
                // so only the current editor's checks reach these combos.
                var bound = Form.RelationshipEditorFor(Relationship);
                if (bound != editor)
                {
                    if (editor != null) editor.PropertyValidation -= Editor_PropertyValidation;
                    editor = bound;
                    editor.PropertyValidation += Editor_PropertyValidation;
                }
                editor.Load();
                changed = false;
                stepped = false;
                tableEdit.Properties.ReadOnly = State.IsReadOnly;
                columnEdit.Properties.ReadOnly = State.IsReadOnly;

                // A value that is not a Column leaves both combos empty and fills the column list
                // with the options for a null table.
                var column = State.Value as Column;
                showing = true;
                try
                {
                    // The table items are rebuilt only when SameOptions finds the options differ
                    // from those last loaded.
                    if (!SameOptions(shownOptions, State.Options))
                    {
                        tableEdit.Properties.Items.Clear();
                        foreach (var option in State.Options)
                            tableEdit.Properties.Items.Add(new ImageComboBoxItem(option.Text, option.Value));
                        shownOptions = State.Options;
                    }

                    tableEdit.EditValue = column?.Table;
                    FillColumns(column?.Table, column);
                }
                finally { showing = false; }
                ShowChecks();
            }

            private void FillColumns(Table table, Column column)
            {
                // Saves and restores the showing flag rather than clearing it, so the call works
                // inside Show and inside TableChanged, where resetting the column must not count
                // as a pick.
                bool wasShowing = showing;
                showing = true;
                try
                {
                    columnEdit.Properties.Items.Clear();
                    foreach (var option in BasicFormModel.ColumnOptions(table))
                        columnEdit.Properties.Items.Add(new ImageComboBoxItem(option.Text, option.Value));
                    columnEdit.EditValue = column;
                }
                finally { showing = wasShowing; }
            }

            private void TableChanged()
            {
                // Changes made while loading, or while the form is updating, stage nothing.
                if (showing || Form.updating) return;
                var table = tableEdit.EditValue as Table;
                changed = true;
                if (from) editor.FromTable = table; else editor.ToTable = table;

                var column = from ? editor.FromColumn : editor.ToColumn;
                // The staged column is kept only if it belongs to the new table. For example, a
                // staged Sales column followed by a pick of Customer lists Customer's columns with
                // none selected.
                FillColumns(table, column?.Table == table ? column : null);
                ShowChecks();

                // A picked table opens the column list, unless the keyboard
                // is stepping on or the table was cleared.
                if (!tableKeys.Stepping && !tableEdit.IsPopupOpen && table != null)
                    Form.BeginInvoke((Action)(() =>
                    {
                        // Runs after the current event completes and opens the list only if focus
                        // is still in the table combo, so a later focus move cancels it.
                        if (!columnEdit.IsDisposed && tableEdit.ContainsFocus) columnEdit.ShowPopup();
                    }));
            }

            private void ColumnChanged()
            {
                // Same load guard as TableChanged, so filling the column list never stages a
                // change.
                if (showing || Form.updating) return;
                var column = columnEdit.EditValue as Column;
                changed = true;
                if (from) editor.FromColumn = column; else editor.ToColumn = column;
                ShowChecks();

                // Tab onward from a keyboard pick finishes the step; the write
                // waits for leaving the pair, however many hops it takes.
                if (columnKeys.Stepping) { stepped = true; return; }
                Commit();
            }

            /// <summary>
            /// Clears stepped before anything else. changed is reset only after a write that passed
            /// the editor's error and completeness checks and that TryWrite reported as done, so a
            /// refused write stays pending.
            /// </summary>
            private void Commit()
            {
                stepped = false;
                if (!changed) { EndWithoutWrite(); return; }

                // Ends stay off the model while the half is invalid or unfinished.
                if (!editor.HasError && editor.IsComplete
                    && Form.TryWrite(() => Form.model.WriteRelationshipEnds(State, editor)))
                    changed = false;
            }

            /// <summary>
            /// Focus leaving the pair, whichever way it went. A half-entered
            /// relationship stays off the model, so nothing is abandoned: a
            /// complete valid pair is committed, anything else goes back to
            /// what the relationship already has.
            /// </summary>
            private void Leaving(Control sibling, CancelEventArgs e)
            {
                // Focus moving to the sibling combo stays inside the pair, and an unchanged pair
                // can always be left.
                if (!changed || sibling.ContainsFocus) return;
                // Cancelling validation keeps focus in the combo until the error is fixed or
                // Escape reverts.
                if (editor.HasError) e.Cancel = true;
                else if (editor.IsComplete) Commit();
                else Revert();
            }

            private void Edit_KeyDown(object sender, KeyEventArgs e)
            {
                // Keys pressed while a list is open belong to the list.
                if (((PopupBaseEdit)sender).IsPopupOpen) return;
                // Enter commits only from the column combo; Escape reverts only when something is
                // staged or stepped.
                if (e.KeyCode == Keys.Enter && sender == (object)columnEdit)
                {
                    e.SuppressKeyPress = true;
                    Commit();
                }
                else if (e.KeyCode == Keys.Escape && (changed || stepped))
                {
                    e.SuppressKeyPress = true;
                    Revert();
                }
            }

            /// <summary>
            /// Back to the relationship, as it is: every pending half goes.
            /// </summary>
            private void Revert()
            {
                // Show reloads both combos from the relationship and clears changed and stepped
                // before the edit is ended.
                Show();
                EndWithoutWrite();
            }

            private void Editor_PropertyValidation(object sender, PropertyValidationEventArgs e)
            {
                // Validation can arrive after the combos are disposed, so it is guarded.
                if (!tableEdit.IsDisposed) ShowChecks();
            }

            private void ShowChecks()
            {
                ShowCheck(tableEdit, from ? nameof(EditRelationshipViewModel.FromTable) : nameof(EditRelationshipViewModel.ToTable));
                ShowCheck(columnEdit, from ? nameof(EditRelationshipViewModel.FromColumn) : nameof(EditRelationshipViewModel.ToColumn));
            }

            private void ShowCheck(Control edit, string property)
            {
                // An Ok status clears the error text; Error, Warning and Information map to the
                // matching ErrorType, and any other status maps to None.
                var (status, message) = editor.GetValidation(property);
                Form.RelationshipChecks.SetError(edit, status == ValidationStatus.Ok ? null : message,
                    status == ValidationStatus.Error ? ErrorType.Default
                    : status == ValidationStatus.Warning ? ErrorType.Warning
                    : status == ValidationStatus.Information ? ErrorType.Information
                    : ErrorType.None);
            }

            public override void PaintChanged(Color backColor, Color foreColor)
            {
                // Both combos take the colours, so the pair reads as one changed field.
                foreach (var edit in new ImageComboBoxEdit[] { tableEdit, columnEdit })
                {
                    edit.Properties.Appearance.BackColor = backColor;
                    edit.Properties.Appearance.ForeColor = foreColor;
                }
            }
        }

        /// <summary>
        /// A control that asks for room matching its width (a box list or a
        /// grid), and wants the form's height settled together with it.
        /// </summary>
        private abstract class FittedListBinding : FieldBinding
        {
            /// <summary>
            /// fitPosted lets at most one Fit wait in the queue; fittedHeight is handed to NeedsFit
            /// by reference on each Fit.
            /// </summary>
            private bool fitPosted;
            private int? fittedHeight;

            /// <summary>The field's own control.</summary>
            protected abstract Control ListControl { get; }

            /// <summary>
            /// The height wanted at this width.
            /// </summary>
            protected abstract int ListHeight(int width);

            protected FittedListBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state) { }

            public override Control Editor => ListControl;

            /// <summary>
            /// Before the first layout: the height the list will open at.
            /// </summary>
            public override int? FixedHeight => ListHeight(Math.Max(1, Form.layoutControl.ClientSize.Width - Form.Font.Height));

            public override void AddTo(LayoutControlGroup group)
            {
                base.AddTo(group);
                // Hiding the caption gives the list the item's full width.
                Item.TextVisible = false;
            }

            /// <summary>
            /// Arranging during the layout pass reenters it: posted for later.
            /// </summary>
            protected void RequestFit()
            {
                // Without a window handle BeginInvoke cannot be used, so no fit is posted.
                if (fitPosted || !Form.IsHandleCreated) return;
                fitPosted = true;
                Form.BeginInvoke((Action)(() =>
                {
                    fitPosted = false;
                    if (!ListControl.IsDisposed) Fit();
                }));
            }

            public override void Fit()
            {
                var target = ListControl;
                // Skipped until the item exists and the control has a real size, because a zero
                // width would ask for a meaningless height.
                if (Item == null || target.Width <= 0 || target.Height <= 0) return;

                // The wanted height is computed from the control's real width, not the estimate
                // that FixedHeight uses.
                int wanted = ListHeight(target.Width);
                if (NeedsFit(wanted, target.Height, ref fittedHeight)) SetControlHeight(Item, wanted);
            }

            /// <summary>
            /// These bindings mark nothing on the item and paint no colours; box rows carry their
            /// own changed flag instead.
            /// </summary>
            public override void MarkItem(bool changed) { }

            public override void PaintChanged(Color backColor, Color foreColor) { }
        }

        /// <summary>
        /// Rows stacked as one control, shown over the field's value: a granted
        /// permission's read-only box, or a grant's filter and restatements.
        /// </summary>
        private abstract class BoxListBinding : FittedListBinding
        {
            protected BoxListBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state)
            {
                // Box clicks arrive as row indexes routed to Click, and any resize of the box asks
                // for a refit.
                Box = new BoxList(form, "list" + state.Field.Name, index => Click(index));
                Box.SizeChanged += (_, __) => RequestFit();
            }

            protected BoxList Box { get; }
            protected override Control ListControl => Box;
            protected override int ListHeight(int width) => Box.PreferredHeight(width);
            public override BoxList List => Box;
            public override IReadOnlyList<BasicBoxRow> Rows => Box.Rows;

            /// <summary>
            /// Loads the box and its add menu.
            /// </summary>
            protected void ShowList(IReadOnlyList<BasicBoxRow> rows, bool indicateChanges, string addText)
            {
                // The rows and the add menu are loaded first, then a fit is requested, because new
                // contents can change the height wanted.
                Box.Show(rows, indicateChanges);
                Box.ShowAdd(addText, AddEntries);
                RequestFit();
            }

            /// <summary>
            /// By default the add menu offers nothing.
            /// </summary>
            protected virtual IReadOnlyList<BasicPopupEntry> AddEntries() => Array.Empty<BasicPopupEntry>();
        }

        private sealed class ExpressionListBinding : BoxListBinding
        {
            // The entries behind the rows shown.
            private IReadOnlyList<BasicExpressionRow> shown = Array.Empty<BasicExpressionRow>();

            public ExpressionListBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state)
            {
                Show();
            }

            /// <summary>
            /// Rows are compared with Contains, so a row counts as shown only if it equals an entry
            /// in the list last shown.
            /// </summary>
            private IReadOnlyList<BasicExpressionRow> Addable =>
                State.ExpressionRows.Where(r => !shown.Contains(r)).ToList();

            protected override void Show()
            {
                // The form decides which expression rows are visible for this state.
                shown = Form.VisibleExpressions(State);
                ShowList(
                    shown.Select(r => new BasicBoxRow(r.Label, r.Excerpt, r.Language, r.IsChanged)).ToList(),
                    Form.showChangeIndicators,
                    // No add menu when nothing is left to add.
                    Addable.Count > 0 ? Strings.BasicAddExpression : null);
            }

            protected override IReadOnlyList<BasicPopupEntry> AddEntries()
            {
                // One entry per addable row, carrying its hint and help link; picking one calls
                // Form.AddExpression for that row.
                var entries = Addable.Select(r => new BasicPopupEntry(
                    r.Label, BasicHelp.Hint(r.Property), BasicHelp.HintLink(r.Property),
                    () => Form.AddExpression(r))).ToList();
                // The note line has no text and no action. It is added only when entries exist, so
                // ExpressionRows[0] is reached only when something is addable.
                if (entries.Count > 0)
                    // One line under the names, the same on every object's page.
                    entries.Add(new BasicPopupEntry(null, Strings.BasicOpensInExpressionEditor, BasicHelp.PropertiesPage(State.ExpressionRows[0].Object), null));
                return entries;
            }

            public override void Click(int index)
            {
                // Indexes outside the shown rows are ignored.
                if (index >= 0 && index < shown.Count) Form.OpenExpression(shown[index]);
            }
        }

        private sealed class FilterListBinding : BoxListBinding
        {
            public FilterListBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state)
            {
                // Shown in place of rows when no filter exists yet.
                Box.EmptyText = Strings.BasicNone;
                Show();
            }

            // The rows that already have a filter.
            private IReadOnlyList<BasicFilterRow> Filters =>
                State.FilterRows.Where(r => r.Permission != null).ToList();

            protected override void Show()
            {
                var rows = Filters.Select(r => new BasicBoxRow(r.Name, r.Excerpt, ExpressionPropertyType.Dax, false)).ToList();
                // Filter rows never show change marks. The add menu, titled with the state's empty
                // text, appears only when the field is editable and at least one row still lacks a
                // permission.
                ShowList(rows, false,
                    !State.IsReadOnly && State.FilterRows.Any(r => r.Permission == null) ? State.EmptyText : null);
            }

            /// <summary>
            /// Picking a row without a permission raises AddFilterRequested with that row; with no
            /// subscriber nothing happens.
            /// </summary>
            protected override IReadOnlyList<BasicPopupEntry> AddEntries() =>
                State.FilterRows.Where(r => r.Permission == null)
                    .Select(r => new BasicPopupEntry(r.Name, null, null, () => Form.AddFilterRequested?.Invoke(Form, r))).ToList();

            public override void Click(int index)
            {
                var actionable = Filters;
                // Indexes count only rows that have a permission, the same rows Show listed.
                if (index >= 0 && index < actionable.Count) Form.OpenFilter(actionable[index]);
            }
        }

        private sealed class CalendarBoxBinding : BoxListBinding
        {
            /// <summary>
            /// The mappings text is shown in at most 16 lines.
            /// </summary>
            private const int MaxLines = 16;

            public CalendarBoxBinding(BasicPropertyForm form, BasicFieldState state) : base(form, state)
            {
                Show();
            }

            private Calendar Calendar => (Calendar)Form.model.Objects[0];

            /// <summary>
            /// A single untagged row shows the value as DAX, with a placeholder when no mappings
            /// are set and the calendar's name in its action text and tooltip. No add menu is
            /// offered.
            /// </summary>
            protected override void Show() => ShowList(new[]
            {
                new BasicBoxRow(null, State.Value as string, ExpressionPropertyType.Dax, State.IsChanged)
                {
                    Placeholder = Strings.BasicColumnMappingsNotSet,
                    Tagged = false,
                    MaxLines = MaxLines,
                    ActionText = string.Format(Strings.BasicOpenColumnMappings, Calendar.Name),
                    ToolTip = string.Format(Strings.BasicOpenColumnMappings, Calendar.Name),
                },
            }, false, null);

            /// <summary>
            /// Any click, whatever its index, asks the form's subscriber to open this calendar's
            /// column mappings.
            /// </summary>
            public override void Click(int index) => Form.OpenCalendarRequested?.Invoke(Form, Calendar);
        }

        private sealed partial class RowListBinding : FittedListBinding
        {
            private readonly RowList list;
            private readonly bool precedence;
        }
    }
}
