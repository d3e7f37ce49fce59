using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraEditors.Repository;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.UI.Views.MultiCalendarManager.Models;
using WelriTia.UI.Views.MultiCalendarManager.Services;
using WelriTia.UI.Views.MultiCalendarManager.State;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The multi-calendar manager's grid: the builder lays out the table row and the time unit rows,
/// then fills one data row per calendar (plus the "add calendar" row) from the view models.
/// </summary>
public class CalendarGridTests
{
    [Fact]
    public void Builder_fills_one_row_per_calendar_with_its_mapped_columns()
    {
        var builder = new VGridBuilderService();
        var state = new VGridState();
        builder.BuildVGridRows(state, new RepositoryItemTextEdit(), new RepositoryItemComboBox(), new RepositoryItemComboBox());

        var yearRow = state.LeafRowsByUnit[TimeUnit.Year];
        var table = new TimeUnitRowViewModel { TimeUnitDisplay = "Table" };
        table.SetCalendarColumn("Gregorian", "Date");
        var year = new TimeUnitRowViewModel { TimeUnit = TimeUnit.Year, TimeUnitDisplay = yearRow.Properties.Caption };
        year.SetCalendarColumn("Gregorian", "Year");
        year.SetCalendarColumn("Fiscal", "Fiscal Year");
        builder.BuildVGridData(state, new List<string> { "Gregorian", "Fiscal" }, new BindingList<TimeUnitRowViewModel> { table, year },
            new Dictionary<TimeUnit, TimeUnitRowViewModel> { [TimeUnit.Year] = year });

        Assert.Equal(15, state.LeafRowsByUnit.Count);
        Assert.Equal(TimeUnit.Year, state.FieldToUnit[yearRow.Properties.FieldName]);
        var rows = state.CalendarData.Rows.Cast<System.Data.DataRow>().ToList();
        Assert.Equal(new object[] { "Gregorian", "Fiscal", "AddCalendarPlaceholder" }, rows.Select(r => r["__CalendarName"]));
        Assert.Equal(new object[] { "Year", "Fiscal Year", "" }, rows.Select(r => r[yearRow.Properties.FieldName]));
        Assert.Equal(new object[] { "Date", "", "" }, rows.Select(r => r["__Table"]));
        Assert.Equal(new object[] { false, false, true }, rows.Select(r => r["__IsAddSentinel"]));
    }
}
