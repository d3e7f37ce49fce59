// Stands in for the Dax.Analyzer library: questions a query writer asks of an analyzed table
// expression (does TOPNSKIP take it, does it hold ALLSELECTED) and the error of a query the engine
// refused.
using System;
using System.Linq;
using Dax.Analyzer.Ast;

namespace Dax.Analyzer
{
    /// <summary>A DAX query the engine could not run.</summary>
    public class DaxQueryException : Exception
    {
        public DaxQueryException(string message) : base(message) { }
        public DaxQueryException(string message, Exception inner) : base(message, inner) { }
    }

    public static class TopnskipHelper
    {
        private static readonly DaxFunction[] ColumnTables = { DaxFunction.VALUES, DaxFunction.DISTINCT, DaxFunction.ALL, DaxFunction.ALLNOBLANKROW };

        /// <summary>
        /// True when TOPNSKIP can take the table expression: a model table, or VALUES/DISTINCT/ALL
        /// (and SUMMARIZE when allowed) of columns of one model table, optionally under KEEPFILTERS.
        /// The reason tells why not.
        /// </summary>
        public static bool ValidTopnskipTableExpression(DaxBaseNode tableExpression, bool allowKeepFilters, bool allowSummarize, out string reason)
        {
            reason = null;
            var node = tableExpression;
            if (allowKeepFilters && node is IFunctionNode { Function: DaxFunction.KEEPFILTERS } kf && kf.Args.Count == 1) node = kf.Args[0];
            while (node is ParenthesesNode p) node = p.Expression;
            switch (node)
            {
                case TableRefNode t when t.Table != null:
                    return true;
                case IFunctionNode f when ColumnTables.Contains(f.Function) || allowSummarize && f.Function == DaxFunction.SUMMARIZE:
                    var columns = f.Args.Skip(f.Function == DaxFunction.SUMMARIZE ? 1 : 0).ToList();
                    if (f.Function == DaxFunction.SUMMARIZE && f.Args.FirstOrDefault() is not TableRefNode { Table: not null }) { reason = "SUMMARIZE must group a model table."; return false; }
                    if (columns.Count == 0 && f.Args.FirstOrDefault() is TableRefNode { Table: not null }) return true;
                    if (columns.Count > 0 && columns.All(c => c is ColumnRefNode { TomColumn: not null }) && columns.Cast<ColumnRefNode>().Select(c => c.TomColumn.Table).Distinct().Count() == 1) return true;
                    reason = $"{f.FunctionName} must take columns of one model table.";
                    return false;
                default:
                    reason = "The table expression is not a model table or its columns.";
                    return false;
            }
        }
    }

    public static class AllSelectedRewriter
    {
        /// <summary>True when the expression (or a measure it expands) calls ALLSELECTED.</summary>
        public static bool HasAllSelected(DaxBaseNode expression) =>
            expression != null && expression.Dfs().OfType<IFunctionNode>().Any(f => f.Function == DaxFunction.ALLSELECTED);
    }
}
