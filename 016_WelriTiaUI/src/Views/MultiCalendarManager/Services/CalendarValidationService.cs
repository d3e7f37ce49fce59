/*
 * Each check returns null when it finds no conflict, or a formatted message naming the clash; the
 * grid view runs them in order and keeps the first message. The checks read the grid's state: the
 * current record's cells for parent units, and the time unit row view models, which hold every
 * calendar's column for each unit, for the category and sort-by checks. Column and calendar names
 * are compared ignoring case, and a unit's category comes from the name of its TimeUnit member.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using WelriTia.UI.Resources;
using WelriTia.UI.Views.MultiCalendarManager.Interfaces;
using WelriTia.UI.Views.MultiCalendarManager.Models;
using WelriTia.UI.Views.MultiCalendarManager.State;

namespace WelriTia.UI.Views.MultiCalendarManager.Services
{
    /// <summary>
    /// The checks of the calendar grid: a partial unit needs its parents mapped in the same calendar,
    /// a column keeps one category (year, quarter, month, week, day) across all calendars, and a
    /// unit's column must not sort by a column that another unit of the calendar uses.
    /// </summary>
    public class CalendarValidationService : ICalendarValidationService
    {
        private readonly ITimeUnitMetadataService metadata;

        public CalendarValidationService(ITimeUnitMetadataService metadata) => this.metadata = metadata;

        public string? ValidateTimeUnitDependency(string calendarName, TimeUnit unit, VGridState vGridState, int recordIndex)
        {
            // Each chain is one set of parent units that together satisfy the unit; a unit without
            // chains, or a record outside the data, passes.
            var chains = metadata.GetRequiredParentChains(unit);
            if (chains.Count == 0 || vGridState?.CalendarData == null || recordIndex < 0 || recordIndex >= vGridState.CalendarData.Rows.Count)
                return null;

            var row = vGridState.CalendarData.Rows[recordIndex];
            // The units mapped in this record: fields tied to a unit whose column exists in the
            // data table and whose cell holds non-empty text.
            var mapped = new HashSet<TimeUnit>(vGridState.FieldToUnit
                .Where(f => f.Value.HasValue && row.Table.Columns.Contains(f.Key) && !string.IsNullOrEmpty(row[f.Key] as string))
                .Select(f => f.Value!.Value));
            // One fully mapped chain is enough.
            if (chains.Any(chain => chain.All(mapped.Contains)))
                return null;

            // Puts each chain on its own line as a bullet and its units' display names joined by "
            // + "; two chains give two bullet lines.
            var options = string.Join(Environment.NewLine, chains.Select(chain => "• " + string.Join(" + ", chain.Select(metadata.GetDisplayName))));
            return string.Format(Strings.TimeUnitRequiresOneOfTheFollowingValidationMessage, metadata.GetDisplayName(unit), options);
        }

        public string? ValidateCrossCalendarCategoryConsistency(string currentCalendarName, TimeUnit currentUnit, string columnName, int recordIndex, VGridState vGridState, BindingList<TimeUnitRowViewModel> timeUnitDataSource)
        {
            if (string.IsNullOrEmpty(columnName)) return null;
            var category = DetermineCategoryName(currentUnit);
            // Every unit in every calendar is compared, except the same unit in the current
            // calendar; the first mapping of the same column to a unit of another category gives
            // the message.
            foreach (var vm in timeUnitDataSource.Where(r => !r.IsTableRow))
            {
                foreach (var calendar in vm.GetCalendarNames())
                {
                    if (vm.TimeUnit == currentUnit && string.Equals(calendar, currentCalendarName, StringComparison.OrdinalIgnoreCase)) continue;
                    if (!string.Equals(vm.GetCalendarColumn(calendar), columnName, StringComparison.OrdinalIgnoreCase)) continue;
                    // Units whose names match no category give null, and two nulls count as the
                    // same category.
                    if (DetermineCategoryName(vm.TimeUnit!.Value) != category)
                        return string.Format(Strings.ColumnAssignedToDifferentTimeUnitValidationMessage, columnName, calendar, metadata.GetDisplayName(vm.TimeUnit.Value));
                }
            }
            return null;
        }

        public string? ValidateSortByColumnConflict(string calendarName, TimeUnit currentUnit, string? currentPrimaryColumn, string tableName, IEnumerable<TimeUnitRowViewModel> timeUnitDataSource, Func<string, string, string?> getSortByColumnName)
        {
            if (string.IsNullOrEmpty(currentPrimaryColumn)) return null;
            var sortBy = getSortByColumnName(tableName, currentPrimaryColumn!);
            // Only other units of the same calendar are compared; the table row is left out.
            foreach (var vm in timeUnitDataSource.Where(r => !r.IsTableRow && r.TimeUnit != currentUnit))
            {
                var other = vm.GetCalendarColumn(calendarName);
                if (string.IsNullOrEmpty(other)) continue;
                // This unit's column sorts by a column another unit uses, or the other way round.
                if (string.Equals(other, sortBy, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(getSortByColumnName(tableName, other), currentPrimaryColumn, StringComparison.OrdinalIgnoreCase))
                    return string.Format(Strings.SortByUsedAsPrimary, currentPrimaryColumn, other, metadata.GetDisplayName(vm.TimeUnit!.Value));
            }
            return null;
        }

        /// <summary>
        /// Matches the start of the unit's member name: Year, Quarter, Month or Week give that
        /// category, a name starting with Day or equal to Date gives the day caption, and any other
        /// gives null. The first matching case wins.
        /// </summary>
        public string? DetermineCategoryName(TimeUnit unit)
        {
            switch (unit.ToString())
            {
                case var n when n.StartsWith("Year"): return Strings.TimeUnitYear;
                case var n when n.StartsWith("Quarter"): return Strings.TimeUnitQuarter;
                case var n when n.StartsWith("Month"): return Strings.TimeUnitMonth;
                case var n when n.StartsWith("Week"): return Strings.TimeUnitWeek;
                case var n when n.StartsWith("Day") || n == "Date": return Strings.DayHeaderCaption;
                default: return null;
            }
        }
    }
}
