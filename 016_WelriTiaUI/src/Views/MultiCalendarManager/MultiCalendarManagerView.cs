/*
 * Builds its layout in code: a vertical grid with a side panel that describes the focused cell and
 * lists conflicts. Load fills a VGridState through the grid builder service from the table's
 * calendars, and keeps one row view model per time unit in vmByUnit, with a leading table row in
 * timeUnits. CellChanged is the single path for edits: it updates the view model, writes the
 * calendar to the model with Apply, runs Validate over the calendar records and refreshes the side
 * panel. Conflicts are stored by field and record, painted by the RecordCellStyle handler and read
 * by ShowFocusedCell.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using WelriTia.UI.Views.MultiCalendarManager.Interfaces;
using WelriTia.UI.Views.MultiCalendarManager.Models;
using WelriTia.UI.Views.MultiCalendarManager.State;

namespace WelriTia.UI.Views.MultiCalendarManager
{
    /// <summary>
    /// The calendar manager of a table: the grid has one record per calendar of the table (and a last one
    /// that adds a calendar), one row per time unit; a cell names the table's column that holds the unit in
    /// that calendar. Each edit is written to the model at once (one undo step) and checked by the
    /// validation service: a conflict is marked on its cell and shown beside the grid.
    /// </summary>
    public class MultiCalendarManagerView : BaseUIView
    {
        private readonly SplitContainerControl splitContainerControl1 = new() { Dock = DockStyle.Fill, FixedPanel = SplitFixedPanel.Panel2 };
        private readonly VGridControl grid = new() { Dock = DockStyle.Fill };
        private readonly GroupControl groupControl1 = new() { Dock = DockStyle.Fill, Text = DesignerStrings.MultiCalendarManagerView_groupControl1_Text };
        private readonly LabelControl lblCalendarValue = new() { Text = DesignerStrings.MultiCalendarManagerView_lblCalendarValue_Text };
        private readonly LabelControl lblTimeUnitValue = new() { Text = DesignerStrings.MultiCalendarManagerView_lblTimeUnitValue_Text };
        private readonly LabelControl lblPrimaryValue = new() { Text = DesignerStrings.MultiCalendarManagerView_lblPrimaryValue_Text };
        private readonly LabelControl lblConflict = new() { AutoSize = false, ForeColor = Color.Firebrick, Dock = DockStyle.Bottom, Height = 80 };
        /// <summary>
        /// Combo box editors for the table and column cells; Load refills their items from the
        /// model and the table.
        /// </summary>
        private readonly RepositoryItemComboBox repoTable = new(), repoColumn = new();
        private readonly IVGridBuilderService builder = Program.DI<IVGridBuilderService>();
        private readonly ICalendarValidationService validation = Program.DI<ICalendarValidationService>();
        /// <summary>
        /// One conflict message per grid cell, keyed by the row's field name and the calendar
        /// record index.
        /// </summary>
        private readonly Dictionary<(string Field, int Record), string> conflicts = new();
        /// <summary>
        /// Replaced on each Load; holds the grid rows, the field to unit map and the CalendarData
        /// table the grid is bound to.
        /// </summary>
        private VGridState state = new();
        /// <summary>
        /// The table row at index 0, then one row per time unit; AddCalendar writes to index 0 as
        /// the table row.
        /// </summary>
        private BindingList<TimeUnitRowViewModel> timeUnits = new();
        /// <summary>
        /// A time unit's row view model; holds only units that have a grid row, and every lookup
        /// here assumes the unit is present.
        /// </summary>
        private Dictionary<TimeUnit, TimeUnitRowViewModel> vmByUnit = new();

        public MultiCalendarManagerView()
        {
            // Caption and value labels in pairs, one pair per line of the two column layout.
            var labels = new TableLayoutPanel { Dock = DockStyle.Top, Height = 80, ColumnCount = 2 };
            labels.Controls.AddRange(new Control[]
            {
                new LabelControl { Text = DesignerStrings.MultiCalendarManagerView_lblCalendarCaption_Text }, lblCalendarValue,
                new LabelControl { Text = DesignerStrings.MultiCalendarManagerView_lblTimeUnitCaption_Text }, lblTimeUnitValue,
                new LabelControl { Text = DesignerStrings.MultiCalendarManagerView_lblPrimaryCaption_Text }, lblPrimaryValue,
            });
            groupControl1.Controls.Add(lblConflict);
            groupControl1.Controls.Add(labels);
            splitContainerControl1.Panel1.Controls.Add(grid);
            splitContainerControl1.Panel2.Controls.Add(groupControl1);
            Controls.Add(splitContainerControl1);
            grid.RowHeaderWidth = 160;
            // The edit is read from the focused row and record, so CellChanged gets the row's
            // field name, the record index and the new text.
            grid.CellValueChanged += (_, _) => CellChanged(grid.FocusedRow?.Properties.FieldName, grid.FocusedRecord, grid.GetCellValue(grid.FocusedRow, grid.FocusedRecord) as string);
            grid.FocusedRowChanged += (_, _) => ShowFocusedCell();
            // Cells with a stored conflict get a pink background; Validate invalidates the grid so
            // this repaints.
            grid.RecordCellStyle += (_, e) => { if (conflicts.ContainsKey((e.Row.Properties.FieldName, e.RecordIndex))) e.Appearance.BackColor = Color.MistyRose; };
        }

        public Table? Table { get; private set; }

        /// <summary>The conflicts the validation service found in the grid, by time unit field and calendar record.</summary>
        public IReadOnlyDictionary<(string Field, int Record), string> Conflicts => conflicts;

        /// <summary>Shows the calendars of the table: their names, table and the column of each time unit.</summary>
        public void Load(Table table)
        {
            Table = table;
            // A fresh state drops the rows and data of any table shown before.
            state = new VGridState();
            builder.BuildVGridRows(state, new RepositoryItemTextEdit(), repoTable, repoColumn);
            repoTable.Items.Clear();
            repoTable.Items.AddRange(table.Model.Tables.Select(t => t.Name).ToArray());
            repoColumn.Items.Clear();
            repoColumn.Items.AddRange(table.Columns.Select(c => c.Name).ToArray());
            // The table row has no time unit; per calendar it holds the name of the calendar's
            // table.
            var tableRow = new TimeUnitRowViewModel { TimeUnitDisplay = state.TableRow.Properties.Caption };
            timeUnits = new BindingList<TimeUnitRowViewModel> { tableRow };
            vmByUnit = state.LeafRowsByUnit.ToDictionary(r => r.Key, r => new TimeUnitRowViewModel { TimeUnit = r.Key, TimeUnitDisplay = r.Value.Properties.Caption });
            foreach (var vm in vmByUnit.Values) timeUnits.Add(vm);
            foreach (var calendar in table.Calendars)
            {
                tableRow.SetCalendarColumn(calendar.Name, table.Name);
                // A mapping whose unit has no grid row is skipped; a unit with no primary column
                // shows an empty cell.
                foreach (var mapping in calendar.GetTimeUnits())
                    if (vmByUnit.TryGetValue(mapping.TimeUnit, out var vm)) vm.SetCalendarColumn(calendar.Name, mapping.PrimaryColumn?.Name ?? "");
            }
            // CellChanged expects every record of the built data to carry the __IsAddSentinel
            // flag, with the add record last.
            builder.BuildVGridData(state, table.Calendars.Select(c => c.Name).ToList(), timeUnits, vmByUnit);
            grid.BeginUpdate();
            grid.Rows.Clear();
            grid.Rows.Add(state.CalendarRow);
            grid.Rows.Add(state.TableRow);
            // Row order: calendar name, table, one row per time unit, then the time related
            // columns row.
            foreach (var row in state.LeafRowsByUnit.Values) grid.Rows.Add(row);
            grid.Rows.Add(state.TimeRelatedColumnsRow);
            grid.DataSource = state.CalendarData;
            grid.EndUpdate();
            // The grid takes the width; the associated columns keep a fixed side panel.
            splitContainerControl1.SplitterPosition = Width - 280;
            // The previous table's conflicts are dropped; no check runs on load, so new ones
            // appear only after an edit.
            conflicts.Clear();
        }

        /// <summary>
        /// A cell was edited: a name typed in the last record adds a calendar; a time unit's column is
        /// checked against the other mappings (parent units, one category per column, sort-by columns).
        /// </summary>
        internal void CellChanged(string? field, int record, string? value)
        {
            // Ignores edits with no table loaded, no focused field, or a record outside
            // CalendarData.
            if (Table == null || field == null || record < 0 || record >= state.CalendarData.Rows.Count) return;
            var data = state.CalendarData.Rows[record];
            // In the add record only a non-blank calendar name does anything; any other cell there
            // is ignored.
            if ((bool)data["__IsAddSentinel"])
            {
                if (field == state.CalendarRow.Properties.FieldName && !string.IsNullOrWhiteSpace(value)) AddCalendar(value!);
                return;
            }
            var calendarName = (string)data[state.CalendarRow.Properties.FieldName];
            // Fields that map to no time unit stop here, so only unit cells are written back.
            if (!state.FieldToUnit.TryGetValue(field, out var unit) || unit == null) return;
            vmByUnit[unit.Value].SetCalendarColumn(calendarName, value ?? "");
            // The view model is updated first because Apply reads the calendar's columns from it;
            // the loop below checks every record but the last, the add record.
            Apply(calendarName);
            // A column's category is checked across calendars, so every calendar is checked again.
            for (var i = 0; i < state.CalendarData.Rows.Count - 1; i++) Validate(i);
            ShowFocusedCell();
        }

        private void AddCalendar(string name)
        {
            // Names of the existing calendars, read from the grid's records without the add
            // record.
            var names = state.CalendarData.Rows.Cast<DataRow>().Where(r => !(bool)r["__IsAddSentinel"]).Select(r => (string)r[state.CalendarRow.Properties.FieldName]).ToList();
            // A name already used, ignoring case, is refused with a message in the side panel and
            // nothing changes.
            if (names.Contains(name, StringComparer.OrdinalIgnoreCase)) { lblConflict.Text = string.Format(Strings.CalendarWithNameAlreadyExistsMessage, name); return; }
            // The new calendar's table cell gets the table's name, then the data is rebuilt with
            // the name appended and rebound to the grid.
            timeUnits[0].SetCalendarColumn(name, Table!.Name);
            builder.BuildVGridData(state, names.Append(name).ToList(), timeUnits, vmByUnit);
            grid.DataSource = state.CalendarData;
            // Apply creates the calendar in the model; with no unit columns set yet, it maps no
            // units.
            Apply(name);
        }

        /// <summary>Checks every mapped unit of the calendar in the record; each conflict is kept for its cell.</summary>
        private void Validate(int record)
        {
            var calendarName = (string)state.CalendarData.Rows[record][state.CalendarRow.Properties.FieldName];
            // The record's old conflicts are cleared first, so a cell that was fixed loses its
            // mark.
            foreach (var key in conflicts.Keys.Where(k => k.Record == record).ToList()) conflicts.Remove(key);
            // Only fields tied to a time unit are checked; units with no column in this calendar
            // are skipped below.
            foreach (var (field, unit) in state.FieldToUnit.Where(f => f.Value.HasValue).Select(f => (f.Key, f.Value!.Value)))
            {
                var column = vmByUnit[unit].GetCalendarColumn(calendarName);
                if (string.IsNullOrEmpty(column)) continue;
                // The checks run in order and stop at the first message: parents mapped, then
                // category across calendars, then sort-by clashes, so a cell holds at most one
                // conflict.
                var message = validation.ValidateTimeUnitDependency(calendarName, unit, state, record)
                    ?? validation.ValidateCrossCalendarCategoryConsistency(calendarName, unit, column, record, state, timeUnits)
                    ?? validation.ValidateSortByColumnConflict(calendarName, unit, column, Table!.Name, timeUnits, SortByColumnName);
                if (message != null) conflicts[(field, record)] = message;
            }
            // Repaints so RecordCellStyle shows the new set of marked cells.
            grid.Invalidate();
        }

        /// <summary>
        /// Finds the sort-by column's name by exact table and column names; null when either is
        /// missing or no sort-by is set.
        /// </summary>
        private string? SortByColumnName(string tableName, string columnName)
            => Table!.Model.Tables.FirstOrDefault(t => t.Name == tableName)?.Columns.FirstOrDefault(c => c.Name == columnName)?.SortByColumn?.Name;

        private void ShowFocusedCell()
        {
            var row = grid.FocusedRow;
            var record = grid.FocusedRecord;
            // False when CalendarData is null, since comparing with a null count is false.
            var inRange = record >= 0 && record < state.CalendarData?.Rows.Count;
            lblCalendarValue.Text = inRange ? state.CalendarData!.Rows[record][state.CalendarRow.Properties.FieldName] as string : DesignerStrings.MultiCalendarManagerView_lblCalendarValue_Text;
            lblTimeUnitValue.Text = row?.Properties.Caption ?? DesignerStrings.MultiCalendarManagerView_lblTimeUnitValue_Text;
            // The focused cell's text when it is non-empty; otherwise the placeholder text.
            lblPrimaryValue.Text = (row == null || !inRange ? null : grid.GetCellValue(row, record) as string) is { Length: > 0 } column ? column : DesignerStrings.MultiCalendarManagerView_lblPrimaryValue_Text;
            // A conflict on the focused cell is shown with the warning prefix; otherwise every
            // distinct conflict message, one per line, or nothing when there are none.
            lblConflict.Text = row != null && conflicts.TryGetValue((row.Properties.FieldName, record), out var message)
                ? Strings.TimeUnitConflictWarningPrefix + " " + message
                : string.Join(Environment.NewLine, conflicts.Values.Distinct());
        }

        /// <summary>Writes a calendar of the grid to the table (created when new): one undo step.</summary>
        private void Apply(string name)
        {
            var handler = Table!.Handler;
            // BeginUpdate and EndUpdate on the model handler group every change below into one
            // undo step; finally closes the group even if a change throws.
            handler.BeginUpdate(Strings.CalendarChangesUndoAction);
            try
            {
                // Found by exact name, or created on the table when missing, as for a calendar
                // just added.
                var calendar = Table.Calendars.FirstOrDefault(c => c.Name == name) ?? Calendar.CreateNew(Table, name);
                foreach (var (unit, vm) in vmByUnit.Select(p => (p.Key, p.Value)))
                {
                    var column = vm.GetCalendarColumn(name);
                    // An empty cell removes the unit; a column name the table lacks leaves the
                    // unit as it was.
                    if (string.IsNullOrEmpty(column)) calendar.RemoveTimeUnit(unit);
                    else if (Table.Columns.FirstOrDefault(c => c.Name == column) is { } primary) calendar.AddTimeUnit(unit, primary);
                }
            }
            finally
            {
                handler.EndUpdate();
            }
        }
    }
}
