/*
 * Declares the calendar mapping checks of the multi-calendar manager, with nullable annotations
 * enabled. Each Validate method returns a nullable string and reads the shared VGridState at a
 * record index, or scans the time unit rows.
 */
#nullable enable
using System.Collections.Generic;
using System.ComponentModel;
using WelriTia.TOMWrapper;
using WelriTia.UI.Views.MultiCalendarManager.Models;
using WelriTia.UI.Views.MultiCalendarManager.State;

namespace WelriTia.UI.Views.MultiCalendarManager.Interfaces
{
  public interface ICalendarValidationService
  {
    string? ValidateTimeUnitDependency(string calendarName, TimeUnit unit, VGridState vGridState, int recordIndex);
    string? ValidateCrossCalendarCategoryConsistency(string currentCalendarName, TimeUnit currentUnit, string columnName, int recordIndex, VGridState vGridState, BindingList<TimeUnitRowViewModel> timeUnitDataSource);
    /// <summary>
    /// getSortByColumnName is a lookup supplied by the caller that takes two strings and returns a
    /// nullable string. currentPrimaryColumn may be null.
    /// </summary>
    string? ValidateSortByColumnConflict(string calendarName, TimeUnit currentUnit, string? currentPrimaryColumn, string tableName, IEnumerable<TimeUnitRowViewModel> timeUnitDataSource, System.Func<string, string, string?> getSortByColumnName);
    /// <summary>
    /// The nullable return allows a unit to have no category name.
    /// </summary>
    string? DetermineCategoryName(TimeUnit unit);
  }
}
