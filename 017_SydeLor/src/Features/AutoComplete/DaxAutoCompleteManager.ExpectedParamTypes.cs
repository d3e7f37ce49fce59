/*
 * Works out which kinds of value the current autocomplete position accepts, and builds some of the
 * candidate lists. DetermineExpectedParamTypes reads the token that opened the current context,
 * the syntax node and an optional calltip. When the opener alone doesn't settle the answer, it
 * recurses on an earlier token or an enclosing function, and it hands parameter positions to
 * DetermineExpectedParamTypesFromCalltip. ExpressionType gives the fallback from the editor mode
 * and AllowTableOrScalar. Results are ParamType flags that are OR-ed together. GetACItemsForFilter
 * lazily yields ranked columns, measures, functions, variables and tables for filter arguments,
 * and GetACItemsForAddAllColumns builds one item that inserts every column of a table argument.
 */
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Ast.Visitor;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;
using SydeLor.Contracts;
using SydeLor.Features.Calltips;
using SydeLor.Shared.Localization;
using SydeLor.Utilities;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SydeLor.Features.AutoComplete
{
    public partial class DaxAutoCompleteManager : IAutoCompleteManager<AutoCompleteItem>
    {
        private ParamType DetermineExpectedParamTypesFromCalltip(CalltipInfo calltip, DaxBaseNode node)
        {
            // Without a current parameter or with a negative index there is no argument slot to
            // type, so nothing is expected.
            if (calltip.Parameter == null || calltip.CurrentParamIndex < 0)
                return ParamType.None;
            // User-defined function parameters are mapped from their declared spec: the scalar
            // subtype decides first, then the general type, then the evaluation kind.
            if (calltip.Parameter is UdfParameterMetadata parameter)
            {
                switch (parameter.Spec.SubType)
                {
                    case ParamSubType.ScalarBool:
                        return ParamType.Logical;
                    case ParamSubType.ScalarDateTime:
                        // A datetime parameter accepts both date expressions and constant date
                        // literals.
                        return ParamType.Date | ParamType.ConstantDate;
                    case ParamSubType.ScalarDecimal:
                    case ParamSubType.ScalarDouble:
                    case ParamSubType.ScalarInt:
                    case ParamSubType.ScalarNumeric:
                        return ParamType.Number;
                    case ParamSubType.ScalarStr:
                        return ParamType.Text;
                    case ParamSubType.AnyScalar:
                        return ParamType.Scalar;
                    default:
                        switch (parameter.Spec.Type)
                        {
                            case Dax.Analyzer.ParamType.AnyExpression:
                                return ParamType.AnyExpression;
                            case Dax.Analyzer.ParamType.Variant:
                                // A variant parameter accepts any value result, including Dates,
                                // but not column, measure or table references.
                                return ParamType.Number | ParamType.Text | ParamType.Date | ParamType.Dates | ParamType.Table | ParamType.Logical;
                            case Dax.Analyzer.ParamType.Column:
                                return ParamType.ColumnRef;
                            case Dax.Analyzer.ParamType.Measure:
                                return ParamType.MeasureRef;
                            case Dax.Analyzer.ParamType.Table:
                                return ParamType.TableRef;
                            case Dax.Analyzer.ParamType.Scalar:
                                return ParamType.Scalar;
                            case Dax.Analyzer.ParamType.TableExpression:
                                return ParamType.Table;
                            default:
                                // If neither subtype nor type matched, a kind other than Anything
                                // gives the broad value set and Anything gives AnyExpression.
                                if (parameter.Spec.Kind != EvalKind.Anything)
                                    return ParamType.Number | ParamType.Text | ParamType.Date | ParamType.Dates | ParamType.Table | ParamType.Logical;
                                return ParamType.AnyExpression;
                        }
                }
            }
            else
            {
                // Built-in functions: the flags from each syntax alternative are OR-ed, so a slot
                // that takes text in one overload and a number in another accepts both.
                ParamType paramType = ParamType.None;
                foreach (var syn in calltip.SyntaxAlternatives)
                {
                    // The Special flag is added for an info function's RestrictionName parameter;
                    // repeating it once per alternative does no harm because OR-ing is idempotent.
                    if (IsInfoFunction(calltip.Function.Token) && calltip.Parameter.Name == "RestrictionName")
                        paramType |= ParamType.Special;
                    ParamType mappedType;
                    // The lookup key is the function token plus the alternative's own parameter
                    // name, falling back to the calltip's parameter name when the alternative has
                    // none.
                    if (ParamTypeMap.TryGetValue((calltip.Function.Token, syn.Parameter?.Name ?? calltip.Parameter.Name), out mappedType))
                        paramType |= mappedType;
                }
                // The narrowing applies only when FORMAT's flags are exactly Number, Text, Date,
                // ColumnRef and Logical, and no other combination.
                if (calltip.FunctionToken == DaxFunction.Format && paramType == (ParamType.Number | ParamType.Text | ParamType.Date | ParamType.ColumnRef | ParamType.Logical))
                {
                    // Finds the nearest enclosing call whose function is one of
                    // FunctionNode.WindowFunctions.
                    var filterFunction = node.GetFirstAncestorFunction(n => n.IsFunction(FunctionNode.WindowFunctions, out _));
                    if (filterFunction != null)
                    {
                        // TakeWhile stops at the first argument that is a FORMAT call. If every
                        // argument before it has a scalar result (or there are none), FORMAT here
                        // may only take a column reference.
                        if (!filterFunction.Args.TakeWhile(a => !a.IsFunction(DaxFunction.Format)).Any(a => !a.Result.IsScalar))
                            paramType = ParamType.ColumnRef;
                    }
                }
                return paramType;
            }
        }

        /// <summary>
        /// In the shown code this is read only by ExpressionType in Object mode; when true, both
        /// table and scalar results are offered.
        /// </summary>
        public bool AllowTableOrScalar { get; set; }

        /// <summary>
        /// Fallback expected type when no argument slot applies. For example, Object mode with
        /// AllowTableOrScalar false and an object that expects a table gives Table, the same
        /// without a table gives Scalar, and Query mode always gives Table.
        /// </summary>
        private ParamType ExpressionType()
        {
            switch (editor.Mode)
            {
                case DaxEditMode.Object:
                    if (AllowTableOrScalar == false && editor.Object?.ExpectsTable == true)
                        return ParamType.Table;
                    if (AllowTableOrScalar == false)
                        return ParamType.Scalar;
                    return ParamType.Number | ParamType.Text | ParamType.Date | ParamType.Table | ParamType.Logical;
                case DaxEditMode.Query:
                    return ParamType.Table;
                default:
                    // Any mode other than Object and Query expects DDL.
                    return ParamType.DDL;
            }
        }

        /// <summary>
        /// Dispatches on openerToken.Type. The fixed token types are tested in order, so earlier
        /// checks win. Some cases re-enter this method with an earlier token, or with an enclosing
        /// function and a fresh calltip.
        /// </summary>
        private ParamType DetermineExpectedParamTypes(DaxBaseNode node, IToken openerToken, int position, CalltipInfo calltip = null)
        {
            // A descending ORDER BY position, whether at the node itself or at the opener node's
            // nearest OrderByNode ancestor, only needs an order item.
            if (node is OrderByNode orderBy && orderBy.Order == Order.DESC)
                return ParamType.Order;
            if (node is QueryNode && openerNode.GetFirstAncestor<OrderByNode>(true)?.Order == Order.DESC)
                return ParamType.Order;
            if (openerToken.Type == 150)
                return ParamType.AnyExpression;
            if (openerToken.Type == 127)
                return ParamType.Scalar;
            if (openerToken.Type == 23)
                return ParamType.Table;
            // For these three opener types the calltip decides. With no calltip the structure and
            // editor mode decide; with a calltip at index -1 nothing is expected.
            if (openerToken.IsOneOf(TokenConstants.EOF, 20, 15))
            {
                if (calltip == null)
                {
                    // Inside a table constructor, an element after this opener is a scalar.
                    if (openerToken.Type == 20 && node.HasAncestor<TableConstructorNode>())
                        return ParamType.Scalar;
                    if (openerToken.Type == 20)
                    {
                        if (node.Parent is VariableDeclarationBlockNode parent)
                        {
                            // A variable block that is a function argument takes its expected type
                            // from that function. The method recurses with the token just before
                            // the block as opener and a calltip built at the block's start.
                            if (parent.Parent is FunctionNode)
                                return DetermineExpectedParamTypes(parent.Parent, DaxParserHelper.GetTokenAtPos(tokens, parent.FromChar - 1), position, CalltipDeterminer.GetCalltip(tokens, parent.FromChar, true, editor.ModelMetadataProvider));
                            if (parent.Parent is MeasureDeclarationNode)
                                return ParamType.Scalar;
                            if (parent.Parent is TableDeclarationNode)
                                return ParamType.Table;
                            if (parent.Parent is ColumnDeclarationNode)
                                return ParamType.Scalar;
                            if (parent.Parent is EvaluateNode)
                                return ParamType.Table;
                            // With no usable parent, a scalar editor object makes the variable's
                            // return scalar; otherwise the broad value set without Dates is
                            // offered.
                            if ((parent.Parent == null || parent.Parent is UnknownNode) && editor.Object != null && editor.Object.IsScalar())
                                return ParamType.Scalar;
                            return ParamType.Number | ParamType.Text | ParamType.Date | ParamType.Table | ParamType.Logical;
                        }
                    }
                    return ExpressionType();
                }
                else if (calltip.CurrentParamIndex >= 0)
                    return DetermineExpectedParamTypesFromCalltip(calltip, node);
                return ParamType.None;
            }
            if (openerToken.Type == 140)
            {
                // Looks two tokens back to tell apart two patterns that share this opener: one
                // takes any value result and the other takes a table.
                IToken prev = DaxParserHelper.GetPrev(openerToken, tokens);
                if (prev.Type == 125 && DaxParserHelper.GetPrev(prev, tokens).Type == 21)
                    return ParamType.Number | ParamType.Text | ParamType.Date | ParamType.Table | ParamType.Logical;
                if (prev.IsOneOf(125, 123) && DaxParserHelper.GetPrev(prev, tokens).Type == 9)
                    return ParamType.Table;
            }
            // Opener types 132 to 148 inclusive, and type 22, all expect a scalar operand.
            if ((openerToken.Type >= 132 && openerToken.Type <= 148) || openerToken.Type == 22)
                return ParamType.Scalar;
            if (openerToken.Type == 124)
            {
                // Only applies when no calltip parameter is active; otherwise the check at the end
                // handles this opener through the calltip.
                if (calltip == null || calltip.CurrentParamIndex == -1)
                {
                    // The position must lie strictly after the token's start and at or before its
                    // end, that is, inside the token and not at its first character.
                    if (openerToken.StartIndex < position && position <= openerToken.StopIndex)
                    {
                        IToken prev = DaxParserHelper.GetPrev(openerToken, tokens);
                        // A possible table reference directly touching the token, with no gap
                        // between the two, is skipped too, so the recursion types the token before
                        // both.
                        if (DaxParserHelper.IsMaybeTableRef(prev) && prev.StopIndex + 1 == openerToken.StartIndex)
                            prev = DaxParserHelper.GetPrev(prev, tokens);
                        return DetermineExpectedParamTypes(node, prev, position, calltip);
                    }
                }
            }
            // For these opener types only the calltip parameter can give a type; without an active
            // parameter nothing is expected.
            if (openerToken.IsOneOf(149, 131, 129, 124, 123))
            {
                if (calltip == null || calltip.CurrentParamIndex == -1)
                    return ParamType.None;
                return DetermineExpectedParamTypesFromCalltip(calltip, node);
            }
            return ParamType.None;
        }

        private bool IsPlaceholder(DaxBaseNode node)
        {
            // True only for a literal node whose value equals the placeHolder field.
            return node is LiteralNode literal && literal.Value == placeHolder;
        }

        /// <summary>
        /// Lazily yields items, each with a priority offset from a base of zero, so columns at -2
        /// sort apart from measures at +50 and aggregators at +55.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsForFilter(DaxBaseNode node)
        {
            int priority = 0;
            // With no predicate column pinned by the evaluation rule, every model column is
            // offered.
            if (node.EvaluationRule.ScalarPredicateColumns.Count == 0)
            {
                foreach (var item in GetACItemsForColumns(model.Columns(), priority - 2))
                    yield return item;
            }
            else
            {
                // Only the first predicate column is used to pick the table whose columns are
                // offered.
                var col = node.EvaluationRule.ScalarPredicateColumns[0];
                if (node.EvaluationRule.AllowMultipleColumnPredicates)
                {
                    // Columns come from the model table plus any query-declared columns attached
                    // to that same table object. If there is no model table, a query-level table
                    // declaration with a matching name (compared with EqualsI) supplies them
                    // instead.
                    var tomTable = model.Tables.Find(col.TableName);
                    var columns = new List<DaxColumn>();
                    if (tomTable != null)
                    {
                        columns.AddRange(tomTable.GetColumns().Select(c => new DaxColumn(c)));
                        var queryNode = node.GetFirstAncestor<QueryNode>(true);
                        if (queryNode != null && queryNode.ColumnDeclarations != null)
                        {
                            columns.AddRange(queryNode.ColumnDeclarations
                                .Where(cd => ReferenceEquals(cd.Table, tomTable))
                                .Select(cd => new DaxColumn(cd, true)));
                        }
                    }
                    else
                    {
                        var queryNode = node.GetFirstAncestor<QueryNode>(true);
                        if (queryNode != null && queryNode.TableDeclarations != null)
                        {
                            var tableDeclaration = queryNode.TableDeclarations.FirstOrDefault(td => td.TableName.EqualsI(col.TableName));
                            if (tableDeclaration != null)
                                columns.AddRange(tableDeclaration.Columns);
                        }
                    }
                    if (columns.Count > 0)
                    {
                        foreach (var item in GetACItemsForColumns(columns, priority - 2, false))
                            yield return item;
                    }
                }
                else
                    yield return GetACItemForColumn(col, priority + 2);
                // Shortcut measures and aggregator functions are offered only when the semantic
                // engine feature allows them.
                if (editor.SemanticEngineFeatures.AllowCalculateShortcutMeasuresAndAggFunctions)
                {
                    foreach (var item in GetACItemsForMeasures(priority + 50, false, false))
                        yield return item;
                    foreach (var item in GetACItemsForFunctions(priority + 55, DaxMetadata.Functions.Values.Where(f => DaxMetadata.IsAggregator(f.Token))))
                        yield return item;
                }
            }
            // Filter-producing items are offered when the parent doesn't evaluate in
            // ExceptContext, or when the node is still the placeholder directly under KEEPFILTERS
            // or a non-visual node.
            if (node.Result.IsFilter() && (node.Parent.EvaluationRule.Type != EvaluationRuleType.ExceptContext || (IsPlaceholder(node) && node.Parent is KeepFiltersNode or NonVisualNode)))
            {
                foreach (var item in GetACItemsForVariables(node, ResultType.Table, priority + 0))
                    yield return item;
                foreach (var item in GetACItemsForFunctions(priority + 4, DaxMetadata.Functions.Values.Where(f => DaxMetadata.IsFilterFunction(f) && IsAllowedAt(f, node))))
                    yield return item;
                foreach (var item in GetACItemsForFunctions(priority + 4, GetAutoCompleteUdfs().Where(u => DaxMetadata.ReturnsScalar(u) || DaxMetadata.ReturnsTable(u))))
                    yield return item;
                foreach (var item in GetACItemsForTables(priority + 5))
                    yield return item;
            }
            if (node.Parent is BinaryNode binaryNode && BinaryNodeHelper.IsComparison(binaryNode.Operator))
            {
                // The operand on the other side of the comparison decides the candidates. A date
                // or numeric sibling offers date or numeric variables and functions; otherwise
                // text ones are offered.
                if (BinaryNodeHelper.IsDateOrNumeric((binaryNode.Left == node ? binaryNode.Right : binaryNode.Left).Result.DataType))
                {
                    foreach (var item in GetACItemsForVariables(node, ResultType.DateOrNumeric, priority + 0))
                        yield return item;
                    foreach (var item in GetACItemsForFunctions(priority + 10, DaxMetadata.Functions.Values.Where(f => DaxMetadata.AllowedInScalarPredicate(f) && (DaxMetadata.ReturnsNumeric(f) || DaxMetadata.ReturnsDate(f)))))
                        yield return item;
                }
                else
                {
                    foreach (var item in GetACItemsForVariables(node, ResultType.String, priority + 0))
                        yield return item;
                    foreach (var item in GetACItemsForFunctions(priority + 10, DaxMetadata.Functions.Values.Where(f => DaxMetadata.AllowedInScalarPredicate(f) && DaxMetadata.ReturnsText(f))))
                        yield return item;
                }
            }
            else
            {
                // Outside a comparison, every function allowed in a scalar predicate is offered.
                foreach (var item in GetACItemsForFunctions(priority + 10, DaxMetadata.Functions.Values.Where(f => DaxMetadata.AllowedInScalarPredicate(f))))
                    yield return item;
            }
        }

        private AutoCompleteItem[] GetACItemsForAddAllColumns(int priority, CalltipInfo calltip, FunctionNode fn)
        {
            // Returns nothing when the cursor is on a parameter other than index 1 and the call
            // already has more than two arguments.
            if (calltip.CurrentParamIndex != 1 && fn.Args.Length > 2)
                return Array.Empty<AutoCompleteItem>();

            // Editor calls go through Invoke so they run on the UI thread.
            int tableParamLine = calltip.ParameterTokens[0].Line - 1;
            string indent = (string)editor.Invoke(new Func<string>(() =>
            {
                return FormattingUtil.GetIndentC(editor.GetIndent(tableParamLine), formatOptions);
            }));
            // When pos is on the table argument's own line, the insertion starts with a newline
            // and indent so the pairs begin on a fresh line.
            bool isFirst = (bool)editor.Invoke(new Func<bool>(() =>
            {
                return editor.LineFromPosition(pos) == tableParamLine;
            }));
            return new[] {
                new AutoCompleteItem {
                    DisplayText = Strings.InsertAllColumns,
                    Priority = priority,
                    DefaultSelect = true,
                    ItemType = AutoCompleteItemType.Column,
                    ReplaceText = ((isFirst ? "\n" + indent : "")
                        + String.Join(",\n" + indent, fn.Args[0].Result.Columns.Select(c => "\"" + c.Name.Replace("\"", "\"\"") + "\", " + FormattingUtil.GetRef(c, formatOptions)))),
                    AllowFiltering = false,
                    Tag = 1001
                }
            };
        }

        private IEnumerable<AutoCompleteItem> GetIntervalKeywordsForFunctionAndCalendar(DaxFunction function, Calendar calendar)
        {
            // Filters the date keywords down to those compatible with this function and calendar,
            // and wraps each as a keyword item; the sequence is evaluated lazily.
            return DateKeywords
                .Where(k => CalendarHelper.IsCalendarIntervalCompatible(function, calendar, k))
                .Select(k => generator.Keyword(k));
        }
    }
}
