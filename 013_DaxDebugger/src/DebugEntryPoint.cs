using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Syntax;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.TOMWrapper;
using Measure = Microsoft.AnalysisServices.Tabular.Measure;

namespace Dax.Debugger
{
    /// <remarks>
    /// This object represents an entry point for a debug evaluation.
    /// It includes the information about the DAX expression/query that was
    /// debugged, as well as its context.
    /// </remarks>
    internal class DebugEntryPoint
    {
        /// <summary>
        /// The DAX expression or query that was debugged.
        /// </summary>
        public string QueryDax { get; }

        /// <summary>
        /// For queries, this is the DAX AST node in which the evaluation took place.
        /// </summary>
        public DaxBaseNode ParentNode { get; }

        /// <summary>
        /// For queries being debugged, this is the index of the EVALUATE statement representing the evaluation.
        /// </summary>
        public int EvaluateStatementIndex { get; }

        /// <summary>
        /// The filter context active for the evaluation.
        /// </summary>
        public OuterFilterContext FilterContext { get; }

        /// <summary>
        /// The measure being evaluated.
        /// </summary>
        public Measure Measure { get; }

        /// <summary>
        /// For queries with DEFINE MEASURE sections, this may hold the specific measure that is being
        /// debugged. In all other cases, this will be null.
        /// </summary>
        public MeasureDeclarationNode QueryMeasure { get; }

        /// <summary>
        /// Name of the current object being evaluated at the root context. For measures defined in the model,
        /// this is the Name property of the Measure object. For queryMeasures, this is the MeasureName property
        /// of the Measure declaration. For anonymous measures (neither model measures nor query measures), this
        /// is null.
        /// </summary>
        public string MeasureName => Measure?.Name ?? QueryMeasure?.MeasureName;

        /// <summary>
        /// Evaluates to Expression if the current entry point is an expression (a measure), or CalculationItemExpression if the current
        /// entry point is a calculation item.
        /// </summary>
        public DaxProperty MeasureDaxProperty { get; }

        /// <summary>
        /// Represents an editing row context at the current evaluation level. Set this to supply a set of column values
        /// that will be used to enrich an existing outer row context (eg. if there is a selected row in the queries grid).
        /// </summary>
        public ImmutableDictionary<string, object> RowValues { get; }

        /// <summary>
        /// Provides a dummy DaxSource for debugging.
        /// </summary>
        internal DaxSource QuerySource { get; }

        private DaxSyntaxTree? querySyntax;

        /// <summary>
        /// The syntax tree is built lazily and cached, and only when the query has a DEFINE block;
        /// otherwise this is null.
        /// </summary>
        internal DaxSyntaxTree? QuerySyntax => QueryNode.HasDefineBlock ? (querySyntax ??= DaxSyntaxBuilder.Build(QueryNode, QuerySource)) : null;

        /// <summary>
        /// For queries being debugged, this is a reference to the root node of the semantic analysis tree of the
        /// query being debugged.
        /// </summary>
        public QueryNode QueryNode { get; }

        /// <summary>
        /// The query node is looked up from the parent node's ancestors, so parentNode must belong
        /// to an analyzed query tree. rowValues may be null.
        /// </summary>
        internal DebugEntryPoint(string queryDax, int evaluateStatementIndex, DaxBaseNode parentNode, OuterFilterContext filterContext, Measure measure, DaxProperty measureDaxProperty, ImmutableDictionary<string, object>? rowValues, MeasureDeclarationNode queryMeasure = null)
        {
            QueryDax = queryDax;
            QuerySource = new DaxSource(DaxSourceKind.Query, queryDax, null, DaxProperty.None);
            QueryMeasure = queryMeasure;
            QueryNode = parentNode.GetFirstAncestor<QueryNode>(true);
            ParentNode = parentNode;
            EvaluateStatementIndex = evaluateStatementIndex;
            FilterContext = filterContext;
            Measure = measure;
            MeasureDaxProperty = measureDaxProperty;
            RowValues = rowValues;
        }

        /// <summary>
        /// Builds a synthetic one-statement query from a pivot grid filter context so the measure
        /// can be debugged as the argument list of an EVALUATE.
        /// </summary>
        [Localizable(false)]
        public static DebugEntryPoint FromFilterContext(SemanticEngineFeatures engineFeatures, Measure measure, PivotGridFilterContext filterContext)
        {
            // Column filters are emitted with TREATAS only when the engine supports that function.
            bool allowTreatAs = engineFeatures.SupportsFunction(DaxFunction.TREATAS);

            // In-scope columns become bare column references; the other columns become filter
            // expressions built from their filter values.
            var colRefFilters = (from cf in filterContext.ColumnFilters
                                 where cf.IsInScope
                                 select DebugSyntax.Ref(cf.Column)).Cast<DaxExpression>();

            var colFilters = (from cf in filterContext.ColumnFilters
                              where !cf.IsInScope
                              select FilterSyntax.ColumnFilter(DebugSyntax.Ref(cf.Column), allowTreatAs, cf.FilterType, true, cf.FilterValues)).Cast<DaxExpression>();

            var colTableFilters = filterContext.TableFilters.Select(tf => tf.Syntax);

            // Construct a daxquery like this, and debug its evaluate statement:
            // evaluate { REMOVEFILTERS('Table'[Col], 'Table'[Col2] = "hello", 'Table2', ..., "Measure Name", 'Table Measure') }

            // We just need to Parse/Analyze this to get the syntax tree for the expression.

            var removeFiltersFn = DaxFunction.REMOVEFILTERS;

            // Argument order is in-scope columns, then column filters, then table filters, then
            // the measure name string and the measure reference last.
            List<DaxExpression> args = new List<DaxExpression>();
            args.AddRange(colRefFilters);
            args.AddRange(colFilters);
            args.AddRange(colTableFilters);
            args.Add(DaxSyntaxFactory.Str(measure.Name));
            args.Add(DaxSyntaxFactory.Measure(measure));

            var fn = DebugSyntax.Call(removeFiltersFn, args);

            var daxQuery = new DaxQuery(
                ImmutableArray<DaxDefinition>.Empty,
                ImmutableArray.Create(new DaxEvaluate(fn)));

            var daxQueryString = DebugSyntax.Emit(daxQuery);

            // The emitted text is parsed and analyzed again so that the entry point refers to
            // nodes of a real semantic tree, not to the factory-built syntax.
            var analysisResult = AstHelper.BuildQuery(measure.Model, daxQueryString);

            var queryNode = analysisResult.SemanticTree as QueryNode;

            // Index 0 matches the single EVALUATE built above. Only column filters with exactly
            // one value seed RowValues; a filter with two values, for example, is left out.
            return new DebugEntryPoint(daxQueryString, 0, queryNode.EvaluateStatements[0].Expression, filterContext, measure, DaxProperty.Expression, filterContext.ColumnFilters.Where(cf => cf.FilterValues.Count == 1).ToImmutableDictionary(cf => cf.ColumnName, cf => cf.FilterValues[0]));
        }
    }
}
