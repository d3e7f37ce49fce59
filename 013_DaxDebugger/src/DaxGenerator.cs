/*
 * Builds DAX debug queries that reproduce the evaluation context around an expression being
 * debugged, and the per-item expressions that return its values. WrapCurrentContext walks the
 * evaluation context stack outward from a starting index. For each context it first wraps the
 * variables and UDF parameters in scope between the current AST node and that context. It then
 * optionally adds branch-condition columns. Finally it wraps the expression for the context's
 * kind: outer filter, context transition, filter or row context. The caller's column-name list is
 * filled in along the way, and the entry point's local variables are wrapped last.
 */
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Ast.Visitor;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Syntax;
using Dax.Analyzer.Util;
using SydeLor;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using WelriTia.TOMWrapper;
using static Dax.Analyzer.Syntax.DaxSyntaxFactory;

namespace Dax.Debugger
{
	internal class DaxGenerator
	{
		// Creates a DAX query with filters applied from the current outer filter context for the selected measure(s).
		private readonly DaxInfo cache;
		/// <summary>
		/// Variable and measure names used inside generated queries; the debug measure is defined
		/// by WrapOuterFilterContextFullQuery and tested as the IF condition of each debugged
		/// column.
		/// </summary>
		private const string CoreVariable = "__te3_core";
		private const string CoreVariable2 = "__te3_core2";
		private const string DebugMeasure = "__te3_dbg";
		/// <summary>
		/// Upper bound on rows returned by GetRowContextSampleQuery, passed to TOPN or TOPNSKIP.
		/// </summary>
		private const int MaxRowContextSampleRows = 1000;
		/// <summary>
		/// Both features fall back when the engine lacks the function or the caller disables it:
		/// TREATAS is passed to WithFilters as a flag, and ISINSCOPE is replaced by HASONEVALUE in
		/// the debug measure.
		/// </summary>
		private bool AllowTreatAs => cache.EngineFeatures.SupportsFunction(DaxFunction.TREATAS) && !DisableTreatAs;
		private bool AllowIsInScope => cache.EngineFeatures.SupportsFunction(DaxFunction.ISINSCOPE) && !DisableIsInScope;
		public DaxGenerator(DaxInfo cache)
		{
			this.cache = cache;
		}
		public bool EvaluateBranches { get; init; }
		public bool EvaluateRowContextCounts { get; init; }
		public bool GenerateFullQuery { get; init; }
		public bool DisableIsInScope { get; init; }
		public bool DisableTreatAs { get; init; }

		private string GetDax(DaxBaseNode node) => cache.Script.GetDax(node);
		/// <summary>
		/// Converts an AST node into syntax, using the script text of that node through GetDax.
		/// </summary>
		private DaxExpression Syntax(DaxBaseNode node) => DebugSyntax.Of(node, GetDax);

		/// <summary>
		/// Climbs from node through its parents while include holds, wrapping the expression in VAR
		/// declarations that are in scope there. lastNode receives the first node that failed the
		/// predicate, or null at the root, so the caller can resume from it for the next context.
		/// </summary>
		private DebugExpression WrapVariables(DebugExpression expression, DaxBaseNode node, System.Predicate<DaxBaseNode> include, out DaxBaseNode lastNode, VariableDeclarationBlockNode? evaluatedBlock = null)
		{
			while (node != null && include(node))
			{
				// For a variable inside a block, only the variables declared before it are
				// wrapped. For example, when evaluating b in VAR a, VAR b, VAR c, IndexOf gives 1,
				// so only a is declared.
				if (node is VariableDeclarationNode v && v.Parent is IVariableDeclarationBlock block)
				{
					// Wrap any variables before this one inside of  VAR v = blah RETURN
					var count = block.Variables.IndexOf(v);
					if (count > 0)
						expression = expression.WithVariables(block.Variables.Take(count).Select(ToDeclaration));

					node = node.Parent;
					continue;
				}

				// The variable declaration block of the node we're currently evaluating:
				if (node is IVariableDeclarationBlock blockB && node != evaluatedBlock)
					expression = expression.WithVariables(blockB.Variables.Select(ToDeclaration));

				expression = WrapParameters(expression, node);
				node = node.Parent;
			}

			lastNode = node;
			return expression;
		}

		/// <summary>
		/// Only a node that is the body of a UDF invocation gets that invocation's parameters bound
		/// as variables; any other node returns the expression unchanged.
		/// </summary>
		private DebugExpression WrapParameters(DebugExpression expression, DaxBaseNode node)
		{
			if (node?.Parent is not UdfInvocationNode invocation || invocation.Body != node)
				return expression;
			return expression.WithVariables(UdfScopes.Parameters(invocation, Syntax));
		}

		/// <summary>
		/// Wraps the DAX expression in additional layers that take into account of the current filter contexts, evaluates any applicable branching conditions.
		/// </summary>
		/// <param name="dax">The DAX expression to wrap.</param>
		/// <param name="columnNames">A collection of aliases to include into the SELECTCOLUMNS of the final query.</param>
		/// <param name="node">The node in the ColumnExpressionTree corresponding to the current evaluation context</param>
		/// <param name="contextStack">The evaluation context stack</param>
		/// <param name="contextStackIndex">The index of the first item on the stack for which to wrap contexts</param>
		public DebugExpression WrapCurrentContext(DebugExpression dax, IList<string> columnNames, CallTreeNode? node, EvaluationContextStack contextStack, int contextStackIndex = 0)
		{
			// The unwrapped expression is kept so branch-condition columns can be added around the
			// original core rather than around the later wrappers.
			var core = dax.Expression;
			DaxBaseNode? parsedNode = node?.DaxNode;
			VariableDeclarationBlockNode? evaluatedBlock = parsedNode as VariableDeclarationBlockNode;
			// contextStackIndex lets callers skip inner contexts. GetRowContextSampleQuery uses it
			// to start just above the row context it samples.
			for (var i = contextStackIndex; i < contextStack.Count; i++)
			{
				var context = contextStack[i];
				// Only AST nodes whose owning context is this stack entry are wrapped in this
				// pass; the next pass starts from the node where this one stopped.
				dax = WrapVariables(dax, parsedNode, n => contextStack.GetFromNode(n) == context, out var lastNode, evaluatedBlock);
				parsedNode = lastNode;
				if (EvaluateBranches)
				{
					// Climbs the call tree up to the node directly under the context's generating
					// node, adding branch columns for each function call passed on the way.
					while (node != null && context.GeneratingNode?.Parent != node.DaxNode)
					{
						if (node.DaxNode is FunctionNode fn)
							dax = WrapBranchConditions(dax, columnNames, node, fn, core);
						node = node.Parent;
					}
				}
				dax = WrapCallStackItemInternal(context, columnNames, dax);
			}
			dax = IncludeLocalVariables(dax);
			return dax;
		}

		/// <summary>
		/// Adds a column per branching condition under the name _B{call tree id}, and appends each
		/// name to columnNames so the final query selects it. Other functions add nothing.
		/// </summary>
		private DebugExpression WrapBranchConditions(DebugExpression dax, IList<string> columnNames, CallTreeNode node, FunctionNode fn, DaxExpression core)
		{
			List<DaxExpression> columns = new();

			// For an IF(...), evaluate condition and add to results
			if (fn.Function is DaxFunction.IF or DaxFunction.IF_EAGER)
			{
				var columnName = $"_B{node.Id}";
				columns.AddRange([
					Str(columnName),
					Syntax(fn.Args[0])
				]);
				columnNames.Add(columnName);
			}

			// For a SWITCH(TRUE(), cond1, ...), evaluate each condition and add to results
			if (fn.Function is DaxFunction.SWITCH)
			{
				var columnName = $"_B{node.Id}";
				columns.AddRange([
					Str(columnName),
					Syntax(fn.Args[0])
				]);
				columnNames.Add(columnName);
				// SWITCH conditions sit at odd argument indices, and the last argument is skipped.
				// SWITCH(TRUE(), c1, r1, c2, r2, else) has 6 args, so i takes 1 and 3, giving c1
				// and c2. Without the else it has 5 args, and i still takes only 1 and 3.
				for (int i = 1; i < fn.Args.Length - 1; i += 2)
				{
					// Each condition column is named from the IF/SWITCH node id plus the id of the
					// call tree child at the same argument index.
					columnName = $"_B{node.Id}_{node.Children[i].Id}";
					columns.AddRange([
						Str(columnName),
						Syntax(fn.Args[i])
					]);
					columnNames.Add(columnName);
				}
			}

			// Add the calculated branching conditions columns to the query result
			if (columns.Count > 0)
				dax = dax.WithInnerReturnWrap(DaxFunction.ADDCOLUMNS, columns, core);
			return dax;
		}

		public DebugExpression IncludeLocalVariables(DebugExpression expression)
		{
			// When the entry point's parent declares no variables, the expression is returned
			// without walking the tree.
			if (cache.EntryPoint.ParentNode.GetVariables().ToImmutableList().IsEmpty) return expression;
			// The predicate accepts every node, so the walk runs up to the root.
			return WrapVariables(expression, cache.EntryPoint.ParentNode, n => true, out var lastNode);
		}

		/// <summary>
		/// Picks the wrapping by context kind. Outer filter contexts are checked before the general
		/// FilterContext case; a context matching none of the kinds is returned unchanged.
		/// </summary>
		private DebugExpression WrapCallStackItemInternal(CallStackItem item, IList<string> columnNames, DebugExpression dax)
		{
			if (item.Context is OuterFilterContext ofContext)
				return WrapOuterFilterContext(item, columnNames, dax, ofContext);

			if (item.Context is ContextTransition)  // A context transition is evaluated by wrapping the expression in CALCULATETABLE
				return dax.WithWrap(DaxFunction.CALCULATETABLE, []);

			if (item.Context is FilterContext filterContext)
				return WrapFilterContext(dax, filterContext);

			if (item.Context is RowContext rowContext)
				return dax.With(WrapRowContext(item, columnNames, dax.Expression, rowContext));

			return dax;
		}

		private DebugExpression WrapFilterContext(DebugExpression dax, FilterContext fc)
		{
			// With no rewritable filter arguments, no CALCULATETABLE layer is added.
			var filters = RewriteFilterContext(fc);
			if (!filters.IsEmpty)
				return dax.WithWrap(DaxFunction.CALCULATETABLE, filters);
			return dax;
		}

		private DebugExpression WrapOuterFilterContext(CallStackItem item, IList<string> columnNames, DebugExpression dax, OuterFilterContext ofContext)
		{
			// Determine whether we can get away with a simple TREATAS(), or if we need a full DAX query:
			var expr = Analyze(dax.Expression);
			if (ShouldUseFullQuery(expr))
				return WrapOuterFilterContextFullQuery(dax, expr, ofContext);
			return dax.WithFilters(ofContext, AllowTreatAs, cache);
		}

		private DaxBaseNode Analyze(DaxExpression expression)
			=> DaxHelper.Parse(cache, DebugSyntax.Emit(expression), strict: true).SemanticTree;

		private bool ShouldUseFullQuery(DaxBaseNode tableExpr)
		{
			// The user has explicitly requested full queries:
			if (GenerateFullQuery) return true;

			// ALLSELECTED, or a window function over ORDERBY, in expression?
			if (tableExpr.Bfs(false).OfType<FunctionNode>().Any(FunctionRequiresFullQuery))
				return true;

			return false;
		}

		private static bool FunctionRequiresFullQuery(FunctionNode node)
		{
			// Function = ALLSELECTED
			if (node.Function == DaxFunction.ALLSELECTED)
				return true;

			// Window function with Input = ORDERBY(..)
			if (node.IsWindowFunction() && node.GetWindowInputNode().IsFunction(DaxFunction.ORDERBY))
				return true;

			return false;
		}

		/// <summary>
		/// When node lies inside one argument of the filtering function, only that argument is
		/// rewritten. The walk stops at the direct child of fc.SourceNode and uses its ArgIndex,
		/// and returns empty if the root is reached without meeting it.
		/// </summary>
		public ImmutableArray<DaxExpression> RewriteFilterContext(FilterContext fc, DaxBaseNode node)
		{
			// If we are at fc.SourceNode, all filter arguments apply:
			if (node == fc.SourceNode) return RewriteFilterContext(fc);

			// Otherwise walk up the tree until we reach the argument of fc.SourceNode that holds the node:
			while (node.Parent != fc.SourceNode)
			{
				node = node.Parent;
				if (node == null) return ImmutableArray<DaxExpression>.Empty;
			}
			return RewriteFilterContext(fc, node.ArgIndex);
		}

		/// <summary>
		/// filterArg -1 means all filters. For CALCULATE/CALCULATETABLE those are the arguments
		/// after the first, for example both filters of CALCULATE(e, f1, f2). The time intelligence
		/// cases ignore filterArg, and any other function or a non-function source returns an empty
		/// array.
		/// </summary>
		public ImmutableArray<DaxExpression> RewriteFilterContext(FilterContext fc, int filterArg = -1)
		{
			if (fc.SourceNode is not FunctionNode fn) return ImmutableArray<DaxExpression>.Empty;
			var builder = ImmutableArray.CreateBuilder<DaxExpression>();

			switch (fn.Function)
			{
				case DaxFunction.CALCULATE:
				case DaxFunction.CALCULATETABLE:
					if (filterArg == -1)
						builder.AddRange(fn.Args.Skip(1).Select(Syntax));
					else
						builder.Add(Syntax(fn.Args[filterArg]));
					break;

				// Year based time intelligence functions, that take a dates column, an optional filter and an optional year end date:
				case DaxFunction.CLOSINGBALANCEYEAR:
				case DaxFunction.OPENINGBALANCEYEAR:
				case DaxFunction.TOTALYTD: {
						// Args[1] is the dates column. A fourth argument is the year end date.
						// With three arguments, the third is treated as year end only when it is
						// not a table; a table third argument is added as a separate filter below
						// instead.
						var exprs = new List<DaxExpression> { Syntax(fn.Args[1]) };
						if (fn.Args.Length == 4)
							exprs.Add(Syntax(fn.Args[3]));
						else if (fn.Args.Length == 3 && !fn.Args[2].Result.IsTable)
							exprs.Add(Syntax(fn.Args[2]));
						// The dates expressions go to the matching entry of functionRewrites. For
						// example, TOTALYTD(e, d, ye) becomes DATESYTD(d, ye).
						builder.Add(functionRewrites[fn.Function](exprs.ToArray()));

						if (fn.Args.Length >= 3 && fn.Args[2].Result.IsTable)
							builder.Add(Syntax(fn.Args[2]));
					}
					break;

				// Month and quarter based time intelligence functions, that take a dates column and an optional filter:
				case DaxFunction.CLOSINGBALANCEMONTH:
				case DaxFunction.CLOSINGBALANCEQUARTER:
				case DaxFunction.OPENINGBALANCEMONTH:
				case DaxFunction.OPENINGBALANCEQUARTER:
				case DaxFunction.TOTALMTD:
				case DaxFunction.TOTALQTD:
					builder.Add(functionRewrites[fn.Function]([Syntax(fn.Args[1])]));

					if (fn.Args.Length >= 3 && fn.Args[2].Result.IsTable)
						builder.Add(Syntax(fn.Args[2]));
					break;
			}

			return builder.ToImmutable();
		}

		/// <summary>
		/// Rebuilds the entry point's grouping query so the debugged expression is computed only at
		/// the position the debug measure marks as matching the outer filter context. Each debugged
		/// value is guarded by IF([__te3_dbg], ...), so other groups yield blank. The result
		/// selects from the core variable, optionally filtered to the current row.
		/// </summary>
		private DebugExpression WrapOuterFilterContextFullQuery(DebugExpression dax, DaxBaseNode tableExprParsed, OuterFilterContext ofContext)
		{
			var debugCondition = DaxSyntaxFactory.Measure(DebugMeasure);

			// Identify a ROW expression, and make each of its values depend on the debug measure:
			List<DaxExpression> additionalColumns;
			bool requiresScope;
			if (dax.Expression is DaxCall row && row.Name.EqualsI(DaxFunction.ROW.GetName())) {
				// ROW("_A", expr) becomes ROW("_A", IF([__te3_dbg], expr))
				additionalColumns = row.Args.Select((a, i) => i % 2 == 0 ? a : Call(DaxFunction.IF, debugCondition, a)).ToList();
				requiresScope = false;
			} else
			{
				// Any other expression is collapsed into a single "_C" column that depends on the debug measure
				additionalColumns = new()
				{
					Str("_C"),
					Call(DaxFunction.IF, debugCondition, PipeEncoding.Collapse(dax.Expression, tableExprParsed, dax.MultipleRowsExpected))
				};
				requiresScope = true;
			}

			DaxExpression? core = null;
			DaxExpression rowFilter;

			var summarizeColumns = cache.EntryPoint.ParentNode as FunctionNode;
			// Computed before the branches, so the SUMMARIZECOLUMNS case keeps the flag it returns
			// while the ADDCOLUMNS and SUMMARIZE cases overwrite it to true.
			var measureExpression = GetDebugMeasureExpression(ofContext, summarizeColumns, out var requiresOuterRowFilter);

			if (summarizeColumns.IsFunction(DaxFunction.SUMMARIZECOLUMNS))
			{
				// Keeps only the enabled group-by columns and enabled table filters, then appends
				// the debug columns. The names of the kept columns restrict the row filter.
				var (exprs, names) = GetEnabledGroupBy(summarizeColumns, ofContext);
				core = DebugSyntax.Call(DaxFunction.SUMMARIZECOLUMNS, [.. exprs, .. ToggleableFilterContextExtension.GetEnabledTableFilters(ofContext), .. additionalColumns]);
				rowFilter = FilterSyntax.RowFilter(cache.EntryPoint, ImmutableHashSet.Create(names.ToArray()));
			}

			else if (summarizeColumns.IsFunction(DaxFunction.ADDCOLUMNS))
			{
				var function = DaxFunction.ADDCOLUMNS;
				// Keeps the source table argument, and the enabled table filters are applied
				// through WithFilters.
				core = DebugSyntax.Call(function, [Syntax(summarizeColumns.Args[0]), .. additionalColumns]);
				core = new DebugExpression(core).WithFilters([], ofContext.TableFilters.Where(tf => tf.Enabled), AllowTreatAs).Expression;

				rowFilter = FilterSyntax.RowFilter(cache.EntryPoint, null);
				requiresOuterRowFilter = true;
			}

			else if (summarizeColumns.IsFunction(DaxFunction.SUMMARIZE))
			{
				var function = DaxFunction.SUMMARIZE;
				// Keeps the arguments before the first ColumnNameNode, which drops the original
				// name/expression pairs and appends the debug columns instead.
				core = DebugSyntax.Call(function, [.. summarizeColumns.Args.TakeWhile(a => a is not ColumnNameNode).Select(Syntax), .. additionalColumns]);
				core = new DebugExpression(core).WithFilters([], ofContext.TableFilters.Where(tf => tf.Enabled), AllowTreatAs).Expression;

				rowFilter = FilterSyntax.RowFilter(cache.EntryPoint, null);
				requiresOuterRowFilter = true;
			}

			else
				rowFilter = FilterSyntax.RowFilter(cache.EntryPoint, null);

			// The row filter is applied to the core variable only when the debug measure cannot
			// isolate the row on its own.
			DaxExpression coreExpr = requiresOuterRowFilter && rowFilter is not null ? DaxSyntaxFactory.Call(DaxFunction.FILTER, VarRef(CoreVariable), rowFilter) : VarRef(CoreVariable);

			if (core is not null)
			{
				// With several rows, each "_C" value holds a pipe-separated list.
				// GENERATESERIES(1, PATHLENGTH(...)) enumerates its positions, and PATHITEM reads
				// each item, turning one encoded cell back into one row per item.
				if (requiresScope && dax.MultipleRowsExpected)
				{   // When the expression results in multiple rows, we need to re-evaluate the expression with the ROW filter applied, thus requiring more complexity.

					var topFilter = DaxSyntaxFactory.Call(DaxFunction.GENERATESERIES, Num(1), Call(DaxFunction.PATHLENGTH, VarRef(CoreVariable2)));
					var filterAdditional = DaxSyntaxFactory.Call(DaxFunction.PATHITEM, VarRef(CoreVariable2), DaxSyntaxFactory.Column(null, "Value"));
					// With a single result column the item is unescaped straight into that
					// column's name; otherwise it is unescaped into "_C" and then expanded into
					// all columns.
					var dfr = tableExprParsed.Result.Columns.Count == 1 ? tableExprParsed.Result.Columns[0] : null;
					var unescape = dfr is not null
						? DaxSyntaxFactory.Call(DaxFunction.SELECTCOLUMNS, topFilter, Str(dfr.Name), PipeEncoding.UnescapeValue(dfr, filterAdditional))
						: DebugSyntax.Call(DaxFunction.SELECTCOLUMNS, [Call(DaxFunction.SELECTCOLUMNS, topFilter, Str("_C"), PipeEncoding.UnescapeRow(filterAdditional)), .. PipeEncoding.Expand(tableExprParsed)]);

					coreExpr = unescape;

					dax = dax.WithVariables(
						block: [
							DaxSyntaxFactory.Var(CoreVariable, core),
							DaxSyntaxFactory.Var(CoreVariable2, DaxSyntaxFactory.Call(DaxFunction.SELECTCOLUMNS, [VarRef(CoreVariable), Str("_C"), DaxSyntaxFactory.Column(null, "_C")])),
						],
						retn: coreExpr
					);
				}
				else {
					if (requiresScope) // Expand the collapsed "_C" column back into the original columns
						coreExpr = DebugSyntax.Call(DaxFunction.SELECTCOLUMNS, [coreExpr, .. PipeEncoding.Expand(tableExprParsed)]);
					// Produces VAR __te3_core = core RETURN coreExpr.
					dax = dax.WithVariable(CoreVariable, core, coreExpr);
				}
			}

			// The debug measure is hosted on the model's first table, so at least one table is
			// needed; First() throws on a model without tables.
			return dax.WithDefine(new DaxDefineMeasure(cache.Model.Tables.First().Name, DebugMeasure, measureExpression));
		}

		/// <summary>
		/// Returns the group-by arguments of SUMMARIZECOLUMNS that refer to enabled columns, plus
		/// their comparable names for the row filter. Only the leading column and
		/// ROLLUPADDISSUBTOTAL arguments are examined. Disabled plain columns are dropped.
		/// </summary>
		private (List<DaxExpression> exprs, List<string> names) GetEnabledGroupBy(FunctionNode summarizeColumns, OuterFilterContext ofContext)
		{
			var keepExprs = new List<string>();
			var originalExprs = new List<DaxExpression>();

			var enabledColumns = ToggleableFilterContextExtension.GetEnabledColumns(ofContext);
			var disabledColumns = ToggleableFilterContextExtension.GetDisabledColumns(ofContext);

			foreach (var arg in summarizeColumns.Args.TakeWhile(n => n is ColumnRefNode || n.IsFunction(DaxFunction.ROLLUPADDISSUBTOTAL)))
			{
				if (arg is ColumnRefNode { Column: var colRef } && enabledColumns.Contains(colRef.TomColumn))
				{
					// if an enabled column is included in SUMMARIZECOLUMNS, we simply include it as-is into the new expression
					originalExprs.Add(DebugSyntax.Ref(colRef));
					keepExprs.Add(colRef.GetComparableName());
				}
				else if (arg.IsFunction(DaxFunction.ROLLUPADDISSUBTOTAL, out var function))
				{
					var originalExprs2 = new List<DaxExpression>();
					bool requiresInnerFilter = false;
					// requiresInnerFilter holds the state of the latest grouping argument, so a
					// following subtotal name or filter expression is kept only if that grouping
					// was kept. For ROLLUPADDISSUBTOTAL(A[x], "IsX", B[y], "IsY") with x enabled
					// and y disabled, the result is ROLLUPADDISSUBTOTAL(A[x], "IsX"), with names
					// including "[IsX]".
					foreach (var usedArgs in function.Args)
					{
						if (usedArgs is ColumnRefNode { Column: var colRef2 })
						{
							if ((requiresInnerFilter = enabledColumns.Contains(colRef2.TomColumn)))
							{
								originalExprs2.Add(DebugSyntax.Ref(colRef2));
								keepExprs.Add(colRef2.GetComparableName());
							}
						}
						else if (usedArgs is FunctionNode { Function: DaxFunction.ROLLUPGROUP } fn)
						{
							// Within ROLLUPGROUP only the enabled columns are kept; if none are,
							// the group and its trailing arguments are dropped.
							var enabledImplicitCols = fn.Args.OfType<ColumnRefNode>().Where(c => enabledColumns.Contains(c.Column.TomColumn)).ToList();
							if ((requiresInnerFilter = enabledImplicitCols.Count > 0))
							{
								originalExprs2.Add(DebugSyntax.Call(DaxFunction.ROLLUPGROUP, enabledImplicitCols.Select(c => DebugSyntax.Ref(c.Column))));
								keepExprs.AddRange(enabledImplicitCols.Select(c => c.Column.GetComparableName()));
							}
						}
						else if (requiresInnerFilter)
						{
							if (usedArgs is ColumnNameNode columnName)
							{
								originalExprs2.Add(Syntax(usedArgs));
								keepExprs.Add("[" + columnName.ColumnName + "]");
							}
							else if (!usedArgs.Result.Columns.Any(c => disabledColumns.Contains(c.TomColumn)))
								originalExprs2.Add(Syntax(usedArgs));
						}
					}
					// A ROLLUPADDISSUBTOTAL with nothing enabled is omitted entirely.
					if (originalExprs2.Count > 0)
						originalExprs.Add(DebugSyntax.Call(DaxFunction.ROLLUPADDISSUBTOTAL, originalExprs2));
				}
			}

			return (originalExprs, keepExprs);
		}

		/// <summary>
		/// Builds the debug measure, which is true only at the grain matching the outer filter
		/// context. Equality-filtered grouped columns must be in scope, or have one value without
		/// ISINSCOPE. Unfiltered grouped columns must not be in scope, and the filtered values must
		/// match. Columns with enabled non-equality filters are not tested. TRUE means every row
		/// qualifies.
		/// </summary>
		private DaxExpression GetDebugMeasureExpression(OuterFilterContext ofContext, FunctionNode? summarizeColumnsNode, out bool requiresOuterRowFilter)
		{
			requiresOuterRowFilter = false;

			if (summarizeColumnsNode is null) return Call(DaxFunction.TRUE);

			var allColumns = summarizeColumnsNode.Result.Columns.Where(c => c.HasLineage).Select(c => c.TomColumn).Distinct().ToList();
			if (allColumns.Count == 0) return Call(DaxFunction.TRUE);

			var filteredColumns = ofContext.ColumnFilters.Where(cf => cf.Enabled).Select(c => c.Column);
			var unfilteredColumns = allColumns.Except(filteredColumns).ToList();
			var eqFilters = ofContext.ColumnFilters.Where(cf => cf.Enabled && allColumns.Contains(cf.Column) && cf.FilterType == ColumnFilterType.Equal).ToList();

			// from the filter context, take the unfiltered columns and the equality filters and collect down into a list of expressions that should be evaluated (non-filtered columns and equal-filters):
			var exprs = eqFilters.Select(cf => Call(AllowIsInScope ? DaxFunction.ISINSCOPE : DaxFunction.HASONEVALUE, DebugSyntax.Ref(cf.Column))).Cast<DaxExpression>().ToList();

			// Without ISINSCOPE, unfiltered columns cannot be tested in the measure, so the caller
			// must filter rows instead, and the measure reduces to TRUE when there are no equality
			// filters either.
			if (unfilteredColumns.Count > 0)
			{
				if (AllowIsInScope)
					exprs.AddRange(unfilteredColumns.Select(c => Not(Call(DaxFunction.ISINSCOPE, DebugSyntax.Ref(c)))));
				else
				{
					requiresOuterRowFilter = true;
					if (eqFilters.Count == 0) return Call(DaxFunction.TRUE);
				}
			}
			if (exprs.Count == 0) return Call(DaxFunction.TRUE);

			var debugMeasureFilter = DebugSyntax.And(exprs);

			if (eqFilters.Count == 0) return debugMeasureFilter; // If only non-filtered columns, we simply return those

			// For example, grouped Color and Size with an enabled Color equality filter on Red
			// gives IF(ISINSCOPE(Color) && NOT ISINSCOPE(Size), FILTERS(Color) = "Red"). Several
			// filter values compare with a table constructor instead of a scalar.
			return // Otherwise, we need to validate that any filtered fields match expected:
				Call(DaxFunction.IF,
					debugMeasureFilter,
					DebugSyntax.And(
						eqFilters.Select(cf => Binary(BinaryOperator.EqualTo,
							Call(DaxFunction.FILTERS, DebugSyntax.Ref(cf.Column)),
							cf.FilterValues.Count == 1
							? FilterSyntax.Value(cf.FilterValues[0])
							: TableCtor(cf.FilterValues.Select(FilterSyntax.Value).ToArray())
					))
				));
		}

		public InnerDaxInfo GetLocalInnerDax(LocalItem local)
		{
			// Filter removers and relationship modifiers have no value of their own, so a label is
			// stored and no query part is produced.
			if (local.Node.Result.FilterType == ResultFilterType.Allexcept)
			{
				local.Value = new DebugValue("(Filter removal)", true);
				return InnerDaxInfo.Invalid;
			}

			if (local.Node.Result.FilterType == ResultFilterType.Userelationship)
			{
				local.Value = new DebugValue("(Relationship modifier)", true);
				return InnerDaxInfo.Invalid;
			}

			// Items bound at a call site already carry their syntax and are wrapped by result
			// type.
			if (local.BoundAtCallSite)
			{
				if (!local.Node.Result.IsTable)
					return WrapScalarExpression(local, local.Syntax);
				else
					return WrapTableExpression(local, local.Syntax, local.Node.Result.Columns);
			}

			if (local.Node.IsScalarPredicate && !local.IsScalarPredicateInnerExpression)
			{
				// For scalar predicates, we need to first create a derived table over the predicate columns and evaluate the expression:
				var predicateColumns = local.Node.EvaluationRule.ScalarPredicateColumns.Select(col => DebugSyntax.Ref(col));
				// A scalar predicate such as T[c] > 5 filters a table of its columns, so it is
				// shown as FILTER(ALL(columns), predicate).
				return WrapTableExpression(local, Call(DaxFunction.FILTER, DebugSyntax.Call(DaxFunction.ALL, predicateColumns), Syntax(local.Node)), local.Node.Result.Columns);
			}

			if (local.Node is MeasureRefNode m)
				return WrapScalarExpression(local, DaxSyntaxFactory.Measure(m.GetMeasureName()) with { Analysis = m });

			if (local.Node is ColumnRefNode c)
			{
				// Under a table or aggregation-iterator rule a column reference stands for its
				// values, so VALUES is sampled; elsewhere it is a scalar.
				if (local.Node.EvaluationRule.Type == EvaluationRuleType.Table || local.Node.EvaluationRule.Type == EvaluationRuleType.AggregationIterator)
					return WrapTableExpression(local, Call(DaxFunction.VALUES, DebugSyntax.Reference(c.Column, true)), [c.Column]);
				else
					return WrapScalarExpression(local, Syntax(local.Node));
			}

			// Declarations are classified by their declared expression, since the declaration node
			// itself is not the value.
			DaxBaseNode body = local.Node switch
			{
				DdlObjectNode d => d.Expression,
				MeasureDeclarationNode md => md.MeasureExpression,
				VariableDeclarationNode v => v.VariableExpression,
				_ => local.Node
			};

			// Under an iterating entry point the expression is wrapped in CALCULATE or
			// CALCULATETABLE, adding a context transition.
			var measureIterator = cache.EntryPoint.ParentNode is FunctionNode f && DaxMetadata.IsIterator(f.Function);

			// Evaluates as a row filter (e.g. function in FILTER or CALCULATE)?
			var syntax = 
				body.EvaluationRule is not null
				&& body.EvaluationRule.Type == EvaluationRuleType.RowFilter 
				&& body.IsFunction(DaxFunction.KEEPFILTERS)
					? Syntax(body.Children.First())
					: local.Syntax;

			if (body.Result.IsTable && !local.IsScalarPredicateInnerExpression)
				return WrapTableExpression(local, measureIterator ? Call(DaxFunction.CALCULATETABLE, syntax) : syntax, body.Result.Columns);

			return WrapScalarExpression(local, measureIterator ? Call(DaxFunction.CALCULATE, syntax) : syntax);
		}

		/// <summary>
		/// Spreads about twenty cells across the sampled columns: 1 column gives 20 rows, and 3
		/// columns give ceil(6.67) = 7.
		/// </summary>
		public static int MaxSampleRows(int columnCount)
			=> (int)Math.Ceiling(20d / columnCount);

		/// <summary>
		/// Produces two result parts. "{id}_V" is a string listing up to MaxSampleRows rows, as
		/// "{v1,v2}" for one column or "{{a,b},{c,d}}" for several. "{id}_M" holds COUNTROWS over
		/// the full table, so the sample can be shown against the total count.
		/// </summary>
		public static InnerDaxInfo WrapTableExpression(DebugItem item, DaxExpression table, IReadOnlyList<DaxColumn> columns)
		{
			var maxSampleRows = MaxSampleRows(columns.Count);

			// Returns a literal string representing a 2D table expression of the sampled rows
			var values = columns.Select(c => DebugSyntax.Reference(c, true)).ToList();
			var rows = values.Count == 1 ? values[0] : DebugSyntax.Concat([Str("{"), .. Interleave(values, Str(",")), Str("}")]);
			var rowsExpression = DebugSyntax.Concat([
				Str("{"),
				Call(DaxFunction.CONCATENATEX,
					Call(DaxFunction.TOPN, Num(maxSampleRows), table),
					rows,
					Str(",")),
				Str("}")
			]);

			return new InnerDaxInfo(
				item: item,
				enumerationParts: [
					Str(item.Id + "_V"), rowsExpression,
					Str(item.Id + "_M"), Call(DaxFunction.COUNTROWS, table)
				],
				columnCount: columns.Count,
				valuesRef: item.Id + "_V",
				countRef: item.Id + "_M"
			);
		}

		/// <summary>
		/// Yields a, sep, b, sep, c for [a, b, c]; an empty input yields nothing.
		/// </summary>
		private static IEnumerable<DaxExpression> Interleave(IEnumerable<DaxExpression> items, DaxExpression separator)
			=> items.SelectMany((item, i) => i == 0 ? new[] { item } : new[] { separator, item });

		/// <summary>
		/// A scalar becomes a single name/value pair named by the item id.
		/// </summary>
		public static InnerDaxInfo WrapScalarExpression(DebugItem item, DaxExpression scalar)
			=> new InnerDaxInfo(item, [Str(item.Id), scalar], item.Id);

		/// <summary>
		/// Samples up to MaxRowContextSampleRows rows of the iterator, then wraps only the contexts
		/// outside this row context by starting at index + 1. Returns null for non-row contexts. An
		/// item missing from the stack gives IndexOf -1, so every context is wrapped.
		/// </summary>
		public DebugExpression? GetRowContextSampleQuery(EvaluationContextStack stack, CallTreeNode node, CallStackItem item)
		{
			if (item.Context is not RowContext rc)
				return null;
			var iterator = GetIterator(rc);
			var selectColumns = UsesTopNSkip(rc) 
				? Call(DaxFunction.TOPNSKIP, Num(MaxRowContextSampleRows), Num(0), iterator)
				: Call(DaxFunction.TOPN, Num(MaxRowContextSampleRows), iterator);

			var queryExpression = new DebugExpression(selectColumns, true);
			var columnNames = rc.Iterator.Columns.Select(c => c.GetRef()).ToList();
			var index = stack.Items.IndexOf(item);

			return WrapCurrentContext(queryExpression, columnNames, node, stack, index + 1);
		}

		/// <summary>
		/// TOPNSKIP is used for aggregate row contexts or table expressions TopnskipHelper accepts;
		/// otherwise TOPN is used.
		/// </summary>
		private static bool UsesTopNSkip(RowContext rc)
		{
			return rc is AggregateRowContext || (
				rc.TableExpression != null &&
				TopnskipHelper.ValidTopnskipTableExpression(rc.TableExpression, true, true, out _)
			);
		}

		/// <summary>
		/// Custom row contexts supply their own iterator; otherwise a KEEPFILTERS wrapper is
		/// removed so the bare table is iterated.
		/// </summary>
		private DaxExpression GetIterator(RowContext rc)
		{
			if (rc is CustomRowContext cc) return cc.GetIterator();
			return Syntax(UsesKeepFilters(rc) ? rc.TableExpression.Children.First() : rc.TableExpression);
		}

		private static bool UsesKeepFilters(RowContext rc)
		{
			var tableExpression = rc.TableExpression;
			if (tableExpression == null)
				return false;
			return tableExpression.IsFunction(DaxFunction.KEEPFILTERS);
		}

		/// <summary>
		/// Emits column, direction pairs for every iterator column, which orders TOPN and
		/// CONCATENATEX deterministically.
		/// </summary>
		private static IEnumerable<DaxExpression> OrderBy(RowContext rc, string direction)
			=> rc.Iterator.Columns.SelectMany(c => new DaxExpression[] { DebugSyntax.Reference(c, false), Keyword(direction) });

		/// <summary>
		/// Wraps a DAX table expression in a GENERATE filter that ensures it is limited to the current row context(s).
		/// </summary>
		/// <param name="item">The row context.</param>
		/// <param name="columnNames">The column names in the table expression.</param>
		private DaxExpression WrapRowContext(CallStackItem item, IList<string> columnNames, DaxExpression tableExpr, RowContext rc)
		{
			var iterator = GetIterator(rc);

			// RowIndex is 1-based; values of 1 or below select the first row.
			var rowIndex = item.RowIndex <= 1 ? 1 : item.RowIndex;

			DaxCall result;
			var parsed = Analyze(tableExpr);
			if (AllSelectedRewriter.HasAllSelected(parsed))
			{
				// Picks the value at the current row out of a pipe separated list built over the iterator:
				DaxExpression PathItem(DaxExpression value) => Call(DaxFunction.PATHITEM,
					DebugSyntax.Call(DaxFunction.CONCATENATEX, [iterator, value, PipeEncoding.Pipe, .. OrderBy(rc, "ASC")]),
					Num(rowIndex));

				if (rc.TableExpression.Parent is FunctionNode { Function: DaxFunction.CONCATENATEX })
				{
					if (parsed.Result.Columns.Count == 1)
					{
						var isString = parsed.Result.Columns[0].DataType == Microsoft.AnalysisServices.Tabular.DataType.String;
						// Strings are pipe-escaped before concatenation and unescaped afterwards,
						// so a pipe inside a value does not shift the item positions.
						result = Call(DaxFunction.ROW, Str(columnNames[0]), isString ? PipeEncoding.UnescapePipes(PathItem(PipeEncoding.EscapePipes(tableExpr))) : PathItem(tableExpr));
					}
					else
					{
						var collapsed = PipeEncoding.Collapse(tableExpr, parsed, false);
						result = DebugSyntax.Call(DaxFunction.SELECTCOLUMNS, [
							Call(DaxFunction.ROW, Str("_C"), PipeEncoding.UnescapePipes(PathItem(PipeEncoding.EscapePipes(collapsed)))),
							.. PipeEncoding.Expand(parsed)
						]);
					}
				}
				else
				{
					// Takes the first rowIndex rows of GENERATE(iterator, expression) ascending,
					// then the last of them by sorting descending.
					var sample = DebugSyntax.Call(DaxFunction.TOPN, [Num(rowIndex), Call(DaxFunction.GENERATE, iterator, tableExpr), .. OrderBy(rc, "ASC")]);
					result = DebugSyntax.Call(DaxFunction.SELECTCOLUMNS, [
						DebugSyntax.Call(DaxFunction.TOPN, [Num(1), sample, .. OrderBy(rc, "DESC")]),
						.. ToNameExprPairs(columnNames)
					]);
				}
			}
			else
			{
				// Selects row n. TOPNSKIP skips n-1 rows. Otherwise TOPN takes the first n
				// ascending, and the outer TOPN keeps the last of those; for n = 3, rows 1 to 3
				// are taken and row 3 is kept.
				var selectRow = UsesTopNSkip(rc)
					? Call(DaxFunction.TOPNSKIP, Num(1), Num(rowIndex - 1), iterator)
					: DebugSyntax.Call(DaxFunction.TOPN, [Num(1), DebugSyntax.Call(DaxFunction.TOPN, [Num(rowIndex), iterator, .. OrderBy(rc, "ASC")]), .. OrderBy(rc, "DESC")]);

				// Columns of the expression that clash with the columns of the row context are renamed:
				var replacements = new List<(string key, string value)>();
				if ((rc.TableExpression != null && rc.TableExpression.Result.Columns.Any(c => columnNames.Contains(c.Name, StringComparer.OrdinalIgnoreCase)))
					|| (rc is FilterRowContext frc && frc.Columns.Any(c => columnNames.Contains(c.Name, StringComparer.OrdinalIgnoreCase))))
				{
					// Clashing columns are renamed to __c_0, __c_1 and so on by position in
					// columnNames, so GENERATE does not combine two columns of the same name;
					// ToNameExprPairs maps them back to their original names.
					replacements.AddRange(columnNames.Select((c, i) => (c, $"__c_{i}")));
					tableExpr = DebugSyntax.Call(DaxFunction.SELECTCOLUMNS, [tableExpr, .. replacements.SelectMany(r => new DaxExpression[] { Str(r.value), DaxSyntaxFactory.Column(null, r.key) })]);
				}

				// GENERATEALL keeps the "__x" row even when no row is selected, so the result
				// still has a row, with blanks.
				DaxExpression rowFilter = Call(DaxFunction.GENERATEALL, Call(DaxFunction.ROW, Str("__x"), Blank()), selectRow);
				if (UsesKeepFilters(rc))
					rowFilter = Call(DaxFunction.KEEPFILTERS, rowFilter);

				// GENERATE evaluates the expression in the row context of the selected row, then
				// keeps only the requested columns.
				result = DebugSyntax.Call(DaxFunction.SELECTCOLUMNS, [Call(DaxFunction.GENERATE, rowFilter, tableExpr), .. ToNameExprPairs(columnNames, replacements)]);
			}

			if (EvaluateRowContextCounts)
				return WrapRowContextCount(item, columnNames, result, iterator);
			return result;
		}

		/// <summary>
		/// The count is evaluated in a VAR outside the SELECTCOLUMNS, giving the iterator's full
		/// row count as column "_RC_{id}", which is appended to columnNames.
		/// </summary>
		private static DaxExpression WrapRowContextCount(CallStackItem item, IList<string> columnNames, DaxCall selectColumns, DaxExpression iterator)
		{
			var countName = $"_RC_{item.Id}";
			columnNames.Add(countName);
			var withCount = new DaxCall(selectColumns.Name, [.. selectColumns.Args, Str(countName), VarRef(countName)]);
			return DaxSyntaxFactory.Block([DaxSyntaxFactory.Var(countName, Call(DaxFunction.COUNTROWS, iterator))], withCount);
		}

		/// <summary>
		/// A name without a replacement gets a default tuple from FirstOrDefault, whose null value
		/// falls back to the name itself.
		/// </summary>
		private static IEnumerable<DaxExpression> ToNameExprPairs(IEnumerable<string> columnNames, IList<(string key, string value)> replacements = null)
			=> columnNames.SelectMany(c => new[] { Str(c), DaxSyntaxFactory.Column(null, replacements?.FirstOrDefault(r => r.key.EqualsI(c)).value ?? c) });

		// Maps time intelligence functions to the dates that they filter
		private static readonly Dictionary<DaxFunction, Func<DaxExpression[], DaxExpression>> functionRewrites = new() {
			{ DaxFunction.TOTALYTD, dates => Call(DaxFunction.DATESYTD, dates) },
			{ DaxFunction.TOTALQTD, dates => Call(DaxFunction.DATESQTD, dates) },
			{ DaxFunction.TOTALMTD, dates => Call(DaxFunction.DATESMTD, dates) },

			{ DaxFunction.OPENINGBALANCEYEAR, dates => Call(DaxFunction.PREVIOUSDAY, Call(DaxFunction.STARTOFYEAR, dates)) },
			{ DaxFunction.OPENINGBALANCEQUARTER, dates => Call(DaxFunction.PREVIOUSDAY, Call(DaxFunction.STARTOFQUARTER, dates)) },
			{ DaxFunction.OPENINGBALANCEMONTH, dates => Call(DaxFunction.PREVIOUSDAY, Call(DaxFunction.STARTOFMONTH, dates)) },

			{ DaxFunction.CLOSINGBALANCEYEAR, dates => Call(DaxFunction.ENDOFYEAR, dates) },
			{ DaxFunction.CLOSINGBALANCEQUARTER, dates => Call(DaxFunction.ENDOFQUARTER, dates) },
			{ DaxFunction.CLOSINGBALANCEMONTH, dates => Call(DaxFunction.ENDOFMONTH, dates) },
		};

		/// <summary>
		/// Converts a variable declaration from the AST into syntax, using its script text.
		/// </summary>
		private DaxVarDeclaration ToDeclaration(VariableDeclarationNode v) => DebugSyntax.Declaration(v, GetDax);
	}
}
