/*
 * Holds, for one grid row, which column each calendar maps to. Calendar names are matched
 * case-insensitively, so "Fiscal" and "fiscal" are the same entry. Every set or clear raises
 * PropertyChanged named "Calendar_" plus the calendar name. A row with no TimeUnit stands for the
 * table row.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views.MultiCalendarManager.Models
{
    /// <summary>
    /// ViewModel for a time unit row in the VGrid (uses Dictionary for calendar columns)
    /// </summary>
    public class TimeUnitRowViewModel : INotifyPropertyChanged
    {
        private readonly Dictionary<string, string> _calendarColumns = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        public TimeUnit? TimeUnit { get; set; }
        public string TimeUnitDisplay { get; set; }

        // Group metadata
        public string GroupName { get; set; }
        public int GroupSortOrder { get; set; }

        // Computed property
        public bool IsTableRow => !TimeUnit.HasValue;

        // Calendar column API
        public string GetCalendarColumn(string calendarName)
        {
            // An unmapped calendar yields null, which callers turn into an empty cell.
            return _calendarColumns.GetValueOrDefault(calendarName);
        }

        public void SetCalendarColumn(string calendarName, string columnName)
        {
            // A null or empty column name removes the entry, so GetCalendarNames lists only
            // calendars that are actually mapped.
            if (string.IsNullOrEmpty(columnName))
                _calendarColumns.Remove(calendarName);
            else
                _calendarColumns[calendarName] = columnName;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs($"Calendar_{calendarName}"));
        }

        public IEnumerable<string> GetCalendarNames() => _calendarColumns.Keys;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
