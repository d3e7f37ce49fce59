/*
 * Builds DAX query text step by step as an immutable value. Each With... method returns a new
 * instance with the expression rewritten, or with its DEFINE entries or ORDER BY columns changed,
 * and leaves the current instance as it was. The filter methods turn filters into nested
 * CALCULATETABLE wrappers around the current expression: column filters go into one wrapper, and
 * table filters are grouped by their filter node's parent. ToQuery is the last step and joins the
 * DEFINE, EVALUATE and ORDER BY parts into one query string.
 */
using Antlr4.Runtime.Tree;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Dax.Debugger
{
    internal class DaxExpression
    {
        /// <summary>
        /// Only Create and WithMultipleRows set this flag; every other With... method copies it
        /// unchanged.
        /// </summary>
        public bool MultipleRowsExpected { get; }

        public string Expression { get; }
        public ImmutableList<string> Defines { get; }
        public ImmutableList<string> OrderBys { get; }

        /// <summary>
        /// Starts with empty Defines and OrderBys lists.
        /// </summary>
        public static DaxExpression Create(string expression, bool multipleRowsExpected = false)
        {
            return new DaxExpression(expression, multipleRowsExpected);
        }

        private DaxExpression(string expression, bool multipleRowsExpected)
        {
            Expression = expression;
            MultipleRowsExpected = multipleRowsExpected;
            Defines = ImmutableList<string>.Empty;
            OrderBys = ImmutableList<string>.Empty;
        }

        private DaxExpression(string expression, ImmutableList<string> defines, ImmutableList<string> orderBys, bool multipleRowsExpected)
        {
            Expression = expression;
            Defines = defines;
            OrderBys = orderBys;
            MultipleRowsExpected = multipleRowsExpected;
        }

        /// <summary>
        /// Replaces only the expression text and carries over the defines, order-bys and flag.
        /// Every wrapping and variable method routes through here.
        /// </summary>
        public DaxExpression With(string expression)
        {
            return new DaxExpression(expression, Defines, OrderBys, MultipleRowsExpected);
        }

        public DaxExpression WithMultipleRows()
        {
            return new DaxExpression(Expression, Defines, OrderBys, multipleRowsExpected: true);
        }

        /// <summary>
        /// Replaces the whole ORDER BY list, while WithOrderBy appends to it and keeps duplicates.
        /// </summary>
        public DaxExpression WithOrderBys(IEnumerable<string> orderBy)
        {
            return new DaxExpression(Expression, Defines, orderBy.ToImmutableList(), MultipleRowsExpected);
        }

        public DaxExpression WithOrderBy(string orderBy)
        {
            return new DaxExpression(Expression, Defines, OrderBys.Add(orderBy), MultipleRowsExpected);
        }

        /// <summary>
        /// Uses only enabled column filters that have at least one value, and only enabled table
        /// filters. The context's function token then picks one of three strategies.
        /// </summary>
        public DaxExpression WithFilters(OuterFilterContext ofContext, bool allowTreatAs, DaxInfo cache)
        {
            var columnFilters = ofContext.ColumnFilters.Where(cf => cf.Enabled && cf.FilterValues.Count > 0).ToImmutableList();
            var tableFilters = ofContext.TableFilters.Where(cf => cf.Enabled).ToImmutableList();

            switch (ofContext)
            {
                // For the ignore token, the column predicates are joined with && inside FILTER
                // over the DAX of the function's first argument. The last flag passed to
                // GetColumnFilterExpression is true when the filtered column is not one of that
                // argument's result columns.
                case FunctionFilterContext context when context.FunctionToken == DaxParser.FunctionTokenIgnore:
                {
                    // Returns the same instance when there is nothing to apply.
                    if (columnFilters.IsEmpty && tableFilters.IsEmpty)
                    {
                        return this;
                    }

                    var tableExpr = context.Function.Args[0].Result;
                    var columnFilterExpression = string.Join(" && ", columnFilters.Select(cf => DaxHelper.GetColumnFilterExpression(cf, false, !tableExpr.Columns.Contains(cf.Column))));
                    var ignoreExpression = $"FILTER({cache.EntryPoint.GetDax(context.Function.Args[0])},{columnFilterExpression})";

                    var daxExpression = this;
                    // Column filters are wrapped first, so any table-filter wrappers end up
                    // outside it.
                    if(!columnFilters.IsEmpty)
                        daxExpression = daxExpression.WithWrap("CALCULATETABLE", ignoreExpression);

                    if(!tableFilters.IsEmpty)
                        daxExpression = daxExpression.WithTableFilters(tableFilters);

                    return daxExpression;
                }
                case FunctionFilterContext context when context.FunctionToken == DaxParser.FunctionTokenExcept:
                    return WithAutoExistFilters(columnFilters, tableFilters, allowTreatAs);
                default:
                    return WithFilters(columnFilters, tableFilters, allowTreatAs);
            }
        }

        /// <summary>
        /// Groups filters by model table before converting them. A table filter is used only when
        /// it has lineage columns and all of them belong to one table; any other table filter is
        /// dropped. Every group is converted into the arguments of a single CALCULATETABLE wrapper.
        /// </summary>
        public DaxExpression WithAutoExistFilters(IEnumerable<ColumnValueFilter> columnFilters, IEnumerable<TableValueFilter> tableFilters, bool allowTreatAs)
        {
            var daxExpression = this;

            var dictionary = new Dictionary<Microsoft.AnalysisServices.Tabular.Table, List<IToggleableLineageFilter>>();
            foreach (var tableFilter in tableFilters)
            {
                var columns = tableFilter.LineageColumns.ToImmutableArray();
                if(columns.Length > 0 && columns.All(c => c.Table == columns[0].Table))
                {
                    AutoExistFilterConverter.AddFilter(dictionary, columns[0].Table, tableFilter);
                }
            }

            foreach (var columnFilter in columnFilters)
            {
                AutoExistFilterConverter.AddFilter(dictionary, columnFilter.Column.Table, columnFilter);
            }

            if(dictionary.Any())
            {
                daxExpression = daxExpression.WithWrap("CALCULATETABLE", AutoExistFilterConverter.GetEquivalentFilters(dictionary, allowTreatAs));
            }

            return daxExpression;
        }

        /// <summary>
        /// All column filters become arguments of one CALCULATETABLE, and table filters are then
        /// wrapped around that. With no filters of either kind, the same instance is returned.
        /// </summary>
        public DaxExpression WithFilters(IEnumerable<ColumnValueFilter> columnFilters, IEnumerable<TableValueFilter> tableFilters, bool allowTreatAs)
        {
            var daxExpression = this;

            if (columnFilters.Any())
            {
                daxExpression = daxExpression.WithWrap("CALCULATETABLE", columnFilters.Select(cf => DaxHelper.GetColumnFilterExpression(cf, allowTreatAs,  false)));
            }

            if (tableFilters.Any())
            {
                daxExpression = daxExpression.WithTableFilters(tableFilters);
            }

            return daxExpression;
        }

        /// <summary>
        /// Consecutive table filters whose FilterNode has the same Parent share one CALCULATETABLE,
        /// and a change of parent closes the current group. Parents A, A, B on expression T give
        /// CALCULATETABLE(CALCULATETABLE(T,f1,f2),f3). Only adjacent filters are merged, so A, B, A
        /// gives three wrappers. Filters with no node compare equal to each other by their null
        /// parent.
        /// </summary>
        private DaxExpression WithTableFilters(IEnumerable<TableValueFilter> tableFilters)
        {
            var daxExpression = this;

            if (tableFilters.Any())
            {
                var lastParent = tableFilters.First().FilterNode?.Parent;
                var expressions = new List<string>();
                foreach (var tableFilter in tableFilters)
                {
                    if (tableFilter.FilterNode?.Parent != lastParent && expressions.Count > 0)
                    {
                        daxExpression = daxExpression.WithWrap("CALCULATETABLE", expressions);
                        expressions.Clear();
                        lastParent = tableFilter.FilterNode?.Parent;
                    }

                    expressions.Add(tableFilter.Expression);
                }

                if (expressions.Count > 0)
                {
                    daxExpression = daxExpression.WithWrap("CALCULATETABLE", expressions);
                }
            }

            return daxExpression;
        }

        /// <summary>
        /// For example, name x with expression 1 on expression x+1 gives "VAR x = 1\nRETURN x+1".
        /// </summary>
        public DaxExpression WithVariable(string variableName, string variableExpression, string? returnExpression = null)
        {
            return WithVariables(new[]{"VAR " + variableName + " = " + variableExpression}, returnExpression);
        }

        /// <summary>
        /// With no definitions, a non-empty returnExpression replaces the expression; otherwise
        /// nothing changes. With definitions, they are joined by newlines and followed by RETURN of
        /// returnExpression, or of the current expression when returnExpression is empty.
        /// </summary>
        public DaxExpression WithVariables(IEnumerable<string> variableDefinitions, string? returnExpression = null)
        {
            if(!variableDefinitions.Any())
            {
                if (!string.IsNullOrEmpty(returnExpression))
                    return With(returnExpression);

                return this;
            }

            return With( string.Join("\n", variableDefinitions) + "\nRETURN " + (string.IsNullOrEmpty(returnExpression) ? Expression : returnExpression) );
        }

        /// <summary>
        /// Replaces the whole DEFINE list, while WithDefine appends one entry.
        /// </summary>
        public DaxExpression WithDefines(IEnumerable<string> defines)
        {
            return new DaxExpression(Expression, defines.ToImmutableList(), OrderBys, MultipleRowsExpected);
        }

        public DaxExpression WithDefine(string define)
        {
            return new DaxExpression(Expression, Defines.Add(define), OrderBys, MultipleRowsExpected);
        }

        /// <summary>
        /// Finds, in depth-first order, the first variable declaration block that starts before
        /// searchUntil. Only that block's expr() span is wrapped, and the text around it is kept.
        /// Stop indices are inclusive, so the length adds one: start 10 and stop 14 take 5
        /// characters. With no such block, the whole expression is wrapped. additionalArgs is
        /// pasted as given, so it must carry its own leading comma.
        /// </summary>
        public DaxExpression WithInnerReturnWrap(string function, string additionalArgs, int searchUntil)
        {
            var varDef = DaxParserHelper.ParseExpression(Expression).Cst.Dfs().OfType<DaxParser.VarDeclarationBlockExprContext>().Where(n => n.Start.StartIndex < searchUntil).FirstOrDefault()?.expr();

            if(varDef is null)
            {
                return With($"{function}({Expression}{additionalArgs})");
            }

            var start = Expression.Substring(0, varDef.Start.StartIndex);
            var contents = Expression.Substring(varDef.Start.StartIndex, varDef.Stop.StopIndex - varDef.Start.StartIndex + 1);
            var end = Expression.Substring(varDef.Stop.StopIndex + 1);

            return With($"{start} {function}({contents}{additionalArgs}) {end}");
        }

        /// <summary>
        /// Each argument gets a leading comma; for example, T with a and b gives
        /// CALCULATETABLE(T,a,b), and an empty list gives CALCULATETABLE(T).
        /// </summary>
        public DaxExpression WithWrap(string function, IEnumerable<string> additionalArgs)
        {
            return With($"{function}({Expression}{string.Join("", additionalArgs.Select(a => "," + a))})");
        }

        /// <summary>
        /// Trims the argument text and adds a leading comma if there is none, so "  x " becomes
        /// ",x". Null or blank text adds no arguments.
        /// </summary>
        public DaxExpression WithWrap(string function, string? additionalArgs = null)
        {
            additionalArgs = additionalArgs?.Trim() ?? string.Empty;
            if (additionalArgs.Length > 0 && !additionalArgs.StartsWith(",")) additionalArgs = "," + additionalArgs;
            return With($"{function}({Expression}{additionalArgs})");
        }

        /// <summary>
        /// When the entry point has its own define statement, this instance's defines are appended
        /// after it with spaces and no second DEFINE keyword. Otherwise the DEFINE keyword appears
        /// only if there are defines. Blank define text yields a plain EVALUATE query.
        /// </summary>
        public string ToQuery(DebugEntryPoint entryPoint)
        {
            var defines = string.IsNullOrEmpty(entryPoint.DefineStatementDax) ?
                (Defines.Count > 0 ?
                "DEFINE " + string.Join(" ", Defines)
                : "")
                : (entryPoint.DefineStatementDax + string.Join(" ", Defines.Select(d => " " + d)));

            var orderBy = OrderBys.Count > 0 ? "\nORDER BY " + string.Join(", ", OrderBys) : "";

            if (!string.IsNullOrWhiteSpace(defines))
                return defines + "\nEVALUATE " + Expression + orderBy;

            return $"EVALUATE " + Expression + orderBy;
        }
    }
}
