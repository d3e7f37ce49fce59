// Stands in for the Dax.Analyzer library: questions the editor asks of a node's place in the tree
// (its argument position, the function or root above it, the variables in scope) and of columns.
using System;
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Util;

namespace Dax.Analyzer.Ast
{
    /// <summary>What a user-defined function's arguments are, as its parameter types see them.</summary>
    public static class UdfTypeHelper
    {
        /// <summary>True for an argument that names a calendar (a CALENDARREF argument).</summary>
        public static bool IsCalendarRef(DaxBaseNode node) => node is CalendarRefNode;
    }

    /// <summary>Which time-intelligence functions need a calendar that knows weeks.</summary>
    public static class CalendarHelper
    {
        /// <summary>The week-based functions (DATESWTD, TOTALWTD, PREVIOUSWEEK, STARTOFWEEK...), which only calendars define weeks for.</summary>
        public static bool IsWeekFunction(DaxFunction function)
        {
            var name = DaxMetadata.GetName(function).ToUpperInvariant();
            return name.EndsWith("WTD") || name.EndsWith("WEEK") && name != "WEEK";
        }

        /// <summary>
        /// The calendar can serve the function when it tags columns with the time unit the function
        /// works in (weeks, months, quarters, years); other functions take any calendar.
        /// </summary>
        public static bool IsCalendarFunctionCompatible(this Microsoft.AnalysisServices.Tabular.Calendar calendar, DaxFunction function)
        {
            var name = DaxMetadata.GetName(function).ToUpperInvariant();
            if (IsWeekFunction(function)) return HasUnit(calendar, Internal.DaxLexer.WEEK);
            if (name.EndsWith("MTD") || name.EndsWith("MONTH") && name != "MONTH") return HasUnit(calendar, Internal.DaxLexer.MONTH);
            if (name.EndsWith("QTD") || name.EndsWith("QUARTER") && name != "QUARTER") return HasUnit(calendar, Internal.DaxLexer.QUARTER);
            if (name.EndsWith("YTD") || name.EndsWith("YEAR") && name != "YEAR") return HasUnit(calendar, Internal.DaxLexer.YEAR);
            return true;
        }

        /// <summary>
        /// An interval keyword (YEAR, QUARTER, MONTH, WEEK, DAY) fits when the function takes the
        /// calendar and the calendar tags columns with that unit; other keywords are not intervals
        /// of a calendar and are kept.
        /// </summary>
        public static bool IsCalendarIntervalCompatible(DaxFunction function, Microsoft.AnalysisServices.Tabular.Calendar calendar, int keyword)
            => calendar.IsCalendarFunctionCompatible(function) && HasUnit(calendar, keyword);

        private static bool HasUnit(Microsoft.AnalysisServices.Tabular.Calendar calendar, int keyword)
        {
            var units = calendar.CalendarColumnGroups.Select(g => g.TimeUnit.ToString()).ToList();
            switch (keyword)
            {
                case Internal.DaxLexer.YEAR: return units.Any(u => u.StartsWith("Year"));
                case Internal.DaxLexer.QUARTER: return units.Any(u => u.StartsWith("Quarter"));
                case Internal.DaxLexer.MONTH: return units.Any(u => u.StartsWith("Month"));
                case Internal.DaxLexer.WEEK: return units.Any(u => u.StartsWith("Week"));
                case Internal.DaxLexer.DAY: return units.Any(u => u.StartsWith("Date") || u.StartsWith("Day"));
                default: return true;
            }
        }
    }

    public static class NodeQueries
    {
        extension(DaxBaseNode node)
        {
            /// <summary>The node's position among its parent's arguments (-1 without a parent).</summary>
            public int ArgIndex => node.Parent == null ? -1 : node.Parent.Children.IndexOf(node);
        }

        extension(DaxColumn column)
        {
            /// <summary>A model column that is hidden or private; added columns are neither.</summary>
            public bool IsHiddenOrPrivate => column.TomColumn != null && (column.TomColumn.IsHidden || column.TomColumn.Table?.IsPrivate == true);
        }

        extension(IUdfDeclarationNode declaration)
        {
            public string FunctionName => declaration.Name;
        }

        public static bool IsFunction(this DaxBaseNode node, DaxFunction function) => node is IFunctionNode f && f.Function == function;

        /// <summary>The parameter as a tooltip title: its name and type hints.</summary>
        public static string GetTooltipTitle(this UdfParamDefinitionNode parameter)
            => parameter.Type == null ? parameter.Name : parameter.Name + " : " + parameter.Type;

        /// <summary>The comments written just before the parameter, as its description (comment markers kept unless stripped).</summary>
        public static string GetTooltipDescription(this UdfParamDefinitionNode parameter, IReadOnlyList<Antlr4.Runtime.IToken> tokens, bool keepMarkers)
        {
            if (tokens == null || parameter.FromChar < 0) return null;
            var comments = new List<string>();
            var index = tokens.ToList().FindIndex(t => t.StartIndex == parameter.FromChar) - 1;
            for (; index >= 0 && tokens[index].Channel != Antlr4.Runtime.TokenConstants.DefaultChannel; index--)
            {
                var token = tokens[index];
                if (token.Type == Internal.DaxLexer.LINE_COMMENT || token.Type == Internal.DaxLexer.BLOCK_COMMENT)
                    comments.Insert(0, keepMarkers ? token.Text : token.Text.TrimStart('/', '-', '*').TrimEnd('*', '/').Trim());
            }
            return comments.Count == 0 ? null : string.Join(Environment.NewLine, comments);
        }

        public static bool IsFunction(this DaxBaseNode node, DaxFunction function, out FunctionNode functionNode)
        {
            functionNode = node as FunctionNode;
            if (functionNode != null && functionNode.Function == function) return true;
            functionNode = null;
            return false;
        }

        public static bool IsFunction(this DaxBaseNode node, IEnumerable<DaxFunction> functions, out FunctionNode functionNode)
        {
            functionNode = node as FunctionNode;
            if (functionNode != null && functions.Contains(functionNode.Function)) return true;
            functionNode = null;
            return false;
        }

        public static DaxBaseNode GetRootNode(this DaxBaseNode node)
        {
            while (node?.Parent != null) node = node.Parent;
            return node;
        }

        /// <summary>The nearest call above the node (not the node itself) that the predicate accepts.</summary>
        public static FunctionNode GetFirstAncestorFunction(this DaxBaseNode node, Func<FunctionNode, bool> predicate)
        {
            for (var n = node?.Parent; n != null; n = n.Parent)
                if (n is FunctionNode f && predicate(f)) return f;
            return null;
        }

        /// <summary>
        /// The variables the node may refer to: those declared before it in each VAR block around
        /// it, innermost last.
        /// </summary>
        public static List<DaxVariable> GetVariables(this DaxBaseNode node)
        {
            var result = new List<DaxVariable>();
            for (DaxBaseNode child = node, n = node?.Parent; n != null; child = n, n = n.Parent)
                if (n is VariableDeclarationBlockNode block)
                    result.InsertRange(0, block.Children.TakeWhile(c => c != child).OfType<VariableDeclarationNode>().Select(v => v.Variable));
            return result;
        }

        public static bool IsIterator(this DaxFunction function) => DaxMetadata.IsIterator(function);

        /// <summary>The columns the column's variations show it as (each variation's default column).</summary>
        public static List<Microsoft.AnalysisServices.Tabular.Column> GetVariations(this Microsoft.AnalysisServices.Tabular.Column column)
            => column.Variations.Select(v => v.DefaultColumn).Where(c => c != null).ToList();

        /// <summary>The first column of the given name.</summary>
        public static DaxColumn FindFirst(this IEnumerable<DaxColumn> columns, string name) => columns.FirstOrDefault(c => DaxObjectNameComparison.EqualsI(c.Name, name));

        /// <summary>The query's declaration of a table, by name.</summary>
        public static bool Get(this IEnumerable<TableDeclarationNode> declarations, string tableName, out TableDeclarationNode declaration)
            => (declaration = declarations?.FirstOrDefault(t => DaxObjectNameComparison.EqualsI(t.Name, tableName))) != null;

        public static bool Contains(this IEnumerable<TableDeclarationNode> declarations, string tableName) => declarations.Get(tableName, out _);

        /// <summary>The query's declaration of a column added to a model table, by name.</summary>
        public static bool Get(this IEnumerable<ColumnDeclarationNode> declarations, Microsoft.AnalysisServices.Tabular.Table table, string columnName, out ColumnDeclarationNode declaration)
            => (declaration = declarations?.FirstOrDefault(c => ReferenceEquals(c.Table, table) && DaxObjectNameComparison.EqualsI(c.Name, columnName))) != null;

        /// <summary>The table's columns as DAX sees them (without the hidden row-number column).</summary>
        public static IEnumerable<Microsoft.AnalysisServices.Tabular.Column> GetColumns(this Microsoft.AnalysisServices.Tabular.Table table)
            => table.Columns.Where(c => c.Type != Microsoft.AnalysisServices.Tabular.ColumnType.RowNumber);
    }
}
