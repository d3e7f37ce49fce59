/*
 * Runs a DAX string through the analyzer against the cached model, with settings copied from the
 * engine features. When a context stack is given, only its filter and row contexts become the
 * starting evaluation context. Without one, evalCtx is null and the analysis starts with no outer
 * context.
 */
using System.Linq;
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger
{
    static class DaxHelper
    {
        public static Analyzer.SemanticAnalysis Parse(DaxInfo cache, string dax, EvaluationContextStack contextStack = null, bool expandMeasures = false, bool strict = false)
        {
            // Other context kinds in the stack are dropped, and the kept ones stay in the stack's
            // order.
            var evalCtx = contextStack == null ? null : new Analyzer.EvaluationContext(contextStack.Items.Where(ci => ci.Context is Analyzer.FilterContext || ci.Context is Analyzer.RowContext).Select(ci => ci.Context));
            // References and the semantic tree are kept for later walks of the tree; messages are
            // kept only for a strict parse, and circular-dependency detection for calculated
            // tables is skipped.
            var settings = new Analyzer.AnalyzerSettings
            {
                AllowCalculateShortcutMeasuresAndAggFunctions = cache.EngineFeatures.AllowCalculateShortcutMeasuresAndAggFunctions,
                AllowDateLiterals = cache.EngineFeatures.AllowDateLiterals,
                AllowDirectionalCrossFilter = cache.EngineFeatures.AllowDirectionalCrossFilter,
                AllowMultipleColumnPredicates = cache.EngineFeatures.AllowMultipleColumnPredicates,
                AllowTableNamedVariables = cache.EngineFeatures.AllowTableNamedVariables,
                AsVersion = cache.EngineFeatures.AsVersion,
                KeepMessages = strict,
                ExpandMeasures = expandMeasures,
                KeepReferences = true,
                KeepSemanticTree = true,
                SkipCTCircularDependencyDetection = true
            };
            // Dependencies are resolved from the TOM model through the shared
            // TomOnlyDependencyResolver instance.
            return Analyzer.Ast.AstHelper.AnalyzeDax(cache.Model.MetadataObject, dax, Analyzer.TomOnlyDependencyResolver.Instance,
                settings, false, null, evalCtx);
        }
    }
}
