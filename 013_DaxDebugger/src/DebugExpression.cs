using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Syntax;
using static Dax.Analyzer.Syntax.DaxSyntaxFactory;

namespace Dax.Debugger;

/// <summary>
/// An (immutable) representation of an evaluable DAX expression, along with additional information
/// that is needed to evaluate the expression correctly (such as variable definitions).
/// </summary>
/// <param name="Expression">A syntax tree for the DAX expression</param>
/// <param name="MultipleRowsExpected">If True, the expression should be treated as returning multiple rows</param>
internal sealed record DebugExpression(DaxExpression Expression, bool MultipleRowsExpected = false)
{
    /// <summary>
    /// Defines DAX variable definitions, that need to be evaluated before the Expression value.
    /// </summary>
    public ImmutableList<DaxDefinition> Defines { get; init; } = [];

    /// <summary>
    /// Returns a new DebugExpression with the specified expression replacing the Expression of the current DebugExpression.
    /// Note: This method does NOT copy over the other properties of the current DebugExpression!
    /// </summary>
    /// <param name="expression">The new Expression to use in the DebugExpression</param>
    public DebugExpression With(DaxExpression expression) => this with { Expression = expression };

    /// <summary>
    /// Returns a new DebugExpression where the expression has been wrapped in a call to the specified DAX function,
    /// possibly with additional arguments (wrapping logic will place teh Expression as the first argument).
    /// </summary>
    /// <param name="function">The DAX function to use for wrapping</param>
    /// <param name="args">Additional function arguments (optional)</param>
    public DebugExpression WithWrap(DaxFunction function, IEnumerable<DaxExpression> args) =>
        With(DebugSyntax.Call(function, [Expression, .. args]));

    /// <summary>
    /// Params overload for callers passing extra arguments inline; an empty array wraps the
    /// expression as the sole argument.
    /// </summary>
    public DebugExpression WithWrap(DaxFunction function, params DaxExpression[] args) =>
        WithWrap(function, args.AsEnumerable());

    /// <summary>
    /// Returns a new DebugExpression where the expression is preceded by a set of DAX variable definitions. Optionally, the
    /// return value of the generated DAX VAR block can be customized.
    /// </summary>
    /// <param name="block">Variable definitions</param>
    /// <param name="retn">Synax for the RETURN value of the VAR block (defaults to Expression)</param>
    public DebugExpression WithVariables(IEnumerable<DaxVarDeclaration> block, DaxExpression? retn = null)
    {
        // Materialized once so the count check and the block see the same sequence.
        var vars = block.ToList();
        // With no variables, no VAR block is emitted, since a block needs at least one
        // declaration; only the return override is honoured.
        if (vars.Count == 0)
            return retn is null ? this : With(retn);
        return With(Block(vars, retn ?? Expression));
    }

    /// <summary>
    /// Returns a new DebugExpression where the expression is preceded by a single DAX variable definitions.
    /// Optionally, the return value of the generated DAX VAR block can be customized.
    /// </summary>
    /// <param name="name">Name of the variable</param>
    /// <param name="value">Value expression of the variable</param>
    /// <param name="return">Synax for the RETURN value of the VAR block (defaults to Expression)</param>
    public DebugExpression WithVariable(string name, DaxExpression value, DaxExpression? @return = null) =>
        WithVariables([Var(name, value)], @return);

    /// <summary>
    /// Returns a new DebugExpression with an expression added to the Defines clause.
    /// </summary>
    /// <param name="definition"></param>
    public DebugExpression WithDefine(DaxDefinition definition) => this with { Defines = Defines.Add(definition) };

    /// <summary>
    /// Wraps the core expression in positional arguments to a specified DAX function, however, if the core expression
    /// happens to be (or be inside) a VAR block, the DAX function wrapping is applied inside the VAR block instead of outside.
    /// </summary>
    public DebugExpression WithInnerReturnWrap(DaxFunction function, IEnumerable<DaxExpression> args, DaxExpression core)
    {
        // Materialized so the argument sequence is enumerated once even though it is used on
        // either branch.
        var argsList = args.ToList();
        // Find VarBlock that isn't core
        var varBlock = Expression.FindPath(core)
            ?.OfType<DaxVarBlock>()
            .Where(n => !ReferenceEquals(n, core))
            .FirstOrDefault();

        // none found, just wrap outside VarBlock
        if (varBlock == null)
            return WithWrap(function, argsList);

        // found, wrap inside
        var varBlockNew = varBlock with { };
        // The copy's Return is reassigned so the original block, still referenced by Expression,
        // is left unchanged for the ReplaceNode lookup.
        varBlockNew.Return = DebugSyntax.Call(function, [varBlockNew.Return, .. argsList]);
        // ReplaceNode locates the old block by identity within Expression and substitutes the
        // rewrapped copy.
        return With((DaxExpression)Expression.ReplaceNode(varBlock, varBlockNew));
    }

    /// <summary>
    /// Allows applying various different filter types to the expression, including value filters, column filters, etc.
    /// Optionally, the expression can be upgraded to use TREATAS() based filters instead of e.g. context transition.
    /// </summary>
    /// <param name="ofContext">Original DAX syntax node containing the filter</param>
    /// <param name="allowTreatAs">If True, filters will be set using TREATAS</param>
    public DebugExpression WithFilters(OuterFilterContext ofContext, bool allowTreatAs, DaxInfo cache)
    {
        // A column filter with no values contributes nothing, so it is dropped together with
        // disabled ones.
        var columnValueFilters = ofContext.ColumnFilters.Where(cf => cf.Enabled && cf.FilterValues.Count > 0).ToImmutableList();
        var tableValueFilters = ofContext.TableFilters.Where(cf => cf.Enabled).ToImmutableList();

        if (ofContext is FunctionFilterContext ffc)
        {
            // For CALCULATE, the column filters reference the first argument's table, so they are
            // rebuilt as a FILTER over that table rather than applied directly.
            if (ffc.FunctionToken is DaxParser.CALCULATE)
            {
                if (columnValueFilters.IsEmpty && tableValueFilters.IsEmpty)
                    return this;

                // Columns belonging to this table result are read from its rows; any other
                // column is reached through RELATED.
                var tableVariable = ffc.Function.Args[0].Result;

                var ret = this;
                if (!columnValueFilters.IsEmpty)
                {
                    var filterExpr = Call(
                        DaxFunction.FILTER,
                        [
                            DebugSyntax.Of(ffc.Function.Args[0], n => cache.Script.GetDax(n)),
                            DebugSyntax.And(
                                from cf in columnValueFilters
                                select FilterSyntax.ColumnFilter(
                                    cf,
                                    useTreatAs: false,
                                    useRelated: !tableVariable.Columns.Contains(cf.Column)
                                )
                            )
                        ]
                    );
                    // Column filters are applied innermost, so table filters added next wrap
                    // outside them.
                    ret = ret.WithWrap(DaxFunction.CALCULATE, filterExpr);
                }
                if (tableValueFilters.Any())
                {
                    ret = ret.WithTableFilters(tableValueFilters);
                }
                return ret;

            }
            else if (ffc.FunctionToken is DaxParser.CALCULATETABLE)
            {
                // CALCULATETABLE filters are grouped by table so filters on one table combine with
                // auto-exist semantics.
                return WithAutoExistFilters(columnValueFilters, tableValueFilters, allowTreatAs);
            }
        }

        // Any other context, including non-function contexts, applies filters generically.
        return WithFilters(columnValueFilters, tableValueFilters, allowTreatAs);
    }

    public DebugExpression WithAutoExistFilters(IEnumerable<ColumnValueFilter> columnFilters, IEnumerable<TableValueFilter> tableFilters, bool allowTreatAs)
    {
        // Keyed by model table; each entry collects the filters that land on that table.
        var dict = new Dictionary<Microsoft.AnalysisServices.Tabular.Table, List<IToggleableLineageFilter>>();
        foreach (var cf in tableFilters)
        {
            var columns = cf.LineageColumns.ToImmutableArray();
            // A table filter is grouped only when all its lineage columns share one table; filters
            // spanning tables or with no lineage are skipped.
            if (columns.Length > 0 && columns.All(c => c.Table == columns[0].Table))
                AutoExistFilterConverter.AddFilter(dict, columns[0].Table, cf);
        }
        foreach (var cf in columnFilters)
            AutoExistFilterConverter.AddFilter(dict, cf.Column.Table, cf);

        // Nothing groupable means no wrapping, leaving the expression as is.
        if (dict.Count == 0)
            return this;

        return WithWrap(DaxFunction.CALCULATE, AutoExistFilterConverter.GetEquivalentFilters(dict, allowTreatAs));
    }

    public DebugExpression WithFilters(IEnumerable<ColumnValueFilter> columnFilters, IEnumerable<TableValueFilter> tableFilters, bool allowTreatAs)
    {
        var ret = this;
        // All column filters go into a single CALCULATE as separate arguments.
        if (columnFilters.Any())
            ret = ret.WithWrap(DaxFunction.CALCULATE, columnFilters.Select(cf => FilterSyntax.ColumnFilter(cf, allowTreatAs, false)));
        if (tableFilters.Any())
            ret = ret.WithTableFilters(tableFilters);
        return ret;
    }

    /// <summary>
    /// Consecutive table filters sharing a parent node go into one CALCULATE; a change of parent
    /// starts a new, outer CALCULATE. For parents A, A, B this gives CALCULATE(CALCULATE(x, f1,
    /// f2), f3).
    /// </summary>
    private DebugExpression WithTableFilters(IEnumerable<TableValueFilter> tableFilters)
    {
        var ret = this;
        var parent = tableFilters.FirstOrDefault()?.FilterNode?.Parent;
        var currGroup = new List<DaxExpression>();
        foreach (var cf in tableFilters)
        {
            // Grouping is by run, so a parent that reappears after a different one starts a fresh
            // group.
            if (cf.FilterNode?.Parent != parent && currGroup.Count > 0)
            {
                // A copy is passed because currGroup is cleared and reused right after.
                ret = ret.WithWrap(DaxFunction.CALCULATE, currGroup.ToList());
                currGroup.Clear();
                parent = cf.FilterNode?.Parent;
            }
            currGroup.Add(cf.Syntax);
        }
        if (currGroup.Count > 0)
            ret = ret.WithWrap(DaxFunction.CALCULATE, currGroup);

        return ret;
    }

    /// <summary>
    /// Returns a fully evaluable DAX query that evaluates the DebugExpression
    /// </summary>
    /// <param name="info"></param>
    public string ToQuery(DaxInfo info)
    {
        // The entry point may have no query tree, in which case only this expression's Defines are
        // emitted.
        var existingTree = info.EntryPoint.QuerySyntax;
        var existingQuery = existingTree?.Root as DaxQuery;
        // Existing query definitions come first, then this expression's, so added defines can
        // refer to the existing ones.
        DaxSyntaxNode toEmit = new DaxQuery([.. existingQuery?.Definitions ?? [], .. Defines],
        [
            new DaxEvaluate(Expression, [], [])
        ]);
        QueryOverrides? overrides = info.Overrides;
        // Overrides rewrite the assembled query before emitting, so they also apply to the added
        // defines.
        if (overrides != null)
            toEmit = overrides.Visit(toEmit);
        return DaxEmitter.Emit(toEmit,
            new DaxEmitOptions
            {
                PreserveSourceOf = existingTree is null ? Array.Empty<DaxSyntaxTree>() : [existingTree]
            }).Text;
    }
}
