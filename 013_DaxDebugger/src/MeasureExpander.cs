/*
 * Rewrites a DAX expression by replacing references to the chosen measures with those measures'
 * own expressions, expanded recursively. The expression is parsed against the model to find
 * measure reference nodes, which the text transformer then replaces in order of position. Each
 * measure's expansion is computed once per expander and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;

namespace Dax.Debugger
{
    internal class MeasureExpander
    {
        private readonly string orgExpression;
        private readonly Model model;
        private readonly ICollection<Measure> expandMeasures;
        /// <summary>
        /// Holds one expansion per measure for this instance. Each nested expansion runs through a
        /// new expander, so the cache is not shared between levels.
        /// </summary>
        private readonly Dictionary<Measure, string> measureExpressionCache = new Dictionary<Measure, string>();

        public MeasureExpander(string orgExpression, Model model, ICollection<Measure> expandMeasures)
        {
            this.orgExpression = orgExpression;
            this.model = model;
            this.expandMeasures = expandMeasures;
        }

        public string GetExpandedExpression()
        {
            return GetExpandedExpression(_ => true);
        }

        public string GetExpandedExpression(Predicate<MeasureRefNode> expand)
        {
            var parsed = Dax.Analyzer.Ast.AstHelper.Parse(model, orgExpression);

            // Sorting by start position gives the transformer its spans in text order.
            var modified = parsed.SemanticTree.Dfs()
                .OfType<MeasureRefNode>()
                .Where(m => expandMeasures.Contains(m.Measure))
                .OrderBy(n => n.FromChar)
                .ToList();

            if (modified.Count == 0) return orgExpression;

            // A node rejected by the predicate keeps its original text d.
            return DaxTextTransformer.Transform(orgExpression, modified, (d, n) => expand(n) ? GetMeasureExpression(n) : d);
        }

        private string GetMeasureExpression(MeasureRefNode node)
        {
            var measure = node.Measure;

            if (!measureExpressionCache.TryGetValue(measure, out var replacementExpression))
            {
                // Nested references are expanded against the same measure set, always with the
                // accept-all predicate, so the caller's predicate filters only the top level.
                replacementExpression = Expand(measure.Expression, model, expandMeasures);
                measureExpressionCache.Add(measure, replacementExpression);
            }
            // Wraps the expansion in begin and end comments that carry the measure name. Inside an
            // active row context, the expansion is wrapped in CALCULATE to keep the context
            // transition that a measure reference performs there.
            return "/* [" + node.GetMeasureName() + "] begin */ " + (node.EvaluationContext.HasActiveRowContext ? "CALCULATE(" + replacementExpression + ")" : replacementExpression) + " /* [" + node.GetMeasureName() + "] end */";
        }

        public static string Expand(string expression, Model model, ICollection<Measure> expandMeasures)
        {
            return Expand(expression, model, expandMeasures, _ => true);
        }

        public static string Expand(string expression, Model model, ICollection<Measure> expandMeasures, Predicate<MeasureRefNode> expand)
        {
            var expander = new MeasureExpander(expression, model, expandMeasures);
            return expander.GetExpandedExpression(expand);
        }
    }
}
