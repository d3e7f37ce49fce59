using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraEditors.Repository;
using WelriTia.TOMWrapper;
using WelriTia.UI.Views.MultiCalendarManager.Models;
using WelriTia.UI.Views.MultiCalendarManager.State;

namespace WelriTia.UI.Views.MultiCalendarManager.Interfaces
{
    /// <summary>
    /// Service for building VGrid rows from time unit data
    /// </summary>
    public interface IVGridBuilderService
    {
        /// <summary>
        /// Build VGrid rows structure (row definitions and hierarchy)
        /// </summary>
        void BuildVGridRows(
            VGridState state,
            RepositoryItemTextEdit repoCalendarName,
            RepositoryItemComboBox repoTable,
            RepositoryItemComboBox repoColumn);

        /// <summary>
        /// Populate VGrid with data from ViewModels
        /// </summary>
        void BuildVGridData(
            VGridState state,
            List<string> calendarNames,
            BindingList<TimeUnitRowViewModel> timeUnitDataSource,
            Dictionary<TimeUnit, TimeUnitRowViewModel> vmByUnit);

        /// <summary>
        /// Generate a VGrid field key from a display caption
        /// </summary>
        string GetFieldKey(string caption);
    }
}
