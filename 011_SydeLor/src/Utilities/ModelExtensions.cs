/*
 * Flattens a tabular model's tables into single sequences of measures or columns. Each column
 * query drops RowNumber columns. The numeric and non-numeric queries split the remaining columns
 * using BinaryNodeHelper.IsDateOrNumeric, so together they hold the same columns as Columns. Each
 * result is a deferred LINQ query, evaluated again on every enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Ast;
using Microsoft.AnalysisServices.Tabular;

namespace SydeLor.Utilities
{
    internal static class ModelExtensions
    {
        public static IEnumerable<Measure> Measures(this Model model)
        {
            return model.Tables.SelectMany(t => t.Measures);
        }

        public static IEnumerable<Column> Columns(this Model model)
        {
            // Columns that aren't actually part of a Table aren't interesting.
            return model.Tables.SelectMany(t => t.Columns).Where(c => c.Type != ColumnType.RowNumber);
        }

        public static IEnumerable<Column> NumericColumns(this Model model)
        {
            return model.Tables.SelectMany(t => t.Columns).Where(c => c.Type != ColumnType.RowNumber && BinaryNodeHelper.IsDateOrNumeric(c.DataType));
        }

        public static IEnumerable<Column> NonNumericColumns(this Model model)
        {
            return model.Tables.SelectMany(t => t.Columns).Where(c => c.Type != ColumnType.RowNumber && !BinaryNodeHelper.IsDateOrNumeric(c.DataType));
        }
    }
}
