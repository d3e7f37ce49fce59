/*
 * Converts analyzer result columns to their TOM columns, skipping any whose TomColumn is null, so
 * the output can be shorter than the input.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger
{
    static class DaxResultExtensions
    {
        public static IEnumerable<Column> GetTomColumns(this Analyzer.Parser.DaxResult result) => result.Columns.GetTomColumns();
        public static IEnumerable<Column> GetTomColumns(this IEnumerable<Analyzer.DaxColumn> columns) => columns.Where(c => c.TomColumn != null).Select(c => c.TomColumn);
    }
}
