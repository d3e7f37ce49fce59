/*
 * Tests the multi-calendar manager's grid. The first test runs the row builder directly, feeds it
 * view models for two calendars and inspects the data table behind the grid. The second opens a
 * date table from a model file in a query window and edits grid cells in the calendar editor. It
 * then watches a conflict come and go and saves the mappings back to the file.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid;
using Microsoft.AnalysisServices.Tabular;
using WelriTia;
using WelriTia.Shared.Services;
using WelriTia.UI.Services;
using WelriTia.UI.Views;
using WelriTia.UI.Views.MultiCalendarManager;
using WelriTia.UI.Views.MultiCalendarManager.Models;
using WelriTia.UI.Views.MultiCalendarManager.Services;
using WelriTia.UI.Views.MultiCalendarManager.State;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The multi-calendar manager's grid: the builder lays out the table row and the time unit rows,
/// then fills one data row per calendar (plus the "add calendar" row) from the view models.
/// </summary>
[Collection(ProgramServices.Name)]
public class CalendarGridTests
{
    [Fact]
    public void Builder_fills_one_row_per_calendar_with_its_mapped_columns()
    {
        var builder = new VGridBuilderService();
        var state = new VGridState();
        // The rows are built first; the year row's caption and field name are taken from this
        // result below.
        builder.BuildVGridRows(state, new RepositoryItemTextEdit(), new RepositoryItemComboBox(), new RepositoryItemComboBox());

        var yearRow = state.LeafRowsByUnit[TimeUnit.Year];
        // The row displayed as "Table" fills the __Table column rather than a time-unit field:
        // Gregorian gets Date, and Fiscal, with nothing set, gets an empty string.
        var table = new TimeUnitRowViewModel { TimeUnitDisplay = "Table" };
        table.SetCalendarColumn("Gregorian", "Date");
        var year = new TimeUnitRowViewModel { TimeUnit = TimeUnit.Year, TimeUnitDisplay = yearRow.Properties.Caption };
        year.SetCalendarColumn("Gregorian", "Year");
        year.SetCalendarColumn("Fiscal", "Fiscal Year");
        builder.BuildVGridData(state, new List<string> { "Gregorian", "Fiscal" }, new BindingList<TimeUnitRowViewModel> { table, year },
            new Dictionary<TimeUnit, TimeUnitRowViewModel> { [TimeUnit.Year] = year });

        // The state holds fifteen time-unit leaf rows, however many view models were given.
        Assert.Equal(15, state.LeafRowsByUnit.Count);
        Assert.Equal(TimeUnit.Year, state.FieldToUnit[yearRow.Properties.FieldName]);
        var rows = state.CalendarData.Rows.Cast<System.Data.DataRow>().ToList();
        // Each calendar becomes one data row in the order given, followed by the add-calendar
        // sentinel row, whose mapped fields are empty strings and whose __IsAddSentinel is true.
        Assert.Equal(new object[] { "Gregorian", "Fiscal", "AddCalendarPlaceholder" }, rows.Select(r => r["__CalendarName"]));
        Assert.Equal(new object[] { "Year", "Fiscal Year", "" }, rows.Select(r => r[yearRow.Properties.FieldName]));
        Assert.Equal(new object[] { "Date", "", "" }, rows.Select(r => r["__Table"]));
        Assert.Equal(new object[] { false, false, true }, rows.Select(r => r["__IsAddSentinel"]));
    }
    [Fact]
    public void Calendar_manager_maps_time_units_of_a_date_table_flags_a_missing_parent_unit_and_the_model_saves_them()
    {
        using var window = new DaxQueryTests.QueryWindow();
        // The model file is written into the window's server folder and then opened by name as a
        // database.
        File.WriteAllText(Path.Combine(window.Folder, "server", "Cal.bim"), """
            {"name":"Cal","compatibilityLevel":1701,"model":{"tables":[{"name":"Date","columns":[
              {"name":"Date","dataType":"dateTime","sourceColumn":"Date"},{"name":"Year","dataType":"int64","sourceColumn":"Year"},
              {"name":"Month","dataType":"string","sourceColumn":"Month"}]}]}}
            """);
        window.Dialog.Database = "Cal";
        Program.DI<IModelManagerService>().OpenFromDB();
        var table = Program.DI<IModelHandlerProvider>().ModelHandler.Model.Tables["Date"];
        ((TabularExplorerView)Program.DI<WelriTia.UI.Utils.IToolViewManager>()[WelriTia.UI.Utils.ToolViewType.TabularExplorer].View).GoTo(table, null);
        // The explorer's context menu item.
        window.Main.BarManager.Items.Cast<BarItem>().First(i => i.Name == "OpenCalendarEditor").PerformClick();
        // Pumping lets the command posted by the click open the editor document.
        DaxQueryTests.QueryWindow.Pump();
        var view = Assert.IsType<MultiCalendarManagerView>(window.Views.CurrentDocument);
        var grid = (VGridControl)typeof(MultiCalendarManagerView).GetField("grid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
        // Focuses the first record and the given row, then opens, writes, posts and closes the
        // editor, as a user's cell edit would.
        void Edit(int row, string value)
        {
            (grid.FocusedRecord, grid.FocusedRow) = (0, grid.Rows[row]);
            grid.ShowEditor();
            grid.ActiveEditor.Text = value;
            grid.PostEditor();
            grid.CloseEditor();
        }

        Edit(0, "Gregorian");                        // a name in the last record adds a calendar
        Edit(2, "Year");                             // Year
        Edit(7, "Month");                            // Month of Quarter: needs a quarter
        // Month of Quarter mapped without any quarter mapping gives exactly one conflict, keyed by
        // that row's field.
        var conflict = Assert.Single(view.Conflicts);
        Assert.Equal(TimeUnit.MonthOfQuarter, ((TimeUnitRowTag)grid.Rows[7].Tag).Unit);
        Assert.Equal(grid.Rows[7].Properties.FieldName, conflict.Key.Field);
        // Clearing the cell removes the conflict again.
        Edit(7, "");
        Assert.Empty(view.Conflicts);

        Assert.True(window.Click("FileSaveModel"));
        // Only Year is mapped after the save, since the Month entry was cleared.
        var mapping = Assert.Single(table.Calendars["Gregorian"].GetTimeUnits());
        Assert.Equal((TimeUnit.Year, "Year"), (mapping.TimeUnit, mapping.PrimaryColumn.Name));
        // The saved file records the mapping with Year as its primaryColumn.
        Assert.Contains("\"primaryColumn\": \"Year\"", File.ReadAllText(Path.Combine(window.Folder, "server", "Cal.bim")));
    }
}
