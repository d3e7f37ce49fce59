using System.Collections.Generic;
using System.Linq;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace WelriTia.UI.DxExtensions
{
    /// <summary>
    /// A grid's layout saved before its columns are rebuilt (a query run again, a preview refreshed):
    /// each column's width and position, its sorting, and the grid's filter. Restoring matches columns by
    /// field name; sorting and filtering, and the column order, come back only when asked for.
    /// </summary>
    internal class GridSettings
    {
        private record ColumnSettings(string FieldName, int Width, int VisibleIndex, ColumnSortOrder SortOrder, int SortIndex);

        private readonly List<ColumnSettings> columns;
        private readonly string filter;

        private GridSettings(List<ColumnSettings> columns, string filter)
        {
            this.columns = columns;
            this.filter = filter;
        }

        public static GridSettings SaveGridSettings(GridView view) => new(
            view.Columns.Cast<GridColumn>().Select(c => new ColumnSettings(c.FieldName, c.Width, c.VisibleIndex, c.SortOrder, c.SortIndex)).ToList(),
            view.ActiveFilterString);

        public void RestoreGridSettings(GridView view, bool restoreSortingAndFiltering = true, bool restoreColumnOrder = false)
        {
            foreach (var saved in columns)
            {
                var column = view.Columns.Cast<GridColumn>().FirstOrDefault(c => c.FieldName == saved.FieldName);
                if (column == null) continue;
                column.Width = saved.Width;
                if (restoreColumnOrder) column.VisibleIndex = saved.VisibleIndex;
                if (restoreSortingAndFiltering)
                {
                    column.SortIndex = saved.SortIndex;
                    column.SortOrder = saved.SortOrder;
                }
            }
            if (restoreSortingAndFiltering) view.ActiveFilterString = filter;
        }
    }

    /// <summary>A click on a column header of a cell-selecting grid selects the whole column.</summary>
    internal static class GridViewColumnSelectionHelper
    {
        public static void SetupColumnSelection(GridView view)
        {
            view.MouseDown += (_, e) =>
            {
                var hit = view.CalcHitInfo(e.Location);
                if (!hit.InColumn || hit.Column == null) return;
                view.ClearSelection();
                for (var row = 0; row < view.RowCount; row++) view.SelectCell(row, hit.Column);
            };
        }
    }
}
