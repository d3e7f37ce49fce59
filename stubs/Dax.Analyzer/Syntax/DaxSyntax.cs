// Stands in for the Dax.Analyzer library: a syntax tree for writing DAX from code (the syntax
// factory), the builder that turns a parsed tree into it, the rewriter, and the emitter that writes
// it as DAX. Nodes are immutable records; each may carry the parsed node it was built from
// (Analysis), so a rewriter can follow what a name resolved to and the emitter can keep the source
// text of nodes that did not change.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Util;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer.Syntax
{
    public abstract record DaxSyntaxNode
    {
        /// <summary>The parsed (and analyzed) node this syntax was built from, if any.</summary>
        public DaxBaseNode Analysis { get; init; }

        /// <summary>The direct children, in the order they are written.</summary>
        public abstract IEnumerable<DaxSyntaxNode> GetChildren();

        /// <summary>The same node with each child replaced by what the function gives for it.</summary>
        internal abstract DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map);

        // Two syntax nodes are the same node only when they are the same object: a tree may hold
        // equal-looking nodes in different places.
        public virtual bool Equals(DaxSyntaxNode other) => ReferenceEquals(this, other);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => DaxEmitter.Emit(this).Text;
    }

    public abstract record DaxExpression : DaxSyntaxNode
    {
        public override string ToString() => base.ToString();
    }

    internal static class SyntaxMaps
    {
        public static ImmutableArray<T> Map<T>(ImmutableArray<T> items, Func<DaxSyntaxNode, DaxSyntaxNode> map) where T : DaxSyntaxNode
            => items.IsDefault ? items : items.Select(i => (T)map(i)).ToImmutableArray();
        public static IEnumerable<DaxSyntaxNode> All<T>(ImmutableArray<T> items) where T : DaxSyntaxNode
            => items.IsDefault ? Enumerable.Empty<DaxSyntaxNode>() : items;
    }

    /// <summary>A function call: NAME(args).</summary>
    public sealed record DaxCall(string Name, ImmutableArray<DaxExpression> Args) : DaxExpression
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => SyntaxMaps.All(Args);
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Args = SyntaxMaps.Map(Args, map) };
    }

    public sealed record DaxBinary(BinaryOperator Operator, DaxExpression Left, DaxExpression Right) : DaxExpression
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => new DaxSyntaxNode[] { Left, Right };
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Left = (DaxExpression)map(Left), Right = (DaxExpression)map(Right) };
    }

    public sealed record DaxUnary(UnaryOperator Operator, DaxExpression Operand) : DaxExpression
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => new DaxSyntaxNode[] { Operand };
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Operand = (DaxExpression)map(Operand) };
    }

    public abstract record DaxLeaf : DaxExpression
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => Enumerable.Empty<DaxSyntaxNode>();
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this;
    }

    public sealed record DaxString(string Value) : DaxLeaf;
    /// <summary>A number literal, kept as its invariant-culture text.</summary>
    public sealed record DaxNumber(string Text) : DaxLeaf
    {
        public DaxNumber(double value) : this(value.ToString("R", CultureInfo.InvariantCulture)) { }
    }
    public sealed record DaxBool(bool Value) : DaxLeaf;
    /// <summary>'Table'[Column], or [Column] when the table is null.</summary>
    public sealed record DaxColumnRef(string Table, string Column) : DaxLeaf;
    public sealed record DaxMeasureRef(string Measure) : DaxLeaf;
    public sealed record DaxTableRef(string Name) : DaxLeaf;
    public sealed record DaxVariableRef(string Name) : DaxLeaf;
    /// <summary>A keyword argument (ASC, DESC, SKIP...).</summary>
    public sealed record DaxKeyword(string Keyword) : DaxLeaf;
    /// <summary>DAX text taken as it is; parenthesized where an operator applies to it, unless it is known to be atomic.</summary>
    public sealed record DaxVerbatim(string Text, bool NeedsParentheses = true) : DaxLeaf;

    public sealed record DaxIn(DaxExpression Left, DaxExpression Right, bool Not = false) : DaxExpression
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => new DaxSyntaxNode[] { Left, Right };
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Left = (DaxExpression)map(Left), Right = (DaxExpression)map(Right) };
    }

    /// <summary>{ a, b } or { (a, b), (c, d) }.</summary>
    public sealed record DaxTableCtor(ImmutableArray<ImmutableArray<DaxExpression>> Rows) : DaxExpression
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => Rows.SelectMany(r => r);
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Rows = Rows.Select(r => SyntaxMaps.Map(r, map)).ToImmutableArray() };
    }

    /// <summary>VAR name = expression.</summary>
    public sealed record DaxVarDeclaration(string Name, DaxExpression Expression) : DaxSyntaxNode
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => new DaxSyntaxNode[] { Expression };
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Expression = (DaxExpression)map(Expression) };
    }

    /// <summary>VAR ... RETURN expression.</summary>
    public sealed record DaxVarBlock(ImmutableArray<DaxVarDeclaration> Variables, DaxExpression Return) : DaxExpression
    {
        public DaxExpression Return { get; set; } = Return;
        public override IEnumerable<DaxSyntaxNode> GetChildren() => SyntaxMaps.All(Variables).Append(Return);
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Variables = SyntaxMaps.Map(Variables, map), Return = (DaxExpression)map(Return) };
    }

    /// <summary>A declaration of a query's DEFINE block.</summary>
    public abstract record DaxDefinition : DaxSyntaxNode;

    public sealed record DaxDefineMeasure(string Table, string Name, DaxExpression Expression) : DaxDefinition
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => new DaxSyntaxNode[] { Expression };
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Expression = (DaxExpression)map(Expression) };
    }
    public sealed record DaxDefineColumn(string Table, string Name, DaxExpression Expression) : DaxDefinition
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => new DaxSyntaxNode[] { Expression };
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Expression = (DaxExpression)map(Expression) };
    }
    public sealed record DaxDefineTable(string Name, DaxExpression Expression) : DaxDefinition
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => new DaxSyntaxNode[] { Expression };
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Expression = (DaxExpression)map(Expression) };
    }
    public sealed record DaxDefineVar(string Name, DaxExpression Expression) : DaxDefinition
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => new DaxSyntaxNode[] { Expression };
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Expression = (DaxExpression)map(Expression) };
    }
    /// <summary>FUNCTION name = (params) => body; the definition is kept as text.</summary>
    public sealed record DaxDefineFunction(string Name, string Definition) : DaxDefinition
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => Enumerable.Empty<DaxSyntaxNode>();
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this;
    }

    public sealed record DaxOrderBy(DaxExpression Expression, Order Order) : DaxSyntaxNode
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => new DaxSyntaxNode[] { Expression };
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Expression = (DaxExpression)map(Expression) };
    }

    /// <summary>EVALUATE table [ORDER BY ...] [START AT ...].</summary>
    public sealed record DaxEvaluate(DaxExpression Expression, ImmutableArray<DaxOrderBy> OrderBy = default, ImmutableArray<DaxExpression> StartAt = default) : DaxSyntaxNode
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => new DaxSyntaxNode[] { Expression }.Concat(SyntaxMaps.All(OrderBy)).Concat(SyntaxMaps.All(StartAt));
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Expression = (DaxExpression)map(Expression), OrderBy = SyntaxMaps.Map(OrderBy, map), StartAt = SyntaxMaps.Map(StartAt, map) };
    }

    public sealed record DaxQuery(ImmutableArray<DaxDefinition> Definitions, ImmutableArray<DaxEvaluate> Evaluates) : DaxSyntaxNode
    {
        public override IEnumerable<DaxSyntaxNode> GetChildren() => SyntaxMaps.All(Definitions).Concat(SyntaxMaps.All(Evaluates));
        internal override DaxSyntaxNode WithChildren(Func<DaxSyntaxNode, DaxSyntaxNode> map) => this with { Definitions = SyntaxMaps.Map(Definitions, map), Evaluates = SyntaxMaps.Map(Evaluates, map) };
    }

    /// <summary>A syntax tree, the parsed node and the source it was built from.</summary>
    public sealed class DaxSyntaxTree
    {
        public DaxSyntaxTree(DaxSyntaxNode root, DaxBaseNode analysis, DaxSource source, bool hasSyntaxErrors = false)
        {
            Root = root; Analysis = analysis; Source = source; HasSyntaxErrors = hasSyntaxErrors;
        }
        public DaxSyntaxNode Root { get; }
        public DaxBaseNode Analysis { get; }
        public DaxSource Source { get; }
        public bool HasSyntaxErrors { get; }

        /// <summary>The nodes of the tree as it was built (so the emitter can tell them from changed ones).</summary>
        internal HashSet<DaxSyntaxNode> Original { get; } = new HashSet<DaxSyntaxNode>();
    }

    public static class DaxSyntaxExtensions
    {
        /// <summary>The nodes from this one down to the target (both included), or null when the target is not in the tree.</summary>
        public static IReadOnlyList<DaxSyntaxNode> FindPath(this DaxSyntaxNode root, DaxSyntaxNode target)
        {
            if (root == null) return null;
            if (ReferenceEquals(root, target)) return new[] { root };
            foreach (var child in root.GetChildren())
            {
                var path = child.FindPath(target);
                if (path != null) return new[] { root }.Concat(path).ToList();
            }
            return null;
        }

        /// <summary>The tree with the node (found by identity) replaced; the other nodes are kept.</summary>
        public static DaxSyntaxNode ReplaceNode(this DaxSyntaxNode root, DaxSyntaxNode oldNode, DaxSyntaxNode newNode)
        {
            if (root == null) return null;
            if (ReferenceEquals(root, oldNode)) return newNode;
            if (root.FindPath(oldNode) == null) return root;
            return root.WithChildren(c => c.ReplaceNode(oldNode, newNode));
        }
    }

    public static class DaxSyntaxFactory
    {
        public static DaxExpression Binary(BinaryOperator op, DaxExpression left, DaxExpression right) => new DaxBinary(op, left, right);
        public static DaxVarBlock Block(IEnumerable<DaxVarDeclaration> variables, DaxExpression body) => new DaxVarBlock(variables.ToImmutableArray(), body);
        public static DaxCall Call(DaxFunction function, params DaxExpression[] args) => new DaxCall(DaxMetadata.GetName(function), args.ToImmutableArray());
        public static DaxCall Call(string function, params DaxExpression[] args) => new DaxCall(function, args.ToImmutableArray());
        public static DaxExpression Column(string table, string column) => new DaxColumnRef(table, column);
        public static DaxColumnRef Column(TOM.Column column) => new DaxColumnRef(column.Table?.Name, column.Name);
        public static DaxMeasureRef Measure(string name) => new DaxMeasureRef(name);
        public static DaxMeasureRef Measure(TOM.Measure measure) => new DaxMeasureRef(measure.Name);
        public static DaxExpression Not(DaxExpression operand) => new DaxUnary(UnaryOperator.Not, operand);
        public static DaxString Str(string value) => new DaxString(value);
        public static DaxTableRef Table(string name) => new DaxTableRef(name);
        public static DaxTableRef Table(TOM.Table table) => new DaxTableRef(table.Name);
        public static DaxVarDeclaration Var(string name, DaxExpression expression) => new DaxVarDeclaration(name, expression);
        public static DaxVariableRef VarRef(string name) => new DaxVariableRef(name);
        public static DaxVerbatim Verbatim(string text, bool needsParentheses = true) => new DaxVerbatim(text, needsParentheses);
        public static DaxKeyword Keyword(string keyword) => new DaxKeyword(keyword);
        public static DaxNumber Num(double value) => new DaxNumber(value);
        public static DaxBool Bool(bool value) => new DaxBool(value);
        public static DaxCall Blank() => new DaxCall("BLANK", ImmutableArray<DaxExpression>.Empty);
        public static DaxIn In(DaxExpression left, DaxExpression right) => new DaxIn(left, right);
        public static DaxTableCtor TableCtor(params DaxExpression[] values) => new DaxTableCtor(values.Select(v => ImmutableArray.Create(v)).ToImmutableArray());
    }

    public class DaxEmitOptions
    {
        public bool UseSemicolons { get; set; }
        /// <summary>Trees whose unchanged nodes are written with the text they were parsed from (keeping comments and layout).</summary>
        public IReadOnlyList<DaxSyntaxTree> PreserveSourceOf { get; set; } = Array.Empty<DaxSyntaxTree>();
    }

    public sealed class DaxEmitResult
    {
        internal DaxEmitResult(string text) { Text = text; }
        public string Text { get; }
        public override string ToString() => Text;
    }

    /// <summary>Writes a syntax tree as DAX text, adding parentheses where operator precedence needs them.</summary>
    public static class DaxEmitter
    {
        public static DaxEmitResult Emit(DaxSyntaxNode node, DaxEmitOptions options = null)
        {
            var sb = new StringBuilder();
            new Writer(options ?? new DaxEmitOptions()).Write(sb, node);
            return new DaxEmitResult(sb.ToString());
        }

        internal static string Quote(string table) => DaxMetadata.IsValidUnquotedTableName(table) ? table : "'" + table.Replace("'", "''") + "'";
        internal static string Bracket(string name) => "[" + name.Replace("]", "]]") + "]";

        private static int Precedence(BinaryOperator op) => op switch
        {
            BinaryOperator.Power => 7,
            BinaryOperator.Multiply or BinaryOperator.Divide => 6,
            BinaryOperator.Add or BinaryOperator.Subtract => 5,
            BinaryOperator.Concatenate => 4,
            BinaryOperator.Equal or BinaryOperator.StrictEqual or BinaryOperator.NotEqual or BinaryOperator.LessThan or BinaryOperator.GreaterThan
                or BinaryOperator.LessThanOrEqual or BinaryOperator.GreaterThanOrEqual or BinaryOperator.In or BinaryOperator.NotIn or BinaryOperator.CaseInsensitiveEqual => 3,
            BinaryOperator.And => 2,
            _ => 1,
        };

        internal static string OperatorText(BinaryOperator op) => op switch
        {
            BinaryOperator.Add => "+", BinaryOperator.Subtract => "-", BinaryOperator.Multiply => "*", BinaryOperator.Divide => "/",
            BinaryOperator.Power => "^", BinaryOperator.Concatenate => "&", BinaryOperator.Equal or BinaryOperator.CaseInsensitiveEqual => "=", BinaryOperator.StrictEqual => "==",
            BinaryOperator.NotEqual => "<>", BinaryOperator.LessThan => "<", BinaryOperator.GreaterThan => ">",
            BinaryOperator.LessThanOrEqual => "<=", BinaryOperator.GreaterThanOrEqual => ">=", BinaryOperator.And => "&&",
            BinaryOperator.Or => "||", BinaryOperator.In => "IN", _ => "NOT IN",
        };

        private sealed class Writer
        {
            private readonly DaxEmitOptions o;
            public Writer(DaxEmitOptions options) { o = options; }

            private string Sep => o.UseSemicolons ? "; " : ", ";

            /// <summary>The source text of a node that a preserved tree holds unchanged.</summary>
            private string Preserved(DaxSyntaxNode node)
            {
                if (node?.Analysis == null || node is DaxQuery) return null;
                foreach (var tree in o.PreserveSourceOf)
                    if (tree != null && tree.Original.Contains(node))
                    {
                        var text = node.Analysis.SourceText;
                        return string.IsNullOrEmpty(text) ? null : text;
                    }
                return null;
            }

            private void Operand(StringBuilder sb, DaxExpression e, int parentPrecedence, bool right)
            {
                bool parens = e is DaxBinary b && (Precedence(b.Operator) < parentPrecedence || right && Precedence(b.Operator) == parentPrecedence)
                    || e is DaxVarBlock || e is DaxIn || e is DaxUnary { Operator: UnaryOperator.Not } || e is DaxVerbatim { NeedsParentheses: true }
                    || (Preserved(e) != null && e is not DaxLeaf && e is not DaxCall);
                if (parens) sb.Append('(');
                Write(sb, e);
                if (parens) sb.Append(')');
            }

            public void Write(StringBuilder sb, DaxSyntaxNode node)
            {
                var preserved = Preserved(node);
                if (preserved != null) { sb.Append(preserved); return; }
                switch (node)
                {
                    case null: break;
                    case DaxCall c:
                        sb.Append(c.Name).Append('(');
                        for (int i = 0; i < c.Args.Length; i++) { if (i > 0) sb.Append(Sep); Write(sb, c.Args[i]); }
                        sb.Append(')');
                        break;
                    case DaxBinary b:
                        Operand(sb, b.Left, Precedence(b.Operator), false);
                        sb.Append(' ').Append(OperatorText(b.Operator)).Append(' ');
                        Operand(sb, b.Right, Precedence(b.Operator), true);
                        break;
                    case DaxUnary u:
                        // NOT binds more loosely than comparisons, a sign more tightly than all but ^.
                        sb.Append(u.Operator switch { UnaryOperator.Not => "NOT ", UnaryOperator.Minus => "-", _ => "+" });
                        Operand(sb, u.Operand, u.Operator == UnaryOperator.Not ? 3 : 7, false);
                        break;
                    case DaxString s: sb.Append('"').Append(s.Value.Replace("\"", "\"\"")).Append('"'); break;
                    case DaxNumber n: sb.Append(o.UseSemicolons ? n.Text.Replace('.', ',') : n.Text); break;
                    case DaxBool bo: sb.Append(bo.Value ? "TRUE()" : "FALSE()"); break;
                    case DaxColumnRef cr: if (!string.IsNullOrEmpty(cr.Table)) sb.Append(Quote(cr.Table)); sb.Append(Bracket(cr.Column)); break;
                    case DaxMeasureRef m: sb.Append(Bracket(m.Measure)); break;
                    case DaxTableRef t: sb.Append(Quote(t.Name)); break;
                    case DaxVariableRef v: sb.Append(v.Name); break;
                    case DaxKeyword k: sb.Append(k.Keyword); break;
                    case DaxVerbatim vb: sb.Append(vb.Text); break;
                    case DaxIn i:
                        Operand(sb, i.Left, 3, false);
                        sb.Append(i.Not ? " NOT IN " : " IN ");
                        Operand(sb, i.Right, 3, true);
                        break;
                    case DaxTableCtor tc:
                        sb.Append('{');
                        for (int r = 0; r < tc.Rows.Length; r++)
                        {
                            if (r > 0) sb.Append(Sep);
                            var row = tc.Rows[r];
                            if (row.Length != 1) sb.Append('(');
                            for (int k = 0; k < row.Length; k++) { if (k > 0) sb.Append(Sep); Write(sb, row[k]); }
                            if (row.Length != 1) sb.Append(')');
                        }
                        sb.Append('}');
                        break;
                    case DaxVarDeclaration va: sb.Append("VAR ").Append(va.Name).Append(" = "); Write(sb, va.Expression); break;
                    case DaxVarBlock blk:
                        foreach (var v in blk.Variables) { Write(sb, v); sb.Append('\n'); }
                        sb.Append("RETURN ");
                        Write(sb, blk.Return);
                        break;
                    case DaxDefineMeasure dm: sb.Append("MEASURE ").Append(Quote(dm.Table ?? "")).Append(Bracket(dm.Name)).Append(" = "); Write(sb, dm.Expression); break;
                    case DaxDefineColumn dc: sb.Append("COLUMN ").Append(Quote(dc.Table ?? "")).Append(Bracket(dc.Name)).Append(" = "); Write(sb, dc.Expression); break;
                    case DaxDefineTable dt: sb.Append("TABLE ").Append(Quote(dt.Name)).Append(" = "); Write(sb, dt.Expression); break;
                    case DaxDefineVar dv: sb.Append("VAR ").Append(dv.Name).Append(" = "); Write(sb, dv.Expression); break;
                    case DaxDefineFunction df: sb.Append("FUNCTION ").Append(df.Name).Append(" = ").Append(df.Definition); break;
                    case DaxOrderBy ob: Write(sb, ob.Expression); sb.Append(ob.Order == Order.Desc ? " DESC" : ob.Order == Order.Asc ? " ASC" : ""); break;
                    case DaxEvaluate ev:
                        sb.Append("EVALUATE ");
                        Write(sb, ev.Expression);
                        if (!ev.OrderBy.IsDefaultOrEmpty)
                        {
                            sb.Append("\nORDER BY ");
                            for (int i = 0; i < ev.OrderBy.Length; i++) { if (i > 0) sb.Append(Sep); Write(sb, ev.OrderBy[i]); }
                        }
                        if (!ev.StartAt.IsDefaultOrEmpty)
                        {
                            sb.Append("\nSTART AT ");
                            for (int i = 0; i < ev.StartAt.Length; i++) { if (i > 0) sb.Append(Sep); Write(sb, ev.StartAt[i]); }
                        }
                        break;
                    case DaxQuery q:
                        if (!q.Definitions.IsDefaultOrEmpty) { sb.Append("DEFINE\n"); foreach (var d in q.Definitions) { sb.Append("    "); Write(sb, d); sb.Append('\n'); } }
                        if (!q.Evaluates.IsDefault) foreach (var e in q.Evaluates) { Write(sb, e); sb.Append('\n'); }
                        break;
                }
            }
        }
    }

    /// <summary>Turns a parsed tree (or a piece of DAX text) into a syntax tree that code can change and emit.</summary>
    public static class DaxSyntaxBuilder
    {
        public static DaxSyntaxTree Build(DaxBaseNode node, DaxSource source)
        {
            var original = new HashSet<DaxSyntaxNode>();
            return new DaxSyntaxTree(new Converter(original).Convert(node), node, source ?? node?.GetSource()).WithOriginal(original);
        }

        private static DaxSyntaxTree WithOriginal(this DaxSyntaxTree tree, HashSet<DaxSyntaxNode> original)
        {
            tree.Original.UnionWith(original);
            return tree;
        }

        /// <summary>
        /// The syntax of an argument. For a reference to a user-defined function's parameter that
        /// is bound to a call's argument, the argument as the caller wrote it.
        /// </summary>
        public static DaxSyntaxTree BuildArgument(DaxBaseNode argument)
        {
            var node = argument is ParamRefNode { Argument: { } bound } ? bound : argument;
            return Build(node, null);
        }

        /// <summary>Parses a DAX expression into a syntax tree (HasSyntaxErrors tells whether it parsed).</summary>
        public static DaxSyntaxTree ParseExpression(string dax)
        {
            var messages = new List<DocumentMessage>();
            var tree = AstBuilder.Build(dax ?? "", Internal.DaxLocale.English, false, messages);
            var errors = messages.Any(m => m.SyntaxError || m.Type == MessageType.Error);
            var original = new HashSet<DaxSyntaxNode>();
            return new DaxSyntaxTree(errors ? null : new Converter(original).Convert(tree), tree, null, errors).WithOriginal(original);
        }

        private sealed class Converter
        {
            private readonly HashSet<DaxSyntaxNode> original;
            public Converter(HashSet<DaxSyntaxNode> original) { this.original = original; }

            private DaxExpression Expr(DaxBaseNode n) => Convert(n) as DaxExpression ?? new DaxVerbatim(n?.SourceText ?? "");

            private T Keep<T>(T syntax, DaxBaseNode node) where T : DaxSyntaxNode
            {
                var s = syntax with { Analysis = node };
                original.Add(s);
                return (T)s;
            }

            public DaxSyntaxNode Convert(DaxBaseNode node)
            {
                if (node == null) return null;
                if (node is ParenthesesNode p) return Convert(p.Expression);
                return Keep(Make(node), node);
            }

            private DaxSyntaxNode Make(DaxBaseNode node)
            {
                switch (node)
                {
                    // A declaration built on its own (not as part of its query) is the expression it declares.
                    case MeasureDeclarationNode or ColumnDeclarationNode or TableDeclarationNode or DdlObjectNode:
                        var declared = node is DdlObjectNode ddl ? ddl.Expression : ((DeclarationNode)node).Expression;
                        return declared == null ? new DaxVerbatim("", false) : Make(declared is ParenthesesNode p0 ? p0.Expression : declared);
                    case QueryNode q:
                        return new DaxQuery(
                            q.Children.Select(c => c switch
                            {
                                MeasureDeclarationNode m => Keep(new DaxDefineMeasure(m.TableName, m.Name, Expr(m.Expression)), m),
                                ColumnDeclarationNode cd => Keep(new DaxDefineColumn(cd.TableName, cd.Name, Expr(cd.Expression)), cd),
                                TableDeclarationNode t => Keep(new DaxDefineTable(t.Name, Expr(t.Expression)), t),
                                VariableDeclarationNode v => Keep(new DaxDefineVar(v.Name, Expr(v.Expression)), v),
                                FunctionDeclarationNode f => Keep(new DaxDefineFunction(f.Name, f.Definition?.SourceText ?? ""), f),
                                _ => (DaxDefinition)null,
                            }).Where(d => d != null).ToImmutableArray(),
                            q.EvaluateStatements.Select(e => (DaxEvaluate)Convert(e)).ToImmutableArray());
                    case EvaluateNode e:
                        return new DaxEvaluate(Expr(e.Expression),
                            e.OrderBy == null ? default : e.OrderBy.Select(i => Keep(new DaxOrderBy(Expr(i.Expression), i.Order), i)).ToImmutableArray(),
                            e.StartAt == null ? default : e.StartAt.Select(Expr).ToImmutableArray());
                    case LiteralNode l:
                        return l.Type switch
                        {
                            LiteralType.String => new DaxString((string)l.TypedValue),
                            LiteralType.Boolean => new DaxBool((bool)l.TypedValue),
                            LiteralType.Integer or LiteralType.Real => new DaxNumber(System.Convert.ToString(l.TypedValue, CultureInfo.InvariantCulture)),
                            _ => new DaxVerbatim(l.SourceText, false),
                        };
                    case ColumnRefNode c: return new DaxColumnRef(c.TableName, c.ColumnName);
                    case MeasureRefNode m: return m.TableName == null ? new DaxMeasureRef(m.MeasureName) : new DaxColumnRef(m.TableName, m.MeasureName);
                    case TableRefNode t: return new DaxTableRef(t.TableName);
                    case VariableRefNode v: return new DaxVariableRef(v.Name);
                    case ParamRefNode pr: return new DaxVariableRef(pr.Name);
                    case KeywordNode k: return new DaxKeyword(k.Keyword);
                    case InNode i: return new DaxIn(Expr(i.LeftExpression), Expr(i.Right), i.IsNot);
                    case BinaryNode b: return new DaxBinary(b.Operator, Expr(b.Left), Expr(b.Right));
                    case UnaryNode u: return new DaxUnary(u.Operator, Expr(u.Operand));
                    case TableConstructorNode tc:
                        return new DaxTableCtor(tc.Children.Select(r => r is ParenthesesNode pn && pn.Expression is TableConstructorNode inner
                            ? inner.Children.Select(Expr).ToImmutableArray()
                            : ImmutableArray.Create(Expr(r))).ToImmutableArray());
                    case VariableDeclarationNode vd: return new DaxVarDeclaration(vd.Name, Expr(vd.Expression));
                    case VariableDeclarationBlockNode blk:
                        return new DaxVarBlock(blk.Variables.Select(v => (DaxVarDeclaration)Convert(v)).ToImmutableArray(), Expr(blk.Body));
                    case IFunctionNode f:
                        return new DaxCall(f.FunctionName, f.Args.Select(a => a == null ? new DaxVerbatim("", false) : Expr(a)).ToImmutableArray());
                    default:
                        return new DaxVerbatim(node.SourceText);
                }
            }
        }
    }

    /// <summary>
    /// Rewrites a syntax tree: Visit rebuilds each node from its visited children, then hands it
    /// to Rewrite, which may replace it.
    /// </summary>
    public abstract class DaxSyntaxRewriter
    {
        public virtual DaxSyntaxNode Visit(DaxSyntaxNode node)
        {
            if (node == null) return null;
            var children = node.GetChildren().ToList();
            var rebuilt = node;
            if (children.Count > 0)
            {
                var changed = false;
                var map = new Dictionary<DaxSyntaxNode, DaxSyntaxNode>();
                foreach (var c in children)
                {
                    var v = Visit(c);
                    map[c] = v;
                    changed |= !ReferenceEquals(v, c);
                }
                if (changed) rebuilt = node.WithChildren(c => map.TryGetValue(c, out var v) ? v : c);
            }
            return Rewrite(rebuilt);
        }

        /// <summary>The replacement of a node whose children are already rewritten (the node itself to keep it).</summary>
        protected virtual DaxSyntaxNode Rewrite(DaxSyntaxNode node) => node;
    }
}
