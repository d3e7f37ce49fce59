/*
 * Chooses the autocomplete suggestions for a DAX function argument from the parameter type the
 * calltip reports, the function being called and the syntax node at the caret.
 * GetACItemsBySingleParamType switches on that type. It returns fixed keyword lists from the
 * generator, or builds items from model columns, measures, tables, functions and variables in
 * scope. GetValidTableRefs narrows table suggestions for the ALL family, ALLEXCEPT and
 * RELATEDTABLE. GetColumnsForTable and GetModelColumns merge a model table's columns with the
 * columns and tables declared in the current query node, so query-defined objects appear next to
 * model ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Antlr4.Runtime;
using ColumnType = Microsoft.AnalysisServices.Tabular.ColumnType;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Ast.Visitor;
using Dax.Analyzer.Util;
using SydeLor.Features.Calltips;
using SydeLor.Contracts;
using SydeLor.Utilities;
using Microsoft.AnalysisServices.Tabular;

namespace SydeLor.Features.AutoComplete;

public partial class DaxAutoCompleteManager : IAutoCompleteManager<AutoCompleteItem>
{
    /// <summary>
    /// Maps one parameter type to its suggestion sequence. Most cases return directly. Cases that
    /// break, because a feature is disabled, the node shape does not match or the function is not
    /// listed, end in the shared empty sequence at the bottom. The Where and Concat chains built
    /// here are deferred, so they run when the caller enumerates the result.
    /// </summary>
    [SuppressMessage(
        "ReSharper",
        "RedundantJumpStatement",
        Justification = "I'd prefer to have clear returns everywhere")]
    private IEnumerable<AutoCompleteItem> GetACItemsBySingleParamType(
        ParamType paramTypes,
        CalltipInfo calltipInfo,
        DaxBaseNode node)
    {
        switch (paramTypes)
        {
            case ParamType.Name:
                // The caret node may be a child of the call, so stepping up to the parent
                // FunctionNode lets the SelectColumns branch read the call's arguments.
                if (node is not FunctionNode && node.Parent is FunctionNode)
                    node = node.Parent;
                // Collects the texts of parameter tokens of the token type checked here, ignoring
                // case, so names already used in this call are filtered out below. For example, if
                // "Total" was already entered, an item whose OrderText is "total" is dropped.
                HashSet<string> prevParams =
                    new HashSet<string>(
                        calltipInfo.ParameterTokens.Where(t => t.Type == 122)
                            .Select(t => t.Text),
                        StringComparer.OrdinalIgnoreCase);
                FunctionNode functionNode;
                switch (calltipInfo.FunctionToken)
                {
                    // These functions take new column names, so they are offered measures at
                    // priority 10, minus names already present in the call.
                    case DaxFunction.AddColumns:
                    case DaxFunction.GroupBy:
                    case DaxFunction.GroupCrossApply:
                    case DaxFunction.Row:
                    case DaxFunction.Summarize:
                    case DaxFunction.SummarizeColumns:
                        return GetACItemsForMeasures(10, false, true).Where(
                            i => !prevParams.Contains(i.OrderText));
                    case DaxFunction.SelectColumns:
                        functionNode = node as FunctionNode;
                        // SelectColumns needs a first argument whose result is a table. Without
                        // one no columns can be derived, and the case breaks to the empty result.
                        if (functionNode == null || functionNode.Args.Length == 0 || functionNode.Args[0] == null ||
                            !functionNode.Args[0].Result.IsTable)
                            break;
                        // Offers the first argument's columns, except those already referenced by
                        // ColumnRefNode arguments, then measures, both filtered against typed
                        // names. The add-all-columns items are appended after that filter, so it
                        // cannot remove them.
                        return GetACItemsForColumns(
                                functionNode.Args[0].Result.Columns.Except(
                                    functionNode.Args.OfType<ColumnRefNode>()
                                        .Select(c => c.Column)),
                                5,
                                true)
                            .Concat(GetACItemsForMeasures(10, false, true))
                            .Where(i => !prevParams.Contains(i.OrderText))
                            .Concat(GetACItemsForAddAllColumns(0, calltipInfo, functionNode));
                }

                // Functions not listed above get no name suggestions.
                break;
            case ParamType.Filter:
                return GetACItemsForFilter(node);
            case ParamType.Numeric:
                // Scalar parameter types offer functions returning that result type at priority
                // 50, followed by the variables in scope that have the same type.
                return GetACItemsForFunctions(ResultType.Numeric, 50, node)
                    .Concat(GetACItemsForVariables(node, ResultType.Numeric, 0));
            case ParamType.String:
                return GetACItemsForFunctions(ResultType.String, 50, node)
                    .Concat(GetACItemsForVariables(node, ResultType.String, 0));
            case ParamType.Date:
                return GetACItemsForFunctions(ResultType.Date, 50, node)
                    .Concat(GetACItemsForVariables(node, ResultType.Date, 0));
            case ParamType.ConstantDate:
                return Enumerable.Empty<AutoCompleteItem>();
            case ParamType.Dates:
                // Dates accept the model's DateTime columns and any function whose metadata says
                // it returns DateTime.
                return GetACItemsForColumns(
                        model.Columns().Where(c => c.DataType == DataType.DateTime),
                        10)
                    .Concat(GetACItemsForFunctions(50, DaxMetadata.Functions.Values.Where(f => f.Returns == ReturnValue.DateTime)));
            case ParamType.Table:
                // Where IsGroupByIteratorTable matches, only CURRENTGROUP is offered in place of
                // the normal table, function and variable list.
                if (IsGroupByIteratorTable(node))
                    return GetACItemsForFunctions(10, DaxFunction.CurrentGroup);
                return GetACItemsForTables(11).Concat(GetACItemsForFunctions(ResultType.Table, 50, node))
                    .Concat(GetACItemsForVariables(node, ResultType.Table, 1));
            case ParamType.CalendarRef:
                // Calendar references are offered only when the semantic engine enables them;
                // otherwise the case breaks to the empty result.
                if (!this.editor.SemanticEngineFeatures.AllowCalendarRefs)
                    break;
                return GetACItemsForCalendars(calltipInfo.FunctionToken, 1);
            case ParamType.NumericColumnRef:
                return GetACItemsForColumns(model.NumericColumns(), 10);
            case ParamType.ColumnRef:
                return GetValidColumnRefs(calltipInfo, node, 10);
            case ParamType.TableRef:
                return GetValidTableRefs(calltipInfo, node, 20);
            case ParamType.MeasureRef:
                return GetACItemsForMeasures(30, false, false);
            case ParamType.Order:
                // calltipInfo is null-checked here, so a missing calltip gets the plain order
                // keywords. Only an ORDERBY call gets the OrderBlanksKeywords list.
                if (calltipInfo != null && calltipInfo.FunctionToken == DaxFunction.OrderBy)
                    return this.generator.OrderBlanksKeywords;
                return this.generator.OrderKeywords;
            case ParamType.DynamicSeriesSelectionCriteria:
                return this.generator.DynamicSeriesSelectionCriteriaKeywords;
            case ParamType.Ties:
                return this.generator.TiesKeywords;
            case ParamType.PathType:
                return this.generator.PathItemTypeKeywords;
            case ParamType.Interval:
                // When the enclosing call's first argument is a calendar reference with a resolved
                // Calendar, the interval keywords come from that function and calendar. Otherwise
                // DATEDIFF gets time intervals, PARALLELPERIOD gets date intervals without the
                // day, and every other function gets the full date interval list.
                if (node.Parent is FunctionNode parent &&
                    parent.ArgCount > 0 &&
                    parent.Args[0] is CalendarRefNode calendarRefNode &&
                    calendarRefNode.Calendar != null)
                    return GetIntervalKeywordsForFunctionAndCalendar(parent.Function, calendarRefNode.Calendar);
                if (calltipInfo.FunctionToken == DaxFunction.DateDiff)
                    return this.generator.TimeIntervalKeywords;
                else if (calltipInfo.FunctionToken == DaxFunction.ParallelPeriod)
                    return this.generator.DateIntervalKeywordsNoDay;
                return this.generator.DateIntervalKeywords;
            case ParamType.Truncation:
            case ParamType.Extension:
                // Truncation and Extension keywords are offered only when the enclosing call's
                // first argument is a calendar reference. Both types share this check and then
                // split on paramTypes.
                if (!(node.Parent is FunctionNode functionNode1) ||
                    functionNode1.ArgCount <= 0 ||
                    !UdfTypeHelper.IsCalendarRef(functionNode1.Args[0]))
                    break;
                if (paramTypes == ParamType.Extension)
                    return this.generator.ExtensionKeywords;
                return this.generator.TruncationKeywords;
            case ParamType.Type:
                return this.generator.DataTypeKeywords;
            case ParamType.NameOfComponent:
                return this.generator.NameOfComponentKeywords;
            case ParamType.NameOfEscaped:
                return this.generator.NameOfEscapedKeywords;
            case ParamType.CrossFilter:
                // The directional list is used only when the engine allows directional cross
                // filtering.
                if (!this.editor.SemanticEngineFeatures.AllowDirectionalCrossFilter)
                    return this.generator.CrossFilterDirectionKeywords;
                return this.generator.CrossFilterDirectionKeywordsDirectional;
            case ParamType.AssociatedColumnsBehaviour:
                return this.generator.AssociatedColumnsBehaviourKeywords;
            case ParamType.TextSearchMatchMode:
                return this.generator.TextSearchMatchModeKeywords;
            case ParamType.Frequency:
                return this.generator.FrequencyKeywords;
            case ParamType.Basis:
                return this.generator.Basis;
            case ParamType.Weekend:
                return this.generator.WeekendKeywords;
            case ParamType.OneColumnDates:
                // One-column date tables come from the oneColumnDateFunctions set, plus variables
                // of type OneColumnDateTable.
                return GetACItemsForFunctions(2, oneColumnDateFunctions)
                    .Concat(GetACItemsForVariables(node, ResultType.OneColumnDateTable, 1));
            case ParamType.Blanks:
                return this.generator.BlanksKeywords;
            case ParamType.OrderBy:
                return GetACItemsForFunctions(10, DaxFunction.OrderBy);
            case ParamType.PartitionBy:
                return GetACItemsForFunctions(10, DaxFunction.PartitionBy);
            case ParamType.MatchBy:
                return GetACItemsForFunctions(10, DaxFunction.MatchBy);
            case ParamType.EndBehavior:
                // End-behavior keywords, like Truncation and Extension, depend on the first
                // argument being a calendar reference.
                if (!(node.Parent is FunctionNode functionNode2) ||
                    functionNode2.ArgCount <= 0 ||
                    !UdfTypeHelper.IsCalendarRef(functionNode2.Args[0]))
                    break;
                return this.generator.EndBehaviorKeywords;
            case ParamType.Special:
                // For INFO functions whose enclosing call yields a table, the suggestions are that
                // table's columns. Columns whose names already appear among the parameter tokens
                // are dropped, compared with DaxObjectNameComparison.EqualsI. If the node does not
                // meet these conditions, control continues to the function switch below.
                if (IsInfoFunction(calltipInfo.FunctionToken))
                {
                    FunctionNode functionNode3 = node.Parent as FunctionNode;
                    if (functionNode3 != null && IsInfoFunction(functionNode3.Function) && functionNode3.Result.IsTable)
                        return GetACItemsForInfoFunction(
                            functionNode3.Result.Columns.Where(c =>
                                !calltipInfo.ParameterTokens.Any(t => DaxObjectNameComparison.EqualsI(t.Text, c.Name))));
                }

                switch (calltipInfo.FunctionToken)
                {
                    case DaxFunction.GroupBy:
                        // GROUPBY's column-name parameter gets column references. Any other
                        // special parameter of GROUPBY gets the scalar iterator functions.
                        if (calltipInfo.Parameter.Name == "GroupBy_ColumnName")
                            return GetValidColumnRefs(calltipInfo, node, 10);
                        return
                            GetACItemsForFunctions(
                                10,
                                DaxMetadata.Functions.Values.Where(v => DaxMetadata.IsScalarIterator(v.Token)));
                    case DaxFunction.GroupCrossApply:
                        return
                            GetValidColumnRefs(calltipInfo, node, 10).Concat(
                                GetACItemsForFunctions(
                                    50,
                                    DaxFunction.RollupAddIsSubtotal));
                    case DaxFunction.GroupCrossApplyTable:
                    case DaxFunction.Rollup:
                    case DaxFunction.RollupGroup:
                    case DaxFunction.Sample:
                        return GetValidColumnRefs(calltipInfo, node, 10);
                    case DaxFunction.Summarize:
                        return
                            GetValidColumnRefs(calltipInfo, node, 10).Concat(
                                GetACItemsForFunctions(
                                    50,
                                    DaxFunction.Rollup,
                                    DaxFunction.RollupGroup));
                    case DaxFunction.SummarizeColumns:
                        return
                            GetValidColumnRefs(calltipInfo, node, 10).Concat(
                                GetACItemsForFunctions(
                                    50,
                                    DaxFunction.RollupAddIsSubtotal,
                                    DaxFunction.RollupGroup));
                    // WINDOW's special parameter offers two keywords from the generator, chosen by
                    // the ids passed to Keyword.
                    case DaxFunction.Window:
                        return new AutoCompleteItem[]
                        {
                            this.generator.Keyword(58, 1),
                            this.generator.Keyword(59, 1)
                        };
                }

                break;
        }

        // Shared fallback for every case that breaks instead of returning.
        return Enumerable.Empty<AutoCompleteItem>();
    }

    /// <summary>
    /// Without calltip context, every table is offered at the given priority. For ALLEXCEPT,
    /// parameters after the first offer the tables expanded from the first argument's table, minus
    /// those already named. For the ALL family, the first parameter offers all tables at priority
    /// 5. RELATEDTABLE offers the tables related in the parent node's evaluation context.
    /// </summary>
    private IEnumerable<AutoCompleteItem> GetValidTableRefs(
        CalltipInfo calltipInfo,
        DaxBaseNode node,
        int priority)
    {
        if (calltipInfo == null)
            return GetACItemsForTables(priority);
        switch (calltipInfo.FunctionToken)
        {
            case DaxFunction.AllExcept:
                if (calltipInfo.CurrentParamIndex == 0)
                    return GetACItemsForTables(5);
                // Resolves the table name of each parameter before the current one. For example,
                // at index 2 this reads parameters 0 and 1, so both names are excluded below.
                List<string> prevTables =
                    Enumerable.Range(0, calltipInfo.CurrentParamIndex)
                              .Select(n => GetTableFromParameter(calltipInfo, n, out Table _))
                              .ToList();
                Table table1;
                // The first parameter is resolved again to get its Table object. If it cannot be
                // resolved, the method falls back to all tables.
                GetTableFromParameter(calltipInfo, 0, out table1);
                if (table1 == null)
                    return GetACItemsForTables(priority);
                var rest =
                    GetExpandedTables(table1).Where(
                        t => !prevTables.Contains(t.Name));
                return GetACItemsForTables(rest, priority);
            case DaxFunction.All:
            case DaxFunction.AllCrossFiltered:
            case DaxFunction.AllNoBlankRow:
            case DaxFunction.AllSelected:
            case DaxFunction.RemoveFilters:
                if (calltipInfo.CurrentParamIndex == 0)
                    return GetACItemsForTables(5);
                // Later parameters of these functions fall through to the full table list.
                break;
            case DaxFunction.RelatedTable:
                return GetACItemsForTables(node.Parent.EvaluationContext.GetRelatedTables(), priority);
        }

        return GetACItemsForTables(priority);
    }

    /// <summary>
    /// Returns a model table's columns, skipping RowNumber columns, plus the query's column
    /// declarations that target that table. If no model table has the name, it looks for a query
    /// table declaration. A null name or an unknown table gives an empty sequence.
    /// </summary>
    private IEnumerable<DaxColumn> GetColumnsForTable(string tableName)
    {
        if (tableName == null)
            return Enumerable.Empty<DaxColumn>();
        Table table = this.model.Tables.Find(tableName);
        if (table != null)
        {
            // With no query node or no column declarations, only the model columns are returned.
            if (this.queryNode == null || this.queryNode.ColumnDeclarations.Count == 0)
                return table.Columns.Where(c => c.Type != ColumnType.RowNumber).Select(c => new DaxColumn(c));
            return table.Columns.Where(c => c.Type != ColumnType.RowNumber).Select(c => new DaxColumn(c))
                        .Concat(this.queryNode.ColumnDeclarations.Where(cd => cd.Table == table)
                                .Select(cd => new DaxColumn(cd, false)));
        }

        // Names not found in the model may be tables declared in the query itself.
        if (this.queryNode != null)
        {
            TableDeclarationNode tableDeclarationNode;
            if (this.queryNode.TableDeclarations.Get(tableName, out tableDeclarationNode))
                return (IEnumerable<DaxColumn>)tableDeclarationNode.Columns;
        }

        return Enumerable.Empty<DaxColumn>();
    }

    /// <summary>
    /// Without a query node, every model column is wrapped as is. With one, each model table and
    /// each query-declared table goes through GetColumnsForTable, so query column declarations are
    /// included and RowNumber columns are dropped in that path.
    /// </summary>
    private IEnumerable<DaxColumn> GetModelColumns()
    {
        if (queryNode == null)
            return model.Columns().Select(c => new DaxColumn(c));
        return model.Tables.SelectMany(t => GetColumnsForTable(t.Name))
            .Concat(queryNode.TableDeclarations.SelectMany(tdn => GetColumnsForTable(tdn.TableName)));
    }
}
