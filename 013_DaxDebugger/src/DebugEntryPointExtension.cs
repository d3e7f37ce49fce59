/*
 * Adds equality filters to a debug entry point's filter context from one row of query results.
 * Result column names are taken from the plain and rollup column maps without duplicates. Each
 * name that has a value in the row yields one in-scope filter. Rollup columns also carry their
 * group index and are skipped on rows flagged as totals.
 */
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger {
    internal static class DebugEntryPointExtension {
        public const string TEMPLATE_EXTENSIONCOLUMNS = "<%_ext_%>";
        public const string TEMPLATE_EXPRESSIONSTART = "<%_expr_start_%>";
        public const string TEMPLATE_EXPRESSIONEND = "<%_expr_end_%>";
        public const string TEMPLATE_DEFINE = "<%_define_%>";

        public static void AddColumnFilterContext(this DebugEntryPoint entryPoint, CellContext cellContext, IDictionary<string, Column> columns,
            IDictionary<string, RollupColumn> rollupColumns = null, bool allowToggle = true)
        {
            // This overload only unwraps the cell's row values.
            AddColumnFilterContext(entryPoint, cellContext.RowValues, columns, rollupColumns, allowToggle);
        }
        public static void AddColumnFilterContext(this DebugEntryPoint entryPoint, IDictionary<string, object> rowValues, IDictionary<string, Column> columns,
            IDictionary<string, RollupColumn> rollupColumns = null, bool allowToggle = true)
        {
            var rcolumns = columns.Keys;
            var rrollupColumns = rollupColumns?.Keys ?? new List<string>();
            // A name present in both maps is visited once and handled as a rollup column.
            foreach(var rcol in rcolumns.Concat(rrollupColumns).Distinct())
            {
                // Names with no value in the row add no filter.
                if(rowValues.TryGetValue(rcol, out var value))
                {
                    if(rollupColumns != null && rollupColumns.TryGetValue(rcol, out var col))
                    {
                        // Skipped only when the row's IsTotalColumnName value is boolean true; a
                        // missing or non-bool flag still adds the filter.
                        if(rowValues.TryGetValue(col.IsTotalColumnName, out var isTotal) && isTotal is bool total && total)
                            continue;
                        var rollupFilter = new ColumnValueFilter(col.Column, true, allowToggle) { FilterType = ColumnFilterType.Equal, GroupIndex = col.GroupIndex };
                        rollupFilter.FilterValues.Add(value);

                        entryPoint.FilterContext.Add(rollupFilter);
                    }
                    else
                    {
                        var filter = new ColumnValueFilter(columns[rcol], true, allowToggle) { FilterType = ColumnFilterType.Equal };
                        filter.FilterValues.Add(value);

                        entryPoint.FilterContext.Add(filter);
                    }
                }
            }
        }
    }
}
