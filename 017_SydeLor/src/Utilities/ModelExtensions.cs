/*
 * Flattens a tabular model's tables into measure and column sequences that are evaluated lazily on
 * enumeration. The column queries leave out RowNumber columns, and the numeric split uses
 * IsDateOrNumeric, so date columns fall under NumericColumns.
 */
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Ast;
using Microsoft.AnalysisServices.Tabular;

namespace SydeLor.Utilities
{
    public static class ModelExtensions
    {
        public static IEnumerable<Measure> Measures(this Model model)
        {
            return model.Tables.SelectMany(t => t.Measures);
        }

        public static IEnumerable<Column> Columns(this Model model)
        {
            return model.Tables.SelectMany(t => t.Columns).Where(c => c.Type != ColumnType.RowNumber);
        }

        public static IEnumerable<Column> NumericColumns(this Model model)
        {
            // NumericColumns and NonNumericColumns split the same set as Columns, so each
            // non-RowNumber column lands in exactly one of them.
            return model.Tables.SelectMany(t => t.Columns).Where(c => c.Type != ColumnType.RowNumber && c.DataType.IsDateOrNumeric());
        }

        public static IEnumerable<Column> NonNumericColumns(this Model model)
        {
            return model.Tables.SelectMany(t => t.Columns).Where(c => c.Type != ColumnType.RowNumber && !c.DataType.IsDateOrNumeric());
        }
    }
}
