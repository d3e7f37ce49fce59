/*
 * Declares how the calendar vertical grid is built. BuildVGridRows sets up rows in the shared
 * VGridState using the given editor repository items. BuildVGridData fills that state from
 * calendar names and time unit rows, with the rows also looked up by unit. GetFieldKey maps a
 * caption to a field key.
 */
using DevExpress.XtraEditors.Repository;
using System.Collections.Generic;
using System.ComponentModel;
using WelriTia.TOMWrapper;
using WelriTia.UI.Views.MultiCalendarManager.Models;
using WelriTia.UI.Views.MultiCalendarManager.State;

namespace WelriTia.UI.Views.MultiCalendarManager.Interfaces
{
  public interface IVGridBuilderService
  {
    void BuildVGridRows(VGridState state, RepositoryItemTextEdit repoCalendarName, RepositoryItemComboBox repoTable, RepositoryItemComboBox repoColumn);
    void BuildVGridData(VGridState state, List<string> calendarNames, BindingList<TimeUnitRowViewModel> timeUnitDataSource, Dictionary<TimeUnit, TimeUnitRowViewModel> vmByUnit);
    string GetFieldKey(string caption);
  }
}
