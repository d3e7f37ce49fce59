using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Debugger;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using WelriTia.UI.Resources;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.UI.Services.Debugging
{
    /// <summary>A cell of a query's result grid: the column it is in and the values of its row, by column name.</summary>
    internal class GridCellContext(GridHitInfo hitInfo)
    {
        public string ColumnName { get; } = hitInfo.Column?.FieldName;

        public ImmutableDictionary<string, object> RowValues { get; } = GetRowValues(hitInfo.View, hitInfo.RowHandle);

        public static ImmutableDictionary<string, object> GetRowValues(GridView view, int rowHandle)
            => view.Columns.Cast<GridColumn>().ToImmutableDictionary(c => c.FieldName, c => view.GetRowCellValue(rowHandle, c));
    }

    /// <summary>
    /// Raised when the debugged statement numbers its rows with SUBSTITUTEWITHINDEX: the handler finds the
    /// row of the index table whose position the cell holds and hands its values back in RowValues.
    /// </summary>
    internal class SubstituteWithIndexValuesNeededEventArgs(DaxBaseNode indexTableArg, long columnIndexValue, IReadOnlyList<DaxBaseNode> orderByArgs) : EventArgs
    {
        public DaxBaseNode IndexTableArg { get; } = indexTableArg;

        public long ColumnIndexValue { get; } = columnIndexValue;

        public ImmutableDictionary<string, object> RowValues { get; set; }

        /// <summary>True when the index table is returned sorted by the same expressions the SUBSTITUTEWITHINDEX call orders by.</summary>
        public bool IsSortOrderIdentical(IReadOnlyList<OrderByNode> orderBy)
            => orderBy != null && orderBy.Count == orderByArgs.Count
               && orderBy.Zip(orderByArgs, (o, a) => string.Equals(o.Expression?.Text, a.Text, StringComparison.OrdinalIgnoreCase)).All(x => x);
    }

    /// <summary>
    /// Turns a cell of a query's result into the debugger's entry point: the expression that computed the
    /// cell's column in the statement's SUMMARIZECOLUMNS (a name/expression pair), debugged in the filter
    /// context of the row's group-by columns. Other statements can't be traced back to one expression.
    /// </summary>
    internal class QueryDebugFilterTranslator(string queryDax, QueryNode queryNode, int evaluateStatementIndex)
    {
        public event EventHandler<SubstituteWithIndexValuesNeededEventArgs> SubstituteWithIndexValuesNeeded;

        public DebugEntryPoint GetDebugEntryPointFromQueryCell(GridCellContext cell, out string error)
        {
            error = null;
            var statement = queryNode.EvaluateStatements[evaluateStatementIndex].Expression;
            if (statement is not FunctionNode { Function: DaxFunction.SUMMARIZECOLUMNS } summarize)
            {
                error = Strings.DebugNotAvailable;
                return null;
            }

            var args = summarize.Arguments;
            var firstName = args.FindIndex(a => a is LiteralNode { TypedValue: string });
            var nameIndex = args.FindIndex(a => a is LiteralNode { TypedValue: string } l
                && (cell.ColumnName == "[" + l.Value + "]" || cell.ColumnName == l.Value));
            if (nameIndex < 0 || nameIndex + 1 >= args.Count)
            {
                error = Strings.DebugNotAvailable;
                return null;
            }

            var target = args[nameIndex + 1];
            // The session debugs a model or query measure: a column computed by an inline expression has none.
            if (target is not MeasureRefNode measureRef || (measureRef.Measure == null && measureRef.Declaration == null))
            {
                error = Strings.DebugOnlyCellsContainingModelMeasureOutput;
                return null;
            }
            var rowValues = cell.RowValues;
            if (Descendants(statement).OfType<FunctionNode>()
                    .FirstOrDefault(f => f.Function == DaxFunction.SUBSTITUTEWITHINDEX) is { ArgCount: >= 3 } substitute
                && substitute.Arg(1) is LiteralNode indexName
                && rowValues.TryGetValue("[" + indexName.Value + "]", out var index) && index is IConvertible)
            {
                var e = new SubstituteWithIndexValuesNeededEventArgs(substitute.Arg(2), Convert.ToInt64(index), substitute.Arguments.Skip(3).ToList());
                SubstituteWithIndexValuesNeeded?.Invoke(this, e);
                if (e.RowValues != null) rowValues = rowValues.SetItems(e.RowValues);
            }

            var entryPoint = new DebugEntryPoint(queryDax, evaluateStatementIndex, target, new SummarizeColumnsFilterContext(),
                measureRef.Measure, DaxProperty.Expression, rowValues, measureRef.Declaration);
            var groupBy = args.Take(firstName < 0 ? args.Count : firstName).OfType<ColumnRefNode>().Where(c => c.TomColumn != null)
                .GroupBy(c => GridName(c.TomColumn)).ToDictionary(g => g.Key, g => g.First().TomColumn);
            entryPoint.AddColumnFilterContext(rowValues, groupBy);
            return entryPoint;
        }

        private static string GridName(TOM.Column column) => column.Table.Name + "[" + column.Name + "]";

        private static IEnumerable<DaxBaseNode> Descendants(DaxBaseNode node) => node.Children.SelectMany(Descendants).Prepend(node);
    }
}
