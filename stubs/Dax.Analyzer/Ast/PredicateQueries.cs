// Stands in for the Dax.Analyzer library: questions the code actions ask of a node (is it BLANK(),
// a scalar predicate, a chain of equality tests on one operand) and of a call's arguments.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dax.Analyzer.Ast
{
    /// <summary>
    /// The calculate shortcut, [Measure](filter, ...), which filters a measure like CALCULATE. The
    /// stand-in's grammar does not read this form, so no tree holds one yet.
    /// </summary>
    public class CalcShortcutNode : DaxBaseNode
    {
        public CalcShortcutNode(Antlr4.Runtime.ParserRuleContext ctx) : base(ctx) { }
    }

    public static class PredicateQueries
    {
        extension(DaxBaseNode node)
        {
            /// <summary>A filter argument its parent takes as a scalar predicate ('T'[C] = 1).</summary>
            public bool IsScalarPredicate => node.EvaluationRule?.IsScalarPredicate == true;
        }

        /// <summary>The node's own text, as written.</summary>
        public static string GetText(this DaxBaseNode node) => node.SourceText;

        /// <summary>A call to BLANK() without arguments.</summary>
        public static bool IsBLANK(this DaxBaseNode node) => node.IsFunction(DaxFunction.BLANK, out var fn) && fn.ArgCount == 0;

        /// <summary>The first argument, from index startIndex on, that the predicate accepts; null when none does.</summary>
        public static DaxBaseNode FirstArgIf(this FunctionNode function, Func<DaxBaseNode, bool> predicate, int startIndex = 0) =>
            function?.Arguments.Skip(startIndex).FirstOrDefault(predicate);

        /// <summary>
        /// An OR of equality tests (|| or OR()) that all compare one operand, written alike, with a value:
        /// [C] = 1 || [C] = 2 gives the operand [C] and the values 1 and 2.
        /// </summary>
        public static bool IsCompoundPredicate(this DaxBaseNode node, out DaxBaseNode operand, out List<DaxBaseNode> values)
        {
            operand = null;
            values = new List<DaxBaseNode>();
            var tests = new List<BinaryNode>();
            if (!CollectTests(node, tests) || tests.Count == 0) return false;
            string Key(DaxBaseNode n) => string.Concat(n.SourceText.Where(c => !char.IsWhiteSpace(c))).ToUpperInvariant();
            // The shared operand is the side of the first test that the second test also has.
            var first = tests[0];
            var candidates = tests.Count == 1 ? new[] { first.Left } : new[] { first.Left, first.Right };
            foreach (var candidate in candidates)
            {
                var key = Key(candidate);
                var found = new List<DaxBaseNode>();
                foreach (var t in tests)
                {
                    if (Key(t.Left) == key) found.Add(t.Right);
                    else if (Key(t.Right) == key) found.Add(t.Left);
                    else break;
                }
                if (found.Count == tests.Count) { operand = candidate; values = found; return true; }
            }
            return false;
        }

        private static bool CollectTests(DaxBaseNode node, List<BinaryNode> tests)
        {
            while (node is ParenthesesNode p) node = p.Expression;
            switch (node)
            {
                case BinaryNode { Operator: BinaryOperator.Or } or:
                    return CollectTests(or.Left, tests) && CollectTests(or.Right, tests);
                case FunctionNode fn when fn.Function == DaxFunction.OR:
                    return fn.Arguments.All(a => CollectTests(a, tests));
                case BinaryNode { Operator: BinaryOperator.Equal or BinaryOperator.StrictEqual } eq:
                    tests.Add(eq);
                    return true;
                default:
                    return false;
            }
        }
    }
}
