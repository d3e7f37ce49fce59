/*
 * Binds a DataTable to a DevExpress GridView and rebuilds its columns from the table's schema. The
 * existing filters, grouping and sorting are cleared first. Column widths are then fitted to
 * content under a temporary cap. All of this runs inside one BeginUpdate/EndUpdate pair, so the
 * grid repaints once.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace WelriTia.UI.Views;

public static class DaxQueryViewHelpers
{
    /// <summary>
    /// Configures the columns of a GridView based on the data of the specified DataTable.
    /// </summary>
    /// <param name="view">The GridView to configure.</param>
    /// <param name="dataTable">The DataTable containing the data source and column information.</param>
    [Localizable(false)]
    public static void AssignColumns(this GridView view, DataTable dataTable, bool showBrackets = true)
    {
        view.BeginUpdate();

        view.ClearColumnsFilter();
        view.ClearGrouping();
        view.ClearSorting();

        view.GridControl.DataSource = dataTable;

        view.PopulateColumns(dataTable);

        foreach (GridColumn column in view.Columns)
        {
            // Columns typed as object can hold values of mixed types, so filtering and sorting
            // compare the displayed text instead of the raw values.
            if (dataTable.Columns[column.FieldName].DataType == typeof(object))
            {
                column.FilterMode = ColumnFilterMode.DisplayText;
                column.SortMode = ColumnSortMode.DisplayText;
            }

            // With brackets hidden, a field named "[Sales]" gets the caption "Sales"; a name
            // bracketed on only one side keeps its full text.
            if (!showBrackets && column.FieldName.StartsWith("[") && column.FieldName.EndsWith("]"))
            {
                column.Caption = column.FieldName[1..^1];
            }
            else
            {
                column.Caption = column.FieldName;
            }

            // BestFitColumns stops at this 600-pixel cap, and the later loop resets MaxWidth to 0
            // so that users can still widen columns by hand.
            column.MaxWidth = 600;
        }

        view.BestFitColumns();

        foreach (GridColumn column in view.Columns)
        {
            column.MaxWidth = 0;
        }

        view.EndUpdate();
    }
}
