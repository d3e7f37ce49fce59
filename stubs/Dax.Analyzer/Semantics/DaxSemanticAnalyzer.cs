// Stands in for the Dax.Analyzer library: the semantic analysis of a DAX tree against a TOM model.
// It resolves table, column, measure, variable, parameter and function references, gives each node
// its result (scalar type or table columns with lineage), the evaluation context it runs in (row
// contexts of iterators, CALCULATE filters, context transitions) and how its parent evaluates it,
// and reports errors and warnings with their positions.
using System;
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Util;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer
{
    internal sealed class DaxSemanticAnalyzer
    {
        private readonly TOM.Model model;
        private readonly TOM.Table homeTable;
        private readonly SemanticEngineFeatures features;
        private List<DocumentMessage> messages;
        private readonly Dictionary<object, List<DaxLink>> references = new Dictionary<object, List<DaxLink>>();
        private readonly Dictionary<string, MeasureDeclarationNode> queryMeasures = new Dictionary<string, MeasureDeclarationNode>(StringComparer.OrdinalIgnoreCase);
        private readonly List<ColumnDeclarationNode> queryColumns = new List<ColumnDeclarationNode>();
        private readonly Dictionary<string, TableDeclarationNode> queryTables = new Dictionary<string, TableDeclarationNode>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, FunctionDeclarationNode> queryFunctions = new Dictionary<string, FunctionDeclarationNode>(StringComparer.OrdinalIgnoreCase);

        public DaxSemanticAnalyzer(TOM.Model model, TOM.Table homeTable, SemanticEngineFeatures features, List<DocumentMessage> messages)
        {
            this.model = model;
            this.homeTable = homeTable;
            this.features = features ?? new SemanticEngineFeatures();
            this.messages = messages;
        }

        public IReadOnlyDictionary<object, IReadOnlyList<DaxLink>> References => references.ToDictionary(k => k.Key, k => (IReadOnlyList<DaxLink>)k.Value);

        public void Analyze(DaxBaseNode root, EvaluationContext context = null, VariableScope scope = null)
        {
            context ??= new EvaluationContext();
            if (homeTable != null && root is not QueryNode && context.LocalContexts.Count == 0 && IsRowContextHome(root))
                context = context.With(new RowContext(root, homeTable.Columns.Select(c => new DaxColumn(c))));
            Visit(root, context, scope ?? new VariableScope(null), new EvaluationRule(EvaluationRuleType.Scalar));
            foreach (var v in root.Dfs().OfType<VariableDeclarationNode>().Where(v => !v.IsUsed))
                Message(MessageType.Warning, $"Variable '{v.Name}' is not used.", v.NameFromChar, v.NameToChar, v);
        }

        /// <summary>A calculated column (an expression analyzed with a home table) runs in a row context of its table.</summary>
        private bool IsRowContextHome(DaxBaseNode root) => RowContextForHome;
        internal bool RowContextForHome { get; set; }

        private void Message(MessageType type, string text, int from, int to, DaxBaseNode node)
        {
            var m = new DocumentMessage(type, text, from, to) { Node = node };
            messages.Add(m);
            if (type == MessageType.Error) node?.Errors.Add(m);
        }

        private void Error(DaxBaseNode node, string text) => Message(MessageType.Error, text, node.FromChar, node.ToChar, node);

        private void Link(object target, DaxBaseNode node, bool qualified)
        {
            if (target == null) return;
            if (!references.TryGetValue(target, out var list)) references[target] = list = new List<DaxLink>();
            list.Add(new DaxLink { StartIndex = node.FromChar, StopIndex = node.ToChar, Text = node.SourceText, FullyQualified = qualified });
        }

        private TOM.Table FindTable(string name) => name == null ? null : model?.Tables.FirstOrDefault(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase));

        /// <summary>[_M Status], [_M Trend] and [_M Goal] name the KPI parts of measure M.</summary>
        private TOM.Measure FindKpiMeasure(MeasureRefNode m)
        {
            var name = m.MeasureName;
            if (!name.StartsWith("_")) return null;
            foreach (var part in new[] { ReferenceType.Status, ReferenceType.Trend, ReferenceType.Goal })
            {
                var suffix = " " + part;
                if (!name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)) continue;
                var measure = FindMeasure(name.Substring(1, name.Length - 1 - suffix.Length));
                if (measure?.KPI == null) return null;
                m.ReferenceType = part;
                return measure;
            }
            return null;
        }

        private TOM.Measure FindMeasure(string name) => model?.Tables.SelectMany(t => t.Measures).FirstOrDefault(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase));

        private static IEnumerable<DaxColumn> TableColumns(TOM.Table t) => t.Columns.Where(c => c.Type != TOM.ColumnType.RowNumber).Select(c => new DaxColumn(c));

        private void Visit(DaxBaseNode node, EvaluationContext ctx, VariableScope scope, EvaluationRule rule)
        {
            if (node == null) return;
            node.EvaluationContext = ctx;
            node.VariableScope = scope;
            node.EvaluationRule ??= rule;
            switch (node)
            {
                case QueryNode q: VisitQuery(q, ctx, scope); break;
                case DeclarationNode d:
                    Visit(d.Expression, ctx, scope, rule);
                    if (d is FunctionDeclarationNode fd) Visit(fd.Definition, ctx, scope, rule);
                    node.Result = d.Expression?.Result ?? DaxResult.Unknown;
                    break;
                case UdfDefinitionNode u:
                    foreach (var p in u.Parameters) p.Result = DaxResult.Unknown;
                    Visit(u.Body, ctx, scope, rule);
                    u.Result = u.Body?.Result ?? DaxResult.Unknown;
                    u.VisualCalculationMode = u.Dfs().OfType<FunctionNode>().Any(f => f.Metadata?.VisualCalculationOnly == true) ? VisualCalculationMode.VisualCalc : VisualCalculationMode.None;
                    break;
                case EvaluateNode e:
                    Visit(e.Expression, ctx, scope, new EvaluationRule(EvaluationRuleType.Table));
                    e.Result = e.Expression?.Result ?? DaxResult.Unknown;
                    if (e.Expression?.Result?.IsScalar == true) Error(e.Expression, "EVALUATE needs a table expression.");
                    if (e.OrderBy != null) foreach (var item in e.OrderBy) { Visit(item, RowOf(ctx, e, e.Result, e.Expression), scope, rule); }
                    if (e.StartAt != null) foreach (var v in e.StartAt) Visit(v, ctx, scope, rule);
                    break;
                case OrderByNode or StartAtNode or ParenthesesNode:
                    foreach (var c in node.Children.ToList()) Visit(c, ctx, scope, rule);
                    node.Result = node.Children.FirstOrDefault()?.Result ?? DaxResult.Unknown;
                    break;
                case LiteralNode l:
                    l.Result = DaxResult.Scalar(l.Type switch
                    {
                        LiteralType.Integer => TOM.DataType.Int64,
                        LiteralType.Real => TOM.DataType.Double,
                        LiteralType.DateTime => TOM.DataType.DateTime,
                        LiteralType.Boolean => TOM.DataType.Boolean,
                        _ => TOM.DataType.String,
                    });
                    if (l.Type == LiteralType.DateTime && !features.AllowDateLiterals) Error(l, "Date literals are not supported by this engine.");
                    break;
                case KeywordNode k: k.Result = DaxResult.Unknown; break;
                case VariableDeclarationBlockNode b: VisitBlock(b, ctx, scope); break;
                case VariableDeclarationNode vd:
                    Visit(vd.Expression, ctx, scope, rule);
                    vd.Result = vd.Expression?.Result ?? DaxResult.Unknown;
                    break;
                case VariableRefNode vr:
                    var variable = vr.Variable ?? scope.Find(vr.Name);
                    if (variable == null) Error(vr, $"Cannot find variable '{vr.Name}'.");
                    else
                    {
                        vr.Variable = variable;
                        vr.Declaration = variable.DeclaringNode as VariableDeclarationNode;
                        if (vr.Declaration != null) vr.Declaration.IsUsed = true;
                        vr.Result = variable.Result ?? DaxResult.Unknown;
                    }
                    vr.Result ??= DaxResult.Unknown;
                    break;
                case ParamRefNode pr:
                    pr.Parameter = pr.GetFirstAncestor<UdfDefinitionNode>()?.Parameters.FirstOrDefault(p => p.Name.Equals(pr.Name, StringComparison.OrdinalIgnoreCase));
                    pr.Result = DaxResult.Unknown;
                    break;
                case TableRefNode t: VisitTable(t, scope); break;
                case ColumnRefNode c: VisitColumn(c, ctx); break;
                case MeasureRefNode m: VisitMeasure(m, ctx, scope, rule); break;
                case TableConstructorNode tc:
                    foreach (var c in tc.Children) Visit(c, ctx, scope, rule);
                    int width = tc.Children.Select(c => c is ParenthesesNode p && p.Expression is TableConstructorNode inner ? inner.Children.Count : 1).DefaultIfEmpty(1).Max();
                    tc.Result = DaxResult.Table(Enumerable.Range(1, width).Select(i => new DaxColumn("", width == 1 ? "Value" : "Value" + i, tc.Children.FirstOrDefault()?.Result?.DataType ?? TOM.DataType.Variant)));
                    break;
                case UnaryNode u:
                    Visit(u.Operand, ctx, scope, OperandRule(rule));
                    u.Result = DaxResult.Scalar(u.Operator == UnaryOperator.Not ? TOM.DataType.Boolean : u.Operand?.Result?.DataType ?? TOM.DataType.Double);
                    break;
                case InNode i:
                    Visit(i.LeftExpression, ctx, scope, OperandRule(rule));
                    Visit(i.Right, ctx, scope, new EvaluationRule(EvaluationRuleType.Table));
                    i.Result = DaxResult.Scalar(TOM.DataType.Boolean);
                    break;
                case BinaryNode b: VisitBinary(b, ctx, scope, rule); break;
                case UdfInvocationNode ui: VisitUdf(ui, ctx, scope); break;
                case FunctionNodeBase<Antlr4.Runtime.ParserRuleContext> f: VisitFunction(f, ctx, scope); break;
                default:
                    foreach (var c in node.Children.ToList()) Visit(c, ctx, scope, rule);
                    node.Result ??= DaxResult.Unknown;
                    break;
            }
            node.Result ??= DaxResult.Unknown;
        }

        private static EvaluationContext RowOf(EvaluationContext ctx, DaxBaseNode source, DaxResult table, DaxBaseNode tableExpression) => ctx.With(RowContext.Of(source, table, tableExpression));

        private void VisitQuery(QueryNode q, EvaluationContext ctx, VariableScope scope)
        {
            foreach (var m in q.Measures) { queryMeasures[m.Name] = m; m.TomMeasure = FindMeasure(m.Name); m.Table = FindTable(m.TableName) ?? m.TomMeasure?.Table; }
            foreach (var c in q.Columns) { queryColumns.Add(c); c.Table = FindTable(c.TableName); }
            foreach (var t in q.Tables) queryTables[t.Name] = t;
            foreach (var f in q.Functions) queryFunctions[f.Name] = f;
            var queryScope = new VariableScope(scope);
            foreach (var child in q.Children)
            {
                if (child is VariableDeclarationNode v) { Visit(v, ctx, queryScope, new EvaluationRule(EvaluationRuleType.Scalar)); queryScope.Variables[v.Name] = v.Variable; }
                else if (child is ColumnDeclarationNode cd)
                {
                    var table = cd.Table;
                    if (table == null && !queryTables.ContainsKey(cd.TableName ?? "")) Error(cd, $"Cannot find table '{cd.TableName}'.");
                    Visit(cd, table == null ? ctx : ctx.With(new RowContext(cd, TableColumns(table))), queryScope, new EvaluationRule(EvaluationRuleType.AffectedByIterator));
                }
                else Visit(child, ctx, queryScope, new EvaluationRule(EvaluationRuleType.Scalar));
            }
            q.Result = q.EvaluateStatements.LastOrDefault()?.Result ?? DaxResult.Unknown;
        }

        private void VisitBlock(VariableDeclarationBlockNode b, EvaluationContext ctx, VariableScope scope)
        {
            var inner = new VariableScope(scope);
            foreach (var v in b.Variables)
            {
                Visit(v, ctx, inner, new EvaluationRule(EvaluationRuleType.Scalar));
                inner.Variables[v.Name] = v.Variable;
            }
            Visit(b.Body, ctx, inner, new EvaluationRule(EvaluationRuleType.Scalar));
            b.Result = b.Body?.Result ?? DaxResult.Unknown;
        }

        private void VisitTable(TableRefNode t, VariableScope scope)
        {
            var v = t.IsQuoted ? null : scope.Find(t.TableName);
            if (v != null)
            {
                // An unquoted name that is a variable: the builder could not tell (a query variable).
                var r = new VariableRefNode(t.Context, t.TableName) { FromChar = t.FromChar, ToChar = t.ToChar, Text = t.Text };
                Replace(t, r);
                r.EvaluationContext = t.EvaluationContext; r.EvaluationRule = t.EvaluationRule; r.VariableScope = scope;
                r.Variable = v; r.Declaration = v.DeclaringNode as VariableDeclarationNode;
                if (r.Declaration != null) r.Declaration.IsUsed = true;
                r.Result = v.Result ?? DaxResult.Unknown;
                return;
            }
            if (queryTables.TryGetValue(t.TableName, out var decl))
            {
                t.Declaration = decl;
                t.Result = DaxResult.Table(decl.Expression?.Result?.Columns ?? new List<DaxColumn>());
                return;
            }
            t.Table = FindTable(t.TableName);
            if (t.Table == null)
            {
                Error(t, $"Cannot find table '{t.TableName}'.");
                t.Result = DaxResult.Table(Enumerable.Empty<DaxColumn>());
                return;
            }
            Link(t.Table, t, true);
            t.Result = DaxResult.Table(TableColumns(t.Table).Concat(queryColumns.Where(c => c.Table == t.Table).Select(c => new DaxColumn(t.Table.Name, c.Name, c.Expression?.Result?.DataType ?? TOM.DataType.Variant) { Expression = c.Expression })));
        }

        private void VisitColumn(ColumnRefNode c, EvaluationContext ctx)
        {
            if (c.TableName == null)
            {
                var col = ctx.GetRelatedColumns().LastOrDefault(x => x.Name.Equals(c.ColumnName, StringComparison.OrdinalIgnoreCase))
                    ?? ctx.LocalContexts.OfType<RowContext>().SelectMany(r => r.Columns).LastOrDefault(x => x.Name.Equals(c.ColumnName, StringComparison.OrdinalIgnoreCase));
                if (col == null) { Error(c, $"Cannot find column [{c.ColumnName}]."); c.Result = DaxResult.Unknown; return; }
                Resolve(c, col, false);
                return;
            }
            var qc = queryColumns.FirstOrDefault(d => d.TableName.Equals(c.TableName, StringComparison.OrdinalIgnoreCase) && d.Name.Equals(c.ColumnName, StringComparison.OrdinalIgnoreCase));
            if (qc != null)
            {
                c.Declaration = qc;
                Resolve(c, new DaxColumn(qc.TableName, qc.Name, qc.Expression?.Result?.DataType ?? TOM.DataType.Variant) { Expression = qc.Expression, TomColumn = null }, true);
                return;
            }
            if (queryTables.TryGetValue(c.TableName, out var decl))
            {
                var dc = decl.Expression?.Result?.Columns.FirstOrDefault(x => x.Name.Equals(c.ColumnName, StringComparison.OrdinalIgnoreCase));
                if (dc == null) { Error(c, $"Cannot find column '{c.TableName}'[{c.ColumnName}]."); return; }
                Resolve(c, dc, true);
                return;
            }
            var table = FindTable(c.TableName);
            if (table == null)
            {
                // A variable holding a table can be followed by a column of that table: v[Col].
                var v = c.VariableScope?.Find(c.TableName);
                var vc = v?.Result?.Columns.FirstOrDefault(x => x.Name.Equals(c.ColumnName, StringComparison.OrdinalIgnoreCase));
                if (vc != null) { if (v.DeclaringNode is VariableDeclarationNode vdn) vdn.IsUsed = true; Resolve(c, vc, true); return; }
                Error(c, $"Cannot find table '{c.TableName}'.");
                return;
            }
            var column = table.Columns.FirstOrDefault(x => x.Name.Equals(c.ColumnName, StringComparison.OrdinalIgnoreCase));
            if (column == null)
            {
                var measure = table.Measures.FirstOrDefault(x => x.Name.Equals(c.ColumnName, StringComparison.OrdinalIgnoreCase));
                if (measure != null)
                {
                    var m = new MeasureRefNode(c.Context, c.TableName, c.ColumnName) { FromChar = c.FromChar, ToChar = c.ToChar, Text = c.Text };
                    Replace(c, m);
                    m.EvaluationRule = c.EvaluationRule;
                    VisitMeasure(m, ctx, c.VariableScope, c.EvaluationRule);
                    return;
                }
                Error(c, $"Cannot find column '{table.Name}'[{c.ColumnName}].");
                return;
            }
            Resolve(c, new DaxColumn(column), true);
        }

        private void Resolve(ColumnRefNode c, DaxColumn column, bool qualified)
        {
            c.Column = column;
            c.TomColumn = column.TomColumn;
            if (column.TomColumn != null) Link(column.TomColumn, c, qualified);
            c.Result = c.EvaluationRule?.Type is EvaluationRuleType.Table or EvaluationRuleType.TableRef or EvaluationRuleType.ColumnRef or EvaluationRuleType.ExceptContext
                ? DaxResult.Table(new[] { column })
                : DaxResult.Scalar(column.DataType);
            if (c.Result.IsScalar) c.Result.Columns.Add(column);
        }

        private void VisitMeasure(MeasureRefNode m, EvaluationContext ctx, VariableScope scope, EvaluationRule rule)
        {
            if (m.TableName == null || FindTable(m.TableName)?.Measures.Any(x => x.Name.Equals(m.MeasureName, StringComparison.OrdinalIgnoreCase)) == true)
            {
                if (queryMeasures.TryGetValue(m.MeasureName, out var decl)) m.Declaration = decl;
                m.Measure = FindMeasure(m.MeasureName) ?? FindKpiMeasure(m);
                if (m.Declaration != null || m.Measure != null)
                {
                    if (m.Measure != null) Link(m.Measure, m, m.TableName != null);
                    var type = m.Declaration?.Expression?.Result?.DataType ?? m.Measure?.DataType ?? TOM.DataType.Unknown;
                    m.Result = DaxResult.Scalar(type == TOM.DataType.Unknown ? TOM.DataType.Variant : type);
                    // A measure evaluated where there is a row context turns the rows into filters.
                    if (ctx.HasActiveRowContext) m.EvaluationContext = ctx.With(new ContextTransition(m, ctx.ActiveRowContexts));
                    if (ExpandMeasures && m is not ExpandedMeasureRefNode) Expand(m, scope);
                    return;
                }
            }
            if (m.TableName == null)
            {
                // [X] with no measure of that name: a column of a table in the row context.
                var col = ctx.LocalContexts.OfType<RowContext>().SelectMany(r => r.Columns).LastOrDefault(x => x.Name.Equals(m.MeasureName, StringComparison.OrdinalIgnoreCase));
                if (col != null)
                {
                    var c = new ColumnRefNode(m.Context, null, m.MeasureName) { FromChar = m.FromChar, ToChar = m.ToChar, Text = m.Text };
                    Replace(m, c);
                    c.EvaluationContext = ctx; c.VariableScope = scope; c.EvaluationRule = m.EvaluationRule ?? rule;
                    Resolve(c, col, false);
                    return;
                }
                Error(m, $"Cannot find measure or column [{m.MeasureName}].");
            }
            else Error(m, $"Cannot find measure '{m.TableName}'[{m.MeasureName}].");
            m.Result = DaxResult.Unknown;
        }

        /// <summary>Replace measure references by ExpandedMeasureRefNodes holding the measure's analyzed expression.</summary>
        internal bool ExpandMeasures { get; set; }
        private readonly Stack<object> expanding = new Stack<object>();

        private void Expand(MeasureRefNode m, VariableScope scope)
        {
            object key = (object)m.Declaration ?? m.Measure;
            if (expanding.Contains(key)) return;
            DaxBaseNode body;
            if (m.Declaration != null)
            {
                // A measure of the query: its expression, parsed again from the query's text.
                var root = m.Declaration.Root;
                var expression = m.Declaration.Expression;
                if (root.Text == null || expression == null) return;
                body = AstBuilder.Build(root.Text, DaxLocale.English, root is QueryNode, new List<DocumentMessage>()).Dfs()
                    .FirstOrDefault(n => n.FromChar == expression.FromChar && n.ToChar == expression.ToChar && n.GetType() == expression.GetType());
                if (body == null) return;
                body.Parent = null;
                body.OwnSource = m.Declaration.GetSource();
            }
            else
            {
                if (string.IsNullOrWhiteSpace(m.Measure.Expression)) return;
                var tree = AstBuilder.Build(m.Measure.Expression, DaxLocale.English, false, new List<DocumentMessage>());
                body = tree;
                body.OwnSource = new DaxSource(DaxSourceKind.Implicit, m.Measure.Expression, m.Measure, DaxProperty.Expression);
            }
            var e = new ExpandedMeasureRefNode(m.Context, m.TableName, m.MeasureName)
            {
                FromChar = m.FromChar, ToChar = m.ToChar, Text = m.Text, Measure = m.Measure, Declaration = m.Declaration,
                ReferenceType = m.ReferenceType, EvaluationContext = m.EvaluationContext, EvaluationRule = m.EvaluationRule, VariableScope = m.VariableScope, Result = m.Result,
            };
            Replace(m, e);
            e.Add(body);
            // The expression's own errors belong to its text, not to the one being analyzed.
            var saved = messages;
            messages = new List<DocumentMessage>();
            expanding.Push(key);
            Visit(body, e.EvaluationContext, m.Declaration != null ? scope : new VariableScope(null), new EvaluationRule(EvaluationRuleType.Scalar));
            expanding.Pop();
            messages = saved;
            e.Result = body.Result ?? e.Result;
        }

        private static void Replace(DaxBaseNode old, DaxBaseNode replacement)
        {
            var parent = old.Parent;
            if (parent == null) return;
            int i = parent.Children.IndexOf(old);
            parent.Children[i] = replacement;
            replacement.Parent = parent;
            foreach (var child in old.Children) replacement.Add(child);
            if (parent is IFunctionNode && parent is FunctionNodeBase<Antlr4.Runtime.ParserRuleContext> f)
            {
                int a = f.Arguments.IndexOf(old);
                if (a >= 0) f.Arguments[a] = replacement;
            }
        }

        /// <summary>
        /// How an operator evaluates its operands: as values, once for each evaluation of the
        /// operator (a filter's operands stay part of the filter). Each operand has a rule of its
        /// own, so what the rule records of the whole (its predicate columns) stays on the operator.
        /// </summary>
        private static EvaluationRule OperandRule(EvaluationRule rule) =>
            new EvaluationRule(rule?.Type is EvaluationRuleType.Filter or EvaluationRuleType.RequireSingleColumnValue ? rule.Type : EvaluationRuleType.Scalar)
            { AllowMultipleColumnPredicates = rule?.AllowMultipleColumnPredicates == true };

        private void VisitBinary(BinaryNode b, EvaluationContext ctx, VariableScope scope, EvaluationRule rule)
        {
            Visit(b.Left, ctx, scope, OperandRule(rule));
            Visit(b.Right, ctx, scope, OperandRule(rule));
            var l = b.Left?.Result?.DataType ?? TOM.DataType.Unknown;
            var r = b.Right?.Result?.DataType ?? TOM.DataType.Unknown;
            b.Result = DaxResult.Scalar(b.Operator switch
            {
                BinaryOperator.Concatenate => TOM.DataType.String,
                BinaryOperator.Divide or BinaryOperator.Power => TOM.DataType.Double,
                BinaryOperator.Add or BinaryOperator.Subtract or BinaryOperator.Multiply =>
                    l == TOM.DataType.Int64 && r == TOM.DataType.Int64 ? TOM.DataType.Int64
                    : l == TOM.DataType.Decimal || r == TOM.DataType.Decimal ? TOM.DataType.Decimal
                    : l == TOM.DataType.DateTime && b.Operator != BinaryOperator.Multiply ? TOM.DataType.DateTime : TOM.DataType.Double,
                _ => TOM.DataType.Boolean,
            });
        }

        private static TOM.DataType ReturnType(ReturnValue r, DaxResult first) => r switch
        {
            ReturnValue.Integer => TOM.DataType.Int64,
            ReturnValue.Numeric => TOM.DataType.Double,
            ReturnValue.Currency => TOM.DataType.Decimal,
            ReturnValue.Text => TOM.DataType.String,
            ReturnValue.DateTime => TOM.DataType.DateTime,
            ReturnValue.Boolean => TOM.DataType.Boolean,
            _ => first?.IsScalar == true ? first.DataType : TOM.DataType.Variant,
        };

        private static ParameterMetadata ParamFor(FunctionMetadata meta, int index)
        {
            if (meta == null || meta.Parameters.Length == 0) return null;
            if (index < meta.Parameters.Length) return meta.Parameters[index];
            var rep = meta.Parameters.Where(p => p.Repeatable).ToList();
            if (rep.Count == 0) return null;
            var firstRep = Array.IndexOf(meta.Parameters, rep[0]);
            return rep[(index - firstRep) % rep.Count];
        }

        private void VisitFunction(FunctionNodeBase<Antlr4.Runtime.ParserRuleContext> f, EvaluationContext ctx, VariableScope scope)
        {
            var meta = f.Metadata;
            if (meta == null) { Error(f, $"Unknown function {f.FunctionName}."); }
            else
            {
                // A repeatable group after the first may be left out altogether (TOPN's order-by pairs).
                int required = meta.ParameterGroups.Count == 0 ? meta.Parameters.Count(p => !p.Optional)
                    : meta.ParameterGroups.Select((g, i) => i > 0 && g.Repeatable ? 0 : g.Parameters.Count(p => !p.Optional)).Sum();
                bool repeat = meta.Parameters.Any(p => p.Repeatable);
                if (f.ArgCount < required && !(repeat && meta.Parameters.Where(p => !p.Optional).All(p => p.Repeatable)))
                    Error(f, $"Too few arguments were passed to the {meta.Name} function. The minimum argument count for the function is {required}.");
                else if (!repeat && f.ArgCount > meta.Parameters.Length)
                    Error(f, $"Too many arguments were passed to the {meta.Name} function. The maximum argument count for the function is {meta.Parameters.Length}.");
                if (meta.AsVersion > features.AsVersion) Error(f, $"The function {meta.Name} is not supported by this engine version.");
            }

            bool calculate = f.Function is DaxFunction.CALCULATE or DaxFunction.CALCULATETABLE;
            var filterContext = calculate ? new FilterContext(f) : null;
            DaxResult iterated = null;
            DaxBaseNode iteratedNode = null;
            for (int i = 0; i < f.Arguments.Count; i++)
            {
                var arg = f.Arguments[i];
                if (arg == null) continue;
                var p = ParamFor(meta, i);
                var type = p?.Type ?? "Scalar";
                EvaluationRule rule;
                EvaluationContext argCtx = ctx;
                if (p?.Iterator == true || type == "RowExpr")
                {
                    rule = new EvaluationRule(f.Function == DaxFunction.FILTER ? EvaluationRuleType.RowFilter : DaxMetadata.IsAggregator(f.Function) || meta?.Returns != ReturnValue.Table ? EvaluationRuleType.AggregationIterator : EvaluationRuleType.AffectedByIterator);
                    argCtx = RowOf(ctx, f, iterated, iteratedNode);
                }
                else if (type == "Filter")
                {
                    rule = new EvaluationRule(EvaluationRuleType.Filter) { AllowMultipleColumnPredicates = features.AllowMultipleColumnPredicates };
                }
                else if (type == "Table") rule = new EvaluationRule(EvaluationRuleType.Table);
                else if (type == "TableRef") rule = new EvaluationRule(DaxMetadata.IsFilterFunction(f.Function) ? EvaluationRuleType.ExceptContext : EvaluationRuleType.TableRef);
                else if (type == "ColumnRef") rule = new EvaluationRule(DaxMetadata.IsFilterFunction(f.Function) ? EvaluationRuleType.ExceptContext : EvaluationRuleType.ColumnRef);
                else rule = new EvaluationRule(EvaluationRuleType.Scalar);
                arg.EvaluationRule = rule;
                Visit(arg, argCtx, scope, rule);
                arg = f.Arguments[i];
                if (rule.Type == EvaluationRuleType.Filter)
                {
                    var cols = FilterColumns(arg).ToList();
                    if (arg.Result?.IsScalar == true)
                    {
                        rule.ScalarPredicateColumns.AddRange(cols);
                        // The predicate filters the rows of its columns: its result names them.
                        arg.Result.Columns.AddRange(cols.Where(c => !arg.Result.Columns.Contains(c)));
                        if (cols.Select(c => c.TableName).Distinct().Count() > 1 || (!features.AllowMultipleColumnPredicates && cols.Count > 1))
                            Error(arg, "A filter expression may reference columns of a single table only.");
                    }
                    filterContext?.Add(arg, cols);
                }
                if (iterated == null && arg.Result?.IsTable == true && (type == "Table" || type == "TableRef")) { iterated = arg.Result; iteratedNode = arg; }
            }
            if (calculate)
            {
                // The expression evaluates in the new filter context; the row contexts become filters.
                var first = f.Arguments.FirstOrDefault();
                if (first != null)
                {
                    var inner = ctx.HasActiveRowContext ? ctx.With(new ContextTransition(f, ctx.ActiveRowContexts)) : ctx;
                    foreach (var n in first.Dfs())
                    {
                        var e = new EvaluationContext(inner.LocalContexts);
                        e.Contexts.Add(filterContext);
                        e.Contexts.AddRange(n.EvaluationContext?.LocalContexts.Skip(ctx.LocalContextsCount) ?? Enumerable.Empty<AbstractContext>());
                        n.EvaluationContext = e;
                    }
                }
            }
            f.Result = ResultOf(f, meta, iterated);
        }

        private static IEnumerable<DaxColumn> FilterColumns(DaxBaseNode filter)
        {
            if (filter.Result?.IsTable == true) return filter.Result.Columns.Where(c => c.HasLineage);
            return filter.Dfs().OfType<ColumnRefNode>().Where(c => c.Column != null && c.GetFirstAncestor<MeasureRefNode>() == null).Select(c => c.Column).Distinct();
        }

        private DaxResult ResultOf(FunctionNodeBase<Antlr4.Runtime.ParserRuleContext> f, FunctionMetadata meta, DaxResult iterated)
        {
            if (meta == null) return DaxResult.Unknown;
            if (f.Function == DaxFunction.CALCULATE && f.Arguments.FirstOrDefault()?.Result?.IsTable == true)
                return DaxResult.Table(f.Arguments[0].Result.Columns, f.Function);
            if (meta.Returns != ReturnValue.Table)
            {
                var first = f.Arguments.FirstOrDefault()?.Result;
                if (f.Function is DaxFunction.MIN or DaxFunction.MAX or DaxFunction.SUM or DaxFunction.MINX or DaxFunction.MAXX or DaxFunction.SELECTEDVALUE or DaxFunction.FIRSTNONBLANKVALUE)
                    first = f.Arguments.Count > 1 && f.Function is DaxFunction.MINX or DaxFunction.MAXX ? f.Arguments[1]?.Result : first;
                var r = DaxResult.Scalar(f.Function is DaxFunction.CALCULATE or DaxFunction.IF or DaxFunction.SWITCH or DaxFunction.COALESCE
                    ? (f.Function == DaxFunction.IF ? f.Arguments.ElementAtOrDefault(1)?.Result?.DataType ?? TOM.DataType.Variant : f.Arguments.FirstOrDefault()?.Result?.DataType ?? TOM.DataType.Variant)
                    : ReturnType(meta.Returns, first));
                return r;
            }
            var args = f.Arguments;
            IEnumerable<DaxColumn> cols;
            switch (f.Function)
            {
                case DaxFunction.ADDCOLUMNS:
                    cols = (args.FirstOrDefault()?.Result?.Columns ?? new List<DaxColumn>()).Concat(NamedColumns(args, 1));
                    break;
                case DaxFunction.SUMMARIZECOLUMNS:
                    cols = args.TakeWhile(a => a is not LiteralNode).Where(a => a is ColumnRefNode).Select(a => ((ColumnRefNode)a).Column).Concat(NamedColumns(args, args.TakeWhile(a => a is not LiteralNode).Count()));
                    break;
                case DaxFunction.SUMMARIZE:
                case DaxFunction.GROUPBY:
                    cols = args.Skip(1).TakeWhile(a => a is not LiteralNode).OfType<ColumnRefNode>().Select(c => c.Column).Concat(NamedColumns(args, 1 + args.Skip(1).TakeWhile(a => a is not LiteralNode).Count()));
                    break;
                case DaxFunction.SELECTCOLUMNS:
                    cols = NamedColumns(args, 1);
                    break;
                case DaxFunction.ROW:
                    cols = NamedColumns(args, 0);
                    break;
                case DaxFunction.VALUES:
                case DaxFunction.DISTINCT:
                case DaxFunction.ALL:
                case DaxFunction.ALLNOBLANKROW:
                case DaxFunction.ALLSELECTED:
                case DaxFunction.REMOVEFILTERS:
                case DaxFunction.FILTERS:
                    cols = args.Count == 1 ? args[0]?.Result?.Columns ?? new List<DaxColumn>() : args.OfType<ColumnRefNode>().Select(c => c.Column);
                    break;
                case DaxFunction.CROSSJOIN:
                case DaxFunction.GENERATE:
                case DaxFunction.GENERATEALL:
                case DaxFunction.NATURALINNERJOIN:
                case DaxFunction.NATURALLEFTOUTERJOIN:
                    cols = args.Where(a => a != null).SelectMany(a => a.Result?.Columns ?? new List<DaxColumn>());
                    break;
                default:
                    cols = iterated?.Columns ?? args.FirstOrDefault(a => a?.Result?.IsTable == true)?.Result?.Columns ?? new List<DaxColumn>();
                    break;
            }
            return DaxResult.Table(cols.Where(c => c != null).ToList(), f.Function);
        }

        private static IEnumerable<DaxColumn> NamedColumns(IReadOnlyList<DaxBaseNode> args, int start)
        {
            for (int i = start; i + 1 < args.Count; i += 2)
                if (args[i] is LiteralNode { Type: LiteralType.String } name)
                    yield return new DaxColumn("", (string)name.Value, args[i + 1]?.Result?.DataType ?? TOM.DataType.Variant) { Expression = args[i + 1], NameNode = name as ColumnNameNode };
        }

        private void VisitUdf(UdfInvocationNode u, EvaluationContext ctx, VariableScope scope)
        {
            foreach (var a in u.Arguments) Visit(a, ctx, scope, new EvaluationRule(EvaluationRuleType.Scalar));
            if (queryFunctions.TryGetValue(u.FunctionName, out var decl)) { u.Definition = decl.Definition; u.UdfDeclarationNode = decl; }
            else u.TomFunction = model?.Functions.FirstOrDefault(x => x.Name.Equals(u.FunctionName, StringComparison.OrdinalIgnoreCase));
            if (u.Definition == null && u.TomFunction == null) { Error(u, $"Unknown function {u.FunctionName}."); u.Result = DaxResult.Unknown; return; }
            if (!features.AllowUDFs) Error(u, "User-defined functions are not supported by this model.");
            if (u.TomFunction != null) Link(u.TomFunction, u, false);
            var parameters = u.Definition?.Parameters.ToList();
            if (parameters != null && u.ArgCount > parameters.Count)
                Error(u, $"Too many arguments were passed to the {u.FunctionName} function. The maximum argument count for the function is {parameters.Count}.");
            u.Result = u.Definition?.Result ?? DaxResult.Scalar(TOM.DataType.Variant);
            // The body, bound to this call's arguments, evaluates where the call is.
            var body = u.Body;
            if (body == null || expanding.Contains(u.FunctionName.ToUpperInvariant())) return;
            var bodyScope = new VariableScope(scope);
            foreach (var p in u.Parameters) bodyScope.Variables[p.Name] = p;
            var saved = messages;
            messages = new List<DocumentMessage>();
            expanding.Push(u.FunctionName.ToUpperInvariant());
            Visit(body, ctx, bodyScope, new EvaluationRule(EvaluationRuleType.Scalar));
            expanding.Pop();
            messages = saved;
            if (body.Result != null && body.Result.Kind != DaxResultKind.Unknown) u.Result = body.Result;
        }
    }
}
