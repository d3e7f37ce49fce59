/*
 * Turns a tree of selected hierarchy values into a filter on an outer filter context. AddTo first
 * walks the pinned values down the tree, level by level. It adds a filter only if every pinned
 * value is found and has children; the subtree left over then applies to the levels below the
 * pinned ones. A subtree one level deep becomes a plain column filter. A deeper subtree becomes a
 * FILTER over ALL of its levels, with a predicate that GetPredicate builds recursively and that is
 * negated when values are excluded.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Syntax;
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger;

internal static class HierarchyFilter
{
    public static void AddTo(OuterFilterContext context, IReadOnlyList<Column> levels,
        IEnumerable<HierarchyFilterValue> values, bool exclude, IReadOnlyList<object> pinnedValues)
    {
        // Starts at the root values and is narrowed to each matched pin's children in turn.
        var nodes = values.ToImmutableArray();

        // Scope into the earlier coordinates only when all of them are pinned at their
        // level; otherwise no filter is added.
        var matchedDepth = 0;
        foreach (var pinnedValue in pinnedValues)
        {
            var match = nodes.FirstOrDefault(n => Equals(n.Value, pinnedValue));
            if (match is null || match.Children.IsDefaultOrEmpty)
                return;

            nodes = match.Children;
            matchedDepth++;
        }

        // Stops when there are no values left to filter or when the pins already cover every
        // level.
        if (nodes.IsDefaultOrEmpty || matchedDepth >= levels.Count)
            return;

        // Uses only as many levels as the remaining tree is deep. For example, with three levels,
        // one matched pin and a tree of depth 1, only the second level is used.
        var available = levels.Skip(matchedDepth).Take(GetDepth(nodes)).ToList();

        // A single level filters its column directly.
        if (available.Count == 1)
        {
            var filter = context.GetOrCreate(available[0], false, true);
            // One value gives Equal or NotEqual, and several give In or NotIn.
            filter.FilterType = (nodes.Length == 1, exclude) switch
            {
                (true, false) => ColumnFilterType.Equal,
                (true, true) => ColumnFilterType.NotEqual,
                (false, false) => ColumnFilterType.In,
                (false, true) => ColumnFilterType.NotIn
            };
            filter.FilterValues.AddRange(nodes.Select(n => n.Value));
            return;
        }

        // With several levels, the predicate starts at the first available column and is evaluated
        // over ALL of those columns; exclusion negates the whole predicate.
        var predicate = GetPredicate(nodes, available, 0);
        var syntax = DaxSyntaxFactory.Call(DaxFunction.Filter, new DaxExpression[]
        {
            DaxSyntaxFactory.Call(DaxFunction.ALL, available.Select(DebugSyntax.Ref).ToArray<DaxExpression>()),
            exclude ? DaxSyntaxFactory.Not(predicate) : predicate
        });

        context.Add(new TableValueFilter(syntax, DaxResult.TableFactory.Columns(available), true));
    }

    private static int GetDepth(ImmutableArray<HierarchyFilterValue> nodes)
    {
        // An empty array has depth 0, and each node adds one to its deepest child, so a value with
        // one level of children gives 2.
        return nodes.IsDefaultOrEmpty ? 0 : 1 + nodes.Max(n => GetDepth(n.Children));
    }

    private static DaxExpression GetPredicate(ImmutableArray<HierarchyFilterValue> nodes, IReadOnlyList<Column> columns, int level)
    {
        var column = DebugSyntax.Ref(columns[level]);
        // At the last column, deeper children are ignored and such nodes count as leaves.
        var isLastLevel = level == columns.Count - 1;

        // Leaf values match by equality or IN; values with children match together
        // with their children's predicate, binding each path to its parent.
        var pins = nodes.Where(n => isLastLevel || n.Children.IsDefaultOrEmpty).Select(n => n.Value).ToList();
        var clauses = new List<DaxExpression>();
        if (pins.Count > 0)
            clauses.Add(FilterSyntax.ColumnFilter(column, false,
                pins.Count == 1 ? ColumnFilterType.Equal : ColumnFilterType.In, false, pins));

        clauses.AddRange(nodes.Where(n => !isLastLevel && !n.Children.IsDefaultOrEmpty)
            .Select(n => (DaxExpression)DaxSyntaxFactory.Binary(BinaryOperator.And,
                FilterSyntax.ColumnFilter(column, false, ColumnFilterType.Equal, false, new List<object> { n.Value }),
                GetPredicate(n.Children, columns, level + 1))));

        // Each node falls into exactly one of the two groups, and nodes is never empty here, so
        // the OR has at least one clause. For example, values A{x,y} and B give [L1]=B OR ([L1]=A
        // AND [L2] IN {x,y}).
        return clauses.Aggregate((left, right) => DaxSyntaxFactory.Binary(BinaryOperator.Or, left, right));
    }
}
