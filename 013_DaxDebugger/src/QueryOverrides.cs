/*
 * Renames query-defined measures and functions whose names also exist in the model by adding a
 * prefix. Both the DEFINE entries and the references that resolve to them are rewritten. For finds
 * the clashing names case-insensitively and returns null when none clash, so a rewriter exists
 * only when something needs renaming.
 */
using Dax.Analyzer.Ast;
using Dax.Analyzer.Syntax;
using Microsoft.AnalysisServices.Tabular;
using static Dax.Analyzer.Syntax.DaxSyntaxFactory;

namespace Dax.Debugger
{
    internal sealed class QueryOverrides : DaxSyntaxRewriter
    {
        public const string Prefix = "__te3_q_";

        /// <summary>
        /// For builds these clash sets with the OrdinalIgnoreCase comparer, so Contains ignores
        /// case.
        /// </summary>
        private readonly HashSet<string> measures;
        private readonly HashSet<string> functions;

        private QueryOverrides(HashSet<string> measures, HashSet<string> functions)
        {
            this.measures = measures;
            this.functions = functions;
        }

        public static QueryOverrides? For(QueryNode query, Model model)
        {
            var measures = query.MeasureDeclarations
                .Select(m => m.MeasureName)
                .Where(name => model.Tables.Any(t => t.Measures.ContainsName(name)))
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

            var functions = query.FunctionDeclarations
                .Select(f => f.FunctionName)
                .Where(model.Functions.ContainsName)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

            return (measures.Count != 0 || functions.Count != 0) ? new(measures, functions) : null;
        }

        protected override DaxSyntaxNode Rewrite(DaxSyntaxNode node)
        {
            switch (node)
            {
                case DaxDefineMeasure measure when measures.Contains(measure.Name):
                    return measure with { Name = Prefix + measure.Name };

                case DaxDefineFunction function when functions.Contains(function.Name):
                    return function with { Name = Prefix + function.Name };

                // References are matched by the query declaration they resolve to, so references
                // to the model's own measure are left unchanged. The prefix is added to the name
                // as it was written.
                case DaxMeasureRef { Analysis: MeasureRefNode { DeclarationNode: MeasureDeclarationNode { MeasureName: var name } } } measureRef when measures.Contains(name):
                    return measureRef with { Measure = Prefix + measureRef.Measure };

                // Calls are matched the same way, but only when they resolve to a query-defined
                // function.
                case DaxCall { Analysis: UdfInvocationNode { UdfDeclarationNode: FunctionDeclarationNode { FunctionName: var name } } } call when functions.Contains(name):
                    return call with { Name = Prefix + call.Name };

                default:
                    // Every other node is returned unchanged.
                    return node;
            }
        }
    }
}
