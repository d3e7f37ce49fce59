/*
 * Builds the layout and the bound data of a vertical grid in which each calendar is one record and
 * each time unit is one row. BuildVGridRows has to run first: it resets the shared VGridState,
 * creates a new DataTable with a string column for each header and leaf row, creates the
 * EditorRows, and records which field maps to which TimeUnit. BuildVGridData then fills that table
 * with one record per calendar name from the row view models and appends an add-calendar sentinel
 * record. Row field names and table column names both come from GetFieldKey, so they line up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using DataColumn = System.Data.DataColumn;
using System.Text;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Rows;
using WelriTia.TOMWrapper;
using WelriTia.UI.Views.MultiCalendarManager.Interfaces;
using WelriTia.UI.Views.MultiCalendarManager.Models;
using WelriTia.UI.Views.MultiCalendarManager.State;

namespace WelriTia.UI.Views.MultiCalendarManager.Services
{
    /// <summary>
    /// Service for building VGrid rows and underlying data table structure.
    /// </summary>
    public class VGridBuilderService : IVGridBuilderService
    {
        // Data field constants
        private const string FieldCalendar = "__CalendarName";
        /// <summary>
        /// Fixed field of the table row, separate from the "F_" keys, so no caption can produce it.
        /// </summary>
        private const string FieldTable = "__Table";
        private const string BlankCaption = " ";

        #region Public Methods

        /// <summary>
        /// Builds VGrid rows from time unit data source.
        /// </summary>
        public void BuildVGridRows(
            VGridState state,
            RepositoryItemTextEdit repoCalendarName,
            RepositoryItemComboBox repoTable,
            RepositoryItemComboBox repoColumn)
        {
            // Clear existing rows
            state.ParentRows.Clear();
            // State is cleared before rebuilding so a second call does not keep rows or mappings
            // from the first. CalendarData is replaced, not cleared, so anything still bound to
            // the old table keeps the old one.
            state.LeafRowsByUnit.Clear();
            state.FieldToUnit.Clear();
            state.HeaderRows.Clear();

            // Initialize DataTable for binding
            state.CalendarData = new DataTable("Calendars");
            state.CalendarData.Columns.Add(FieldCalendar, typeof(string));
            state.CalendarData.Columns.Add(FieldTable, typeof(string));
            // Defaults to false, so ordinary calendar records never have to set it; only the
            // sentinel record sets it to true.
            state.CalendarData.Columns.Add(new DataColumn("__IsAddSentinel", typeof(bool)) { DefaultValue = false });

            // Build calendar row
            state.CalendarRow = new EditorRow
            {
                Name = "CalendarRow",
                Properties =
                {
                    Caption = BlankCaption,
                    FieldName = FieldCalendar,
                    RowEdit = repoCalendarName
                }
            };

            // Build Table row (primary column)
            state.TableRow = CreateLeafRow(state, Resources.Strings.Table, null, isTable: true,
                repoTable, repoColumn);

            // Build time unit rows
            CreateTimeUnitRows(state, repoTable, repoColumn);

            // Build "Time-Related Columns" summary row
            state.CalendarData.Columns.Add("__TimeRelatedColumns", typeof(string));
            // This column is added after all the time-unit columns, so it comes last in the table.
            // The row is read-only and carries a plain string tag rather than a TimeUnitRowTag.
            state.TimeRelatedColumnsRow = new EditorRow
            {
                Name = "TimeRelatedColumnsRow",
                Properties =
                {
                    Caption = Resources.Strings.TimeRelatedColumnsRowCaption,
                    FieldName = "__TimeRelatedColumns",
                    ReadOnly = true
                },
                Tag = "TIME_RELATED_COLUMNS_ROW"
            };
            // A null entry in FieldToUnit marks a field that is not a time unit: the table row,
            // the header rows and this summary row.
            state.FieldToUnit["__TimeRelatedColumns"] = null;
        }

        /// <summary>
        /// Builds VGrid data from ViewModels.
        /// </summary>
        public void BuildVGridData(
            VGridState state,
            List<string> calendarNames,
            BindingList<TimeUnitRowViewModel> timeUnitDataSource,
            Dictionary<TimeUnit, TimeUnitRowViewModel> vmByUnit)
        {
            // Does nothing if BuildVGridRows has not yet created the table.
            if (state?.CalendarData == null)
                return;

            // Clear existing data
            state.CalendarData.Rows.Clear();

            // Add data rows for each calendar
            foreach (var calName in calendarNames)
            {
                var newRow = state.CalendarData.NewRow();
                newRow[FieldCalendar] = calName;

                // Table column (single value for all rows, from __Table)
                var tableVm = timeUnitDataSource.FirstOrDefault(r => r.IsTableRow);
                // The table row is the view model without a TimeUnit. Its per-calendar value fills
                // __Table, and a missing model or mapping becomes "".
                newRow[FieldTable] = tableVm?.GetCalendarColumn(calName) ?? "";

                // Time unit columns
                foreach (var kvp in state.LeafRowsByUnit)
                {
                    var unit = kvp.Key;
                    if (vmByUnit.TryGetValue(unit, out var vm))
                    {
                        var columnName = vm.GetCalendarColumn(calName) ?? "";
                        // The key is built from the view model's display text, not from the row
                        // caption. The cell is written only when that key names an existing
                        // column; otherwise it stays DBNull.
                        var fieldKey = GetFieldKey(vm.TimeUnitDisplay);
                        if (state.CalendarData.Columns.Contains(fieldKey))
                        {
                            newRow[fieldKey] = columnName;
                        }
                    }
                }

                // Header rows (empty, just cache)
                foreach (var headerFieldName in state.HeaderRows.Values)
                {
                    // Header cells have no data of their own; they are set to "" only so they are
                    // not DBNull.
                    if (state.CalendarData.Columns.Contains(headerFieldName))
                    {
                        newRow[headerFieldName] = "";
                    }
                }

                // Time-Related Columns row
                newRow["__TimeRelatedColumns"] = "";

                state.CalendarData.Rows.Add(newRow);
            }

            // Add sentinel row for "Add Calendar" option
            var sentinelRow = state.CalendarData.NewRow();
            // The sentinel record shows the add-calendar placeholder text and has its flag set to
            // true. Every other column is set to "" in the loop below, so none stays DBNull.
            sentinelRow[FieldCalendar] = Resources.Strings.AddCalendarPlaceholder;
            sentinelRow[FieldTable] = "";
            sentinelRow["__IsAddSentinel"] = true;
            // Empty for all other columns
            foreach (DataColumn dc in state.CalendarData.Columns)
            {
                if (dc.ColumnName != FieldCalendar &&
                    dc.ColumnName != FieldTable &&
                    dc.ColumnName != "__IsAddSentinel")
                {
                    sentinelRow[dc.ColumnName] = "";
                }
            }
            state.CalendarData.Rows.Add(sentinelRow);

            // Marks every record as Unchanged, so only later edits count as changes in the table.
            state.CalendarData.AcceptChanges();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Prefixes "F_" and turns each character that is not a letter, digit or underscore into
        /// "_". For example, "Week of Year" becomes "F_Week_of_Year". Distinct captions can
        /// collide: "Week-of Year" also gives "F_Week_of_Year". Because table column names must be
        /// unique, Columns.Add throws on such a collision. An empty caption gives "F_".
        /// </summary>
        [Localizable(false)]
        public string GetFieldKey(string caption)
        {
            var sb = new StringBuilder("F_");
            foreach (var ch in caption)
                sb.Append(char.IsLetterOrDigit(ch) || ch == '_' ? ch : '_');
            return sb.ToString();
        }

        /// <summary>
        /// Creates time unit rows with proper hierarchy.
        /// </summary>
        private void CreateTimeUnitRows(
            VGridState state,
            RepositoryItemComboBox repoTable,
            RepositoryItemComboBox repoColumn)
        {
            // Year group header
            CreateHeaderRow(state, Resources.Strings.TimeUnitYear);

            // Year -> Quarter -> Month -> Date hierarchy
            var yearRow = CreateLeafRow(state, Resources.Strings.TimeUnitYear, TimeUnit.Year,
                false, repoTable, repoColumn, isComplete: true);
            // CreateLeafRow only records mappings, so each time-unit row needs its matching column
            // added here. Otherwise BuildVGridData's Contains check skips that cell. The order of
            // these calls decides the table's column order, with each header column ahead of its
            // group. Units named X-of-Y are built as not complete; Year, Quarter, Month, Week and
            // Date are built as complete.
            state.CalendarData.Columns.Add(yearRow.Properties.FieldName, typeof(string));

            // Quarter group header
            CreateHeaderRow(state, Resources.Strings.TimeUnitQuarter);

            var quarterRow = CreateLeafRow(state, Resources.Strings.TimeUnitQuarter, TimeUnit.Quarter,
                false, repoTable, repoColumn, isComplete: true);
            state.CalendarData.Columns.Add(quarterRow.Properties.FieldName, typeof(string));
            var quarterOfYearRow = CreateLeafRow(state, Resources.Strings.TimeUnitQuarterOfYear, TimeUnit.QuarterOfYear,
                false, repoTable, repoColumn, isComplete: false);
            state.CalendarData.Columns.Add(quarterOfYearRow.Properties.FieldName, typeof(string));

            // Month group header
            CreateHeaderRow(state, Resources.Strings.TimeUnitMonth);

            var monthRow = CreateLeafRow(state, Resources.Strings.TimeUnitMonth, TimeUnit.Month,
                false, repoTable, repoColumn, isComplete: true);
            state.CalendarData.Columns.Add(monthRow.Properties.FieldName, typeof(string));
            var monthOfYearRow = CreateLeafRow(state, Resources.Strings.TimeUnitMonthOfYear, TimeUnit.MonthOfYear,
                false, repoTable, repoColumn, isComplete: false);
            var monthOfQuarterRow = CreateLeafRow(state, Resources.Strings.TimeUnitMonthOfQuarter, TimeUnit.MonthOfQuarter,
                false, repoTable, repoColumn, isComplete: false);
            state.CalendarData.Columns.Add(monthOfYearRow.Properties.FieldName, typeof(string));
            state.CalendarData.Columns.Add(monthOfQuarterRow.Properties.FieldName, typeof(string));

            // Week group header
            CreateHeaderRow(state, Resources.Strings.TimeUnitWeek);

            var weekRow = CreateLeafRow(state, Resources.Strings.TimeUnitWeek, TimeUnit.Week,
                false, repoTable, repoColumn, isComplete: true);
            state.CalendarData.Columns.Add(weekRow.Properties.FieldName, typeof(string));
            var weekOfYearRow = CreateLeafRow(state, Resources.Strings.TimeUnitWeekOfYear, TimeUnit.WeekOfYear,
                false, repoTable, repoColumn, isComplete: false);
            var weekOfQuarterRow = CreateLeafRow(state, Resources.Strings.TimeUnitWeekOfQuarter, TimeUnit.WeekOfQuarter,
                false, repoTable, repoColumn, isComplete: false);
            var weekOfMonthRow = CreateLeafRow(state, Resources.Strings.TimeUnitWeekOfMonth, TimeUnit.WeekOfMonth,
                false, repoTable, repoColumn, isComplete: false);
            state.CalendarData.Columns.Add(weekOfYearRow.Properties.FieldName, typeof(string));
            state.CalendarData.Columns.Add(weekOfQuarterRow.Properties.FieldName, typeof(string));
            state.CalendarData.Columns.Add(weekOfMonthRow.Properties.FieldName, typeof(string));

            // Day group header
            CreateHeaderRow(state, Resources.Strings.DayHeaderCaption);

            // The Day group header uses a different caption from the Date leaf row, so their field
            // keys differ.
            var dateRow = CreateLeafRow(state, Resources.Strings.TimeUnitDate, TimeUnit.Date,
                false, repoTable, repoColumn, isComplete: true);
            state.CalendarData.Columns.Add(dateRow.Properties.FieldName, typeof(string));
            var dayOfYearRow = CreateLeafRow(state, Resources.Strings.TimeUnitDayOfYear, TimeUnit.DayOfYear,
                false, repoTable, repoColumn, isComplete: false);
            var dayOfQuarterRow = CreateLeafRow(state, Resources.Strings.TimeUnitDayOfQuarter, TimeUnit.DayOfQuarter,
                false, repoTable, repoColumn, isComplete: false);
            var dayOfMonthRow = CreateLeafRow(state, Resources.Strings.TimeUnitDayOfMonth, TimeUnit.DayOfMonth,
                false, repoTable, repoColumn, isComplete: false);
            var dayOfWeekRow = CreateLeafRow(state, Resources.Strings.TimeUnitDayOfWeek, TimeUnit.DayOfWeek,
                false, repoTable, repoColumn, isComplete: false);
            state.CalendarData.Columns.Add(dayOfYearRow.Properties.FieldName, typeof(string));
            state.CalendarData.Columns.Add(dayOfQuarterRow.Properties.FieldName, typeof(string));
            state.CalendarData.Columns.Add(dayOfMonthRow.Properties.FieldName, typeof(string));
            state.CalendarData.Columns.Add(dayOfWeekRow.Properties.FieldName, typeof(string));
        }

        /// <summary>
        /// Creates a header/category row for grouping.
        /// </summary>
        private void CreateHeaderRow(VGridState state, string headerCaption)
        {
            // The "Header_" prefix keeps a header key apart from the leaf key for the same
            // caption. For example, "Year" gives "F_Header_Year" for the header and "F_Year" for
            // the leaf row.
            var fieldName = GetFieldKey("Header_" + headerCaption);
            state.CalendarData.Columns.Add(fieldName, typeof(string));
            // HeaderRows maps the caption to the field name. BuildVGridData uses these field names
            // to blank the header cells.
            state.HeaderRows[headerCaption] = fieldName;
            state.FieldToUnit[fieldName] = null;
        }

        /// <summary>
        /// Creates a leaf row with editable cells (TimeUnit or Table).
        /// </summary>
        private EditorRow CreateLeafRow(
            VGridState state,
            string caption,
            TimeUnit? unit,
            bool isTable,
            RepositoryItemComboBox repoTable,
            RepositoryItemComboBox repoColumn,
            bool isComplete = false)
        {
            // The table row uses the fixed __Table field; every other row derives its field from
            // the caption.
            var fieldName = isTable ? FieldTable : GetFieldKey(caption);

            var row = new EditorRow
            {
                Name = "row_" + caption.Replace(" ", string.Empty),
                Properties =
                {
                    Caption = caption,
                    RowEdit = isTable ? repoTable : repoColumn,
                    FieldName = fieldName
                },
                Tag = unit
            };

            // Replaces the raw unit set in the initializer with a tag object. The table row's tag
            // has no unit and always counts as complete.
            row.Tag = isTable
                ? new TimeUnitRowTag { Unit = null, IsComplete = true }
                : new TimeUnitRowTag { Unit = unit, IsComplete = isComplete };

            if (isTable)
            {
                state.FieldToUnit[fieldName] = null;
            }
            else
            {
                state.FieldToUnit[fieldName] = unit;
            }

            // Only time-unit rows go into LeafRowsByUnit, which is what BuildVGridData walks. A
            // repeated unit overwrites the earlier row.
            if (unit.HasValue)
            {
                state.LeafRowsByUnit[unit.Value] = row;
            }

            return row;
        }

        #endregion
    }
}
