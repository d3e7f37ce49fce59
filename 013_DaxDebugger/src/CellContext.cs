/*
 * Captures one cell of a query result: the name of the cell's column together with the value of
 * every column in that same row, keyed by column name.
 */
using System.Collections.Immutable;
using System.Data;
using System.Linq;

namespace Dax.Debugger
{
    // The row/column context of a measure
    class CellContext
    {
        public string? Current { get; }
        public ImmutableDictionary<string, object> RowValues { get; }

        public CellContext(string? current, ImmutableDictionary<string, object> rowValues)
        {
            Current = current;
            RowValues = rowValues;
        }

        public static CellContext CreateFromDataTable(DataTable dataTable, int rowNumber, string columnName)
            => new(
                columnName, 
                dataTable.Columns.OfType<DataColumn>().ToImmutableDictionary(c => c.ColumnName, c => dataTable.Rows[rowNumber][c])
                );

        /// <summary>
        /// Turns the column index into its name and uses the name-based overload.
        /// </summary>
        public static CellContext CreateFromDataTable(DataTable dataTable, int rowNumber, int columnNumber)
            => CreateFromDataTable(dataTable, rowNumber, dataTable.Columns[columnNumber].ColumnName);
    }
}
