// Stands in for the Dax.Analyzer library: parsing a DAX measure, query or user-defined function
// into its syntax tree and analyzing it against a TOM model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dax.Analyzer.Internal;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer.Ast
{
    /// <summary>What kind of DAX text is parsed.</summary>
    public enum ExpressionType { DaxExpression, DaxQuery, DaxUdf, DaxCalculatedColumn, DaxCalculatedTable, Auto }

    public static partial class AstHelper
    {
        /// <summary>Parses a query (text starting with DEFINE or EVALUATE) or an expression, and analyzes it against the model.</summary>
        public static SemanticAnalysis Parse(TOM.Model model, string dax) => Parse(model, dax, ExpressionType.Auto);

        public static SemanticAnalysis Parse(TOM.Model model, string dax, ExpressionType type, IDependencyResolver resolver = null, TOM.Table table = null,
            EvaluationContext context = null, bool expandMeasures = false, DaxLocale locale = DaxLocale.English, SemanticEngineFeatures features = null,
            ReferencingObject referencingObject = null, bool rowContextOfTable = false, IEnumerable<VariableScope> scopes = null) =>
            Parse(model, dax, type, null, resolver, table, context, expandMeasures, locale, features, referencingObject, rowContextOfTable, scopes);

        private static SemanticAnalysis Parse(TOM.Model model, string dax, ExpressionType type, DaxSource source, IDependencyResolver resolver, TOM.Table table,
            EvaluationContext context, bool expandMeasures, DaxLocale locale, SemanticEngineFeatures features,
            ReferencingObject referencingObject, bool rowContextOfTable, IEnumerable<VariableScope> scopes)
        {
            dax ??= "";
            if (type == ExpressionType.Auto) type = IsQuery(dax, locale) ? ExpressionType.DaxQuery : ExpressionType.DaxExpression;
            var messages = new List<DocumentMessage>();
            var tree = AstBuilder.Build(dax, locale, type == ExpressionType.DaxQuery, messages, type == ExpressionType.DaxUdf);
            VariableScope scope = null;
            if (scopes != null)
                foreach (var s in scopes.Reverse())
                {
                    var next = new VariableScope(scope);
                    foreach (var v in s.Variables) next.Variables[v.Key] = v.Value;
                    scope = next;
                }
            tree.OwnSource ??= source ?? new DaxSource(type == ExpressionType.DaxQuery ? DaxSourceKind.Query : DaxSourceKind.Expression, dax, null, DaxProperty.None);
            var analyzer = new DaxSemanticAnalyzer(model, table, features, messages) { RowContextForHome = rowContextOfTable || type == ExpressionType.DaxCalculatedColumn, ExpandMeasures = expandMeasures };
            if (!messages.Any(m => m.SyntaxError))
            {
                // The analysis may replace a reference at the top (a measure reference it expands,
                // a name that turns out to be another kind of reference): such a tree is analyzed
                // under a holder node, and what the holder holds afterwards is the tree.
                var holder = tree is MeasureRefNode or ColumnRefNode or TableRefNode ? new UnknownNode(null) : null;
                holder?.Add(tree);
                analyzer.Analyze(tree, context, scope);
                if (holder != null)
                {
                    var analyzed = holder.Children[0];
                    analyzed.Parent = null;
                    analyzed.OwnSource ??= tree.OwnSource;
                    tree = analyzed;
                }
            }
            if (referencingObject != null) foreach (var m in messages) m.ReferencingObject = referencingObject;
            return new SemanticAnalysis(dax, tree, messages) { References = analyzer.References, Model = model, ReferencingObject = referencingObject };
        }

        /// <summary>Analysis with the settings the debugger passes.</summary>
        public static SemanticAnalysis AnalyzeDax(TOM.Model model, string dax, IDependencyResolver resolver, AnalyzerSettings settings, bool rowContextOfTable = false, TOM.Table table = null, EvaluationContext context = null)
        {
            var features = settings == null ? null : new SemanticEngineFeatures
            {
                AsVersion = settings.AsVersion,
                AllowCalculateShortcutMeasuresAndAggFunctions = settings.AllowCalculateShortcutMeasuresAndAggFunctions,
                AllowDateLiterals = settings.AllowDateLiterals,
                AllowDirectionalCrossFilter = settings.AllowDirectionalCrossFilter,
                AllowMultipleColumnPredicates = settings.AllowMultipleColumnPredicates,
                AllowTableNamedVariables = settings.AllowTableNamedVariables,
            };
            var sa = Parse(model, dax, ExpressionType.Auto, resolver, table, context, settings?.ExpandMeasures == true, DaxLocale.English, features, null, rowContextOfTable);
            return settings == null || settings.KeepMessages ? sa : new SemanticAnalysis(dax, sa.SemanticTree, Enumerable.Empty<DocumentMessage>()) { References = sa.References, Model = model };
        }

        private static bool IsQuery(string dax, DaxLocale locale)
        {
            var first = Tokenize(dax, locale).FirstOrDefault();
            return first != null && first.Type is DaxLexer.DEFINE or DaxLexer.EVALUATE;
        }

        /// <summary>A measure's expression, analyzed with the measure's table as its home table.</summary>
        public static SemanticAnalysis BuildMeasure(TOM.Model model, TOM.Table table, string expression) =>
            Parse(model, expression, ExpressionType.DaxExpression, null, table);

        public static SemanticAnalysis BuildQuery(TOM.Model model, string query) => Parse(model, query, ExpressionType.DaxQuery);

        /// <summary>A user-defined function's expression: (params) => body.</summary>
        public static SemanticAnalysis BuildUdf(TOM.Model model, string expression) => Parse(model, expression, ExpressionType.DaxUdf);

        /// <summary>A query the debugger steps through; the outer filter columns form the query's filter context.</summary>
        public static SemanticAnalysis ParseQueryDebug(TOM.Model model, string query, IEnumerable<TOM.Column> outerFilterColumns, SemanticEngineFeatures features) =>
            ParseQueryDebug(model, new DaxSource(DaxSourceKind.Query, query, null, DaxProperty.None), outerFilterColumns, features);

        /// <summary>A query the debugger steps through, parsed from its source (measures are expanded into their expressions).</summary>
        public static SemanticAnalysis ParseQueryDebug(TOM.Model model, DaxSource query, IEnumerable<TOM.Column> outerFilterColumns, SemanticEngineFeatures features) =>
            Parse(model, query.Text, ExpressionType.DaxQuery, query, null, null, OuterContext(outerFilterColumns), true, DaxLocale.English, features, null, false, null);

        /// <summary>
        /// A measure the debugger steps through: a DAX script (DdlNode) declaring the measure, whose
        /// expression is analyzed on the measure's table with the measures it references expanded.
        /// Positions are those of the measure's expression.
        /// </summary>
        public static SemanticAnalysis ParseMeasureDebug(TOM.Model model, TOM.Measure measure, IEnumerable<TOM.Column> outerFilterColumns, SemanticEngineFeatures features)
        {
            var source = new DaxSource(DaxSourceKind.Implicit, measure.Expression, measure, DaxProperty.Expression);
            var sa = Parse(model, source.Text, ExpressionType.DaxExpression, source, null, measure.Table, OuterContext(outerFilterColumns), true, DaxLocale.English, features, null, false, null);
            var ddl = new DdlNode(null) { Text = source.Text, OwnSource = source, FromChar = 0, ToChar = source.Text.Length - 1 };
            var obj = ddl.Add(new DdlObjectNode(null, TOM.ObjectType.Measure, measure.Table?.Name, measure.Name) { Text = source.Text, FromChar = 0, ToChar = source.Text.Length - 1 });
            obj.Add(sa.SemanticTree);
            ddl.EvaluationContext = obj.EvaluationContext = sa.SemanticTree?.EvaluationContext;
            ddl.Result = obj.Result = sa.SemanticTree?.Result;
            return new SemanticAnalysis(source.Text, ddl, sa.Messages) { References = sa.References, Model = model };
        }

        private static EvaluationContext OuterContext(IEnumerable<TOM.Column> columns)
        {
            var ctx = new EvaluationContext();
            if (columns != null)
            {
                var f = new FilterContext();
                f.Add(null, columns.Select(c => new DaxColumn(c)));
                ctx.Contexts.Add(f);
            }
            return ctx;
        }

        internal static string Quote(string table) => "'" + (table ?? "").Replace("'", "''") + "'";

        /// <summary>
        /// The innermost node whose text covers the position; where no child holds the character
        /// there, a child that ends just before it (a caret right after a name is on that name).
        /// </summary>
        public static DaxBaseNode GetNodeAtPos(this DaxBaseNode root, int pos)
        {
            if (root == null) return null;
            DaxBaseNode found = null;
            var node = root;
            while (node != null)
            {
                if (node.FromChar <= pos && pos <= node.ToChar) found = node;
                var next = node.Children.FirstOrDefault(c => c.FromChar <= pos && pos <= c.ToChar)
                    ?? node.Children.LastOrDefault(c => c.ToChar >= 0 && c.ToChar == pos - 1);
                if (next != null && next.ToChar == pos - 1) found = next;
                node = next;
            }
            return found ?? (root.FromChar <= pos && pos <= root.ToChar + 1 ? root : null);
        }

        /// <summary>
        /// Rewrites the unqualified column references [C] of an analyzed expression with the text
        /// the caller gives for each column (usually 'T'[C]).
        /// </summary>
        public static string FixUnqualifiedColumns(string expression, DaxBaseNode tree, Func<DaxColumn, string> getColumnReference)
        {
            if (tree == null) return expression;
            var sb = new StringBuilder(expression);
            foreach (var c in tree.Dfs().OfType<ColumnRefNode>().Where(c => !c.IsFullyQualified && c.Column != null).OrderByDescending(c => c.FromChar))
                sb.Remove(c.FromChar, c.ToChar - c.FromChar + 1).Insert(c.FromChar, getColumnReference(c.Column));
            return sb.ToString();
        }
    }

}

namespace Dax.Analyzer
{
    public class AnalyzerSettings
    {
        public bool AllowCalculateShortcutMeasuresAndAggFunctions { get; set; } = true;
        public bool AllowDateLiterals { get; set; } = true;
        public bool AllowDirectionalCrossFilter { get; set; } = true;
        public bool AllowMultipleColumnPredicates { get; set; } = true;
        public bool AllowTableNamedVariables { get; set; } = true;
        public int AsVersion { get; set; } = 9999;
        public bool KeepMessages { get; set; } = true;
        public bool ExpandMeasures { get; set; }
        public bool KeepReferences { get; set; } = true;
        public bool KeepSemanticTree { get; set; } = true;
        public bool SkipCTCircularDependencyDetection { get; set; }
    }

    /// <summary>Finds the expressions of model objects (measures, functions) an analysis needs.</summary>
    public interface IDependencyResolver
    {
        void ClearCache();
    }

    /// <summary>Reads dependencies straight from the TOM objects.</summary>
    public sealed class TomOnlyDependencyResolver : IDependencyResolver
    {
        public static TomOnlyDependencyResolver Instance { get; } = new TomOnlyDependencyResolver();
        public void ClearCache() { }
    }

    /// <summary>Reads dependencies from the analyses a model's semantic analyzer keeps.</summary>
    public sealed class SemanticAnalyzerDependencyResolver : IDependencyResolver
    {
        public SemanticAnalyzerDependencyResolver(ISemanticAnalyzer analyzer) { Analyzer = analyzer; }
        public ISemanticAnalyzer Analyzer { get; }
        public void ClearCache() { }
    }
}
