/*
 * Picks which columns autocomplete offers as column-reference suggestions inside a DAX function
 * call, switching on the calltip's function token. Most branches gather a candidate column set
 * (from the model, a table named in an earlier argument, a sibling or enclosing expression, or the
 * evaluation context), drop columns already used in earlier parameters, and pass the rest to
 * GetACItemsForColumns with a priority. Function tokens without a case, and CONCATENATEX when its
 * lookup fails, fall back to every model column. GetExpandedTableColumns walks active
 * single-column relationships outward from lineage tables to collect the columns of every
 * reachable table.
 */
using Antlr4.Runtime;
using SydeLor.Contracts;
using SydeLor.Features.Calltips;
using SydeLor.Utilities;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using System.Security.Principal;
using Column = Microsoft.AnalysisServices.Tabular.Column;
using Model = Microsoft.AnalysisServices.Tabular.Model;
using Dax.Analyzer;
using Dax.Analyzer.Parser;
using System.Data;
using Dax.Analyzer.Ast;
using static Dax.Analyzer.Ast.BinaryNodeHelper;
using Dax.Analyzer.Util;
using Humanizer;
using Utf8StringInterpolation;

namespace SydeLor.Features.AutoComplete
{
    public partial class DaxAutoCompleteManager : IAutoCompleteManager<AutoCompleteItem>
    {
        /// <summary>
        /// Gets the list of available columns for the specified function and parameter.
        /// </summary>
        /// <param name="calltipInfo">The calltip information.</param>
        /// <param name="node">The DAX node.</param>
        /// <returns>A list of autocomplete items.</returns>
        private IEnumerable<AutoCompleteItem> GetValidColumnRefs(CalltipInfo? calltipInfo, DaxBaseNode node, int priority)
        {
            // A null calltipInfo makes the switch value null, which matches no case and falls
            // through to every model column, so inside the cases calltipInfo is non-null.
            switch (calltipInfo?.FunctionToken)
            {
                case DaxFunction.RELATED:
                case DaxFunction.RELATEDTABLE:
                case DaxFunction.USERELATIONSHIP:
                    {
                        // The caret may sit on the function node itself or on one of its
                        // arguments, so the enclosing FunctionNode is taken from the node or its
                        // parent.
                        var currentFn = node as FunctionNode ?? node?.Parent as FunctionNode;
                        // Columns passed as column references in parameters before the current one
                        // are excluded; if no function node is found the set is empty.
                        HashSet<DaxColumn> excludedColumns = [.. currentFn?.Args.Take(calltipInfo.CurrentParamIndex).OfType<ColumnRefNode>().Select(crn => crn.Column) ?? Enumerable.Empty<DaxColumn>()];

                        // The sibling argument is the first argument of the parent function other
                        // than this call; it is null when the parent is not a function.
                        var relationship = currentFn?.Parent is FunctionNode parentFn ? parentFn.Args.FirstOrDefault(arg => arg != currentFn) : null;
                        if (relationship.IsFunction(DaxFunction.USERELATIONSHIP, out var usefnNode))
                        {
                            var relColumn = usefnNode.Args.FirstOrDefault() as ColumnRefNode;
                            if (relColumn != null && relColumn.Column.TomColumn != null)
                            {
                                //  If we have a USERELATIONSHIP inside RELATED / RELATEDTABLE, we mix in columns 
                                //  from both functions.  This is specifically reverse-engineered to mirror
                                //  Analysis Services behavior.                                
                                return GetACItemsForColumns(relColumn.Column.TomColumn.Table.Columns.Except(excludedColumns.Select(c => c.TomColumn)), priority);
                            }
                        }

                        // Otherwise the sibling argument's result columns, minus the excluded
                        // ones, are offered.
                        if (relationship != null)
                        {
                            return GetACItemsForColumns(relationship.Result.Columns.Except(excludedColumns), priority, false);
                        }
                        else if (relationship == null && calltipInfo.FunctionToken == DaxFunction.USERELATIONSHIP)
                        {
                            //  If we don't have an argument, then we exclude columns from the first
                            //  column in the exclude list.  Note that RELATEDTABLE doesn't have this behavior.
                            DaxColumn firstColumn = excludedColumns.FirstOrDefault(c => c.TomColumn != null);
                            // Example: USERELATIONSHIP(Sales[Date], ) with no sibling gives
                            // firstColumn Sales[Date], so the other Sales columns are offered;
                            // with no model-backed earlier column, all model columns are offered.
                            if (firstColumn != null)
                            {
                                return GetACItemsForColumns(firstColumn.TomColumn.Table.Columns.Except(excludedColumns.Select(c => c.TomColumn)), priority);
                            }
                            else
                            {
                                return GetACItemsForColumns(model.Columns().Except(excludedColumns.Select(c => c.TomColumn)), priority);
                            }
                        }
                    }
                    // Reached only by RELATED and RELATEDTABLE when there is no sibling argument,
                    // since every USERELATIONSHIP path above returns.
                    return [];

                case DaxFunction.DISTINCT:
                    {
                        var fn = (node as FunctionNode) ?? (node?.Parent as FunctionNode);
                        // DISTINCT needs at least two arguments; candidates come only from the
                        // second argument, and only when it evaluates to a table.
                        if (fn != null && fn.Args.Length >= 2)
                        {
                            var columns = fn.Args[1].Result.IsTable ? fn.Args[1].Result.Columns : [];
                            var excludedColumns = fn.Args.Take(calltipInfo.CurrentParamIndex).OfType<ColumnRefNode>().Select(crn => crn.Column).ToHashSet();
                            var includedColumns = columns.Except(excludedColumns).ToList();

                            // Example: for a parameter named DynamicSeries every remaining column
                            // is offered; for any other parameter only columns whose data type is
                            // date or numeric survive.
                            var filteredColumns = calltipInfo.Parameter.Name == "DynamicSeries" ? includedColumns : includedColumns.Where(c => c.DataType.IsDateOrNumeric());

                            return GetACItemsForColumns(filteredColumns, priority, false);
                        }
                    }
                    return [];

                case DaxFunction.GENERATESERIES:
                    // GENERATESERIES offers the related columns of the node's evaluation context.
                    return GetACItemsForColumns(node.EvaluationContext.GetRelatedColumns(), priority);

                case DaxFunction.REMOVEFILTERS:
                case DaxFunction.ALLNOBLANKROW:
                    {
                        return GetACItemsForColumns(model.Columns().Where(c =>
                        {
                            // Only string columns with semantic or syntactic full-text indexing
                            // qualify; among those, calculated columns are dropped when their
                            // expression context is Query.
                            if (c.DataType == DataType.String && (c.FullTextIndexingBehavior == IndexingBehavior.IndexedSemantic || c.FullTextIndexingBehavior == IndexingBehavior.IndexedSyntactic))
                                return c is not CalculatedColumn cc || cc.ExpressionContext != ExpressionContext.Query;
                            return false;
                        }), priority);
                    }

                case DaxFunction.RANKX:
                case DaxFunction.ORDERBY:
                    {
                        // Candidates are the iterator columns of every active row context at the
                        // node, so nested iterators each contribute their columns.
                        return GetACItemsForColumns(node.EvaluationContext.GetActiveRowContexts().SelectMany(rc => rc.Iterator.Columns), priority, false);
                    }

                case DaxFunction.SUMX:
                case DaxFunction.COUNTX:
                case DaxFunction.SAMPLE:
                    {
                        // With no earlier parameter no table is known yet, so every model column
                        // is offered.
                        if (calltipInfo.CurrentParamIndex == 0)
                            return GetACItemsForColumns(model.Columns(), priority);

                        // Each earlier parameter is reduced to its base column and the first one
                        // picks the table; e.g. at index 1 with parameter 0 based on Sales[Qty],
                        // the Sales columns except Qty are offered.
                        var prevColumns = Enumerable.Range(0, calltipInfo.CurrentParamIndex).Select(n => GetBaseColumnFromParameter(calltipInfo, n)).ToList();
                        var tableName = prevColumns.FirstOrDefault()?.TableName;
                        var columns = GetColumnsForTable(tableName);
                        var filteredColumns = columns.Where(c => !prevColumns.Contains(c));
                        return GetACItemsForColumns(filteredColumns, priority, false);
                    }
                case DaxFunction.FILTER:
                    {
                        // Parameter 0 is the table, so earlier column parameters are 1 through
                        // CurrentParamIndex-1; e.g. index 3 gives Range(1, 2), parameters 1 and 2,
                        // while index 0 or 1 gives none.
                        var prevColumns = Enumerable.Range(1, Math.Max(0, calltipInfo.CurrentParamIndex - 1)).Select(n => GetBaseColumnFromParameter(calltipInfo, n)).ToList();
                        var tableName = GetTableFromParameter(calltipInfo, 0, out var refTable);
                        // Without a table name from parameter 0 nothing is offered.
                        if (tableName == null)
                            return [];

                        IEnumerable<DaxColumn> tableColumns;

                        //  We are handling a function like FILTER( GALORSHESE, ... ) where GALORSHESE is a 
                        //  calculated table defined by a variable.
                        if (refTable != null)
                        {
                            // A table resolved to a variable is expanded through its relationships
                            // and its model columns wrapped as DaxColumn.
                            var columns = GetExpandedTableColumns([refTable]);
                            tableColumns = columns.Select(c => new DaxColumn(c));
                        }
                        else
                        {
                            tableColumns = GetColumnsForTable(tableName);
                        }

                        var availableColumns = tableColumns.Where(c => !prevColumns.Contains(c));
                        // Hidden or private columns are still offered but ranked after visible
                        // ones at priority plus 15; availableColumns is lazy, so the filter over
                        // the table columns runs once for each half of the Concat.
                        return GetACItemsForColumns(availableColumns.Where(c => !c.IsHiddenOrPrivate), priority, false)
                               .Concat(GetACItemsForColumns(availableColumns.Where(c => c.IsHiddenOrPrivate), priority + 15, false));
                    }

                case DaxFunction.COLLAPSE:
                case DaxFunction.HASONEFILTER:
                case DaxFunction.HASONEVALUE:
                case DaxFunction.ISFILTERED:
                case DaxFunction.FIRSTNONBLANK:
                case DaxFunction.LASTNONBLANK:
                    {
                        // Each earlier parameter's base column is removed from the full list
                        // returned by GetModelColumns.
                        var prevColumns = Enumerable.Range(0, calltipInfo.CurrentParamIndex).Select(n => GetBaseColumnFromParameter(calltipInfo, n)).ToList();
                        var modelColumns = GetModelColumns().Where(c => !prevColumns.Contains(c));
                        return GetACItemsForColumns(modelColumns, priority, false);
                    }

                case DaxFunction.ALL:
                case DaxFunction.ALLSELECTED:
                case DaxFunction.GENERATE:
                    {
                        // Earlier parameters are resolved against the node, and those that yield
                        // no column are dropped.
                        var prevColumns = Enumerable.Range(0, calltipInfo.CurrentParamIndex).Select(n => GetColumnFromParameter(node, n)).Where(c => c != null).ToList();
                        // Candidates come from the first argument of the nearest enclosing
                        // GENERATE; without one, ALL and ALLSELECTED offer nothing here.
                        var filledTableNode = node.GetFirstAncestorFunction(fn => fn.Function == DaxFunction.GENERATE)?.Args.FirstOrDefault();
                        if (filledTableNode == null)
                        {
                            return [];
                        }

                        var expandedTables = GetExpandedTableColumns(filledTableNode.Result.LineageTables);
                        // Result columns with no model column behind them, or that are query
                        // scoped, are added beside the expanded-table columns; both lists use a
                        // fixed priority of 10 instead of the passed priority.
                        var resultColumns = filledTableNode.Result.Columns.Where(c => c.TomColumn == null || c.IsQueryScopedColumn);   //  We have a calculated column in the result.
                        return GetACItemsForColumns(expandedTables.Where(c => !prevColumns.Contains(c)), 10).Concat(GetACItemsForColumns(resultColumns.Where(c => !prevColumns.Contains(c)), 10, false));
                    }

                case DaxFunction.CONCATENATEX:
                    // Only the Search_ColumnName parameter with at least one parameter token is
                    // handled; otherwise the switch breaks to the all-columns fallback.
                    if (calltipInfo.Parameter.Name == "Search_ColumnName" && calltipInfo.ParameterTokens.Count > 0)
                    {
                        var tableRef = calltipInfo.ParameterTokens[0];

                        if (tableRef.IsMaybeTableRef())
                        {
                            var columns = GetColumnsForTable(tableRef.Text).ToList();
                            if (columns.Count > 0)
                            {
                                DaxColumn resultColumn = null;

                                //  We need to grey out the column that's matched in the token list, so we scan for it.

                                //  We need to match Table [Column] or Table.[Column], so we need two lookaheads.                                
                                var colIx = tableRef.TokenIndex + 1;
                                // tokens is the manager's token list; the token right after the
                                // table reference is tested for a column reference, matched to the
                                // table's columns by name with EqualsI, and that column is left
                                // out of the offer.
                                if (colIx + 1 < tokens.Count && tokens[colIx].Type == DaxLexer.COLUMN_REF)
                                {
                                    resultColumn = columns.Find(c => c.Name.EqualsI(tokens[colIx].Text));
                                }

                                var availableColumns = columns.Where(c => c != resultColumn);
                                return GetACItemsForColumns(availableColumns, priority, false);
                            }
                        }
                    }
                    // Reached when the first token is not a table reference or its table has no
                    // columns, so the all-model-columns return after the switch applies.
                    break;

                case DaxFunction.MAXX:
                    {
                        var prevColumns = Enumerable.Range(0, calltipInfo.CurrentParamIndex).Select(n => GetColumnFromParameter(node, n)).Where(c => c != null).ToList();
                        var modelColumns = model.Columns().Where(c => !prevColumns.Contains(c));
                        // MAXX offers model columns not already used, built by
                        // GetACItemsForTotalColumns, which takes no priority.
                        return GetACItemsForTotalColumns(modelColumns);
                    }
            }

            // Fallback for function tokens without a case, a null calltip and the unmatched
            // CONCATENATEX paths.
            return GetACItemsForColumns(model.Columns(), priority);
        }

        /// <summary>
        /// Collects the columns of the lineage tables and of every table reachable from them by
        /// following active single-column relationships from FromTable to ToTable.
        /// </summary>
        private IEnumerable<Column> GetExpandedTableColumns(IReadOnlyList<Table> lineageTables)
        {
            if (lineageTables.Count == 0)
                return [];

            // Relationships are read from the model of the first lineage table and used for the
            // whole walk.
            var relationships = ((IEnumerable<Relationship>)lineageTables.First().Model.Relationships)
                                    .OfType<SingleColumnRelationship>()
                                    .Where(r => r.IsActive)
                                    .GroupBy(r => r.FromTable)
                                    .ToDictionary(r => r.Key, r => r.ToList());   //  Needed because we iterate through grouping below.

            // visited is both the result set and the guard against revisits, so relationship
            // cycles and tables reached by several paths are walked once.
            HashSet<Table> visited = [];
            Stack<Table> toVisit = [];

            foreach (var lineageTable in lineageTables)
                toVisit.Push(lineageTable);

            while (toVisit.Count > 0)
            {
                var curTable = toVisit.Pop();
                // Example: starting from Sales with active Sales to Product and Product to
                // Category relationships, the walk visits Sales, Product, then Category;
                // relationships are never followed from ToTable back to FromTable.
                if (visited.Add(curTable))
                {
                    if (relationships.TryGetValue(curTable, out var rels))
                    {
                        foreach (var rel in rels)
                        {
                            toVisit.Push(rel.ToTable);
                        }
                    }
                }
            }
            // RowNumber columns are left out of every visited table's columns.
            return visited.SelectMany(t => t.Columns).Where(c => c.Type != ColumnType.RowNumber);
        }
    }
}
