// Stands in for the Dax.Analyzer library: a syntax tree for writing DAX from code (the syntax
// factory), the builder that turns a parsed tree into it, and the emitter that writes it as DAX.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Util;

namespace Dax.Analyzer.Syntax
{
    public abstract class DaxSyntaxNode { }

    public abstract class DaxExpression : DaxSyntaxNode { }

    public sealed class DaxCall : DaxExpression
    {
        public DaxCall(string function, IEnumerable<DaxExpression> args) { Function = function; Args = args.ToList(); }
        public string Function { get; }
        public IReadOnlyList<DaxExpression> Args { get; }
    }
    public sealed class DaxBinary : DaxExpression
    {
        public DaxBinary(BinaryOperator op, DaxExpression left, DaxExpression right) { Operator = op; Left = left; Right = right; }
        public BinaryOperator Operator { get; }
        public DaxExpression Left { get; }
        public DaxExpression Right { get; }
    }
    public sealed class DaxUnary : DaxExpression
    {
        public DaxUnary(UnaryOperator op, DaxExpression operand) { Operator = op; Operand = operand; }
        public UnaryOperator Operator { get; }
        public DaxExpression Operand { get; }
    }
    public sealed class DaxString : DaxExpression { public DaxString(string value) { Value = value; } public string Value { get; } }
    public sealed class DaxNumber : DaxExpression { public DaxNumber(double value) { Value = value; } public double Value { get; } }
    public sealed class DaxBool : DaxExpression { public DaxBool(bool value) { Value = value; } public bool Value { get; } }
    public sealed class DaxColumnRef : DaxExpression
    {
        public DaxColumnRef(string table, string column) { Table = table; Column = column; }
        public string Table { get; }
        public string Column { get; }
    }
    public sealed class DaxMeasureRef : DaxExpression { public DaxMeasureRef(string name) { Name = name; } public string Name { get; } }
    public sealed class DaxTableRef : DaxExpression { public DaxTableRef(string name) { Name = name; } public string Name { get; } }
    public sealed class DaxVarRef : DaxExpression { public DaxVarRef(string name) { Name = name; } public string Name { get; } }
    /// <summary>DAX text taken as it is.</summary>
    public sealed class DaxVerbatim : DaxExpression { public DaxVerbatim(string text) { Text = text; } public string Text { get; } }
    public sealed class DaxIn : DaxExpression
    {
        public DaxIn(DaxExpression left, DaxExpression right, bool not = false) { Left = left; Right = right; Not = not; }
        public DaxExpression Left { get; }
        public DaxExpression Right { get; }
        public bool Not { get; }
    }
    public sealed class DaxTableCtor : DaxExpression
    {
        public DaxTableCtor(IEnumerable<IReadOnlyList<DaxExpression>> rows) { Rows = rows.ToList(); }
        public IReadOnlyList<IReadOnlyList<DaxExpression>> Rows { get; }
    }
    public sealed class DaxVar : DaxSyntaxNode
    {
        public DaxVar(string name, DaxExpression expression) { Name = name; Expression = expression; }
        public string Name { get; }
        public DaxExpression Expression { get; }
    }
    public sealed class DaxVarBlock : DaxExpression
    {
        public DaxVarBlock(IEnumerable<DaxVar> variables, DaxExpression body) { Variables = variables.ToList(); Body = body; }
        public IReadOnlyList<DaxVar> Variables { get; }
        public DaxExpression Body { get; }
    }
    /// <summary>DEFINE MEASURE / VAR / ... of a query, written as text after the keyword.</summary>
    public sealed class DaxDefine : DaxSyntaxNode
    {
        public DaxDefine(string kind, string name, DaxExpression expression) { Kind = kind; Name = name; Expression = expression; }
        public string Kind { get; }
        public string Name { get; }
        public DaxExpression Expression { get; }
    }
    public sealed class DaxEvaluate : DaxSyntaxNode
    {
        public DaxEvaluate(DaxExpression expression, IEnumerable<(DaxExpression, Order)> orderBy = null) { Expression = expression; OrderBy = (orderBy ?? Enumerable.Empty<(DaxExpression, Order)>()).ToList(); }
        public DaxExpression Expression { get; }
        public IReadOnlyList<(DaxExpression Expression, Order Order)> OrderBy { get; }
    }
    public sealed class DaxQuery : DaxSyntaxNode
    {
        public DaxQuery(IEnumerable<DaxDefine> defines, IEnumerable<DaxEvaluate> evaluates) { Defines = defines.ToList(); Evaluates = evaluates.ToList(); }
        public IReadOnlyList<DaxDefine> Defines { get; }
        public IReadOnlyList<DaxEvaluate> Evaluates { get; }
    }

    /// <summary>A syntax tree and the parsed node it was built from.</summary>
    public sealed class DaxSyntaxTree
    {
        public DaxSyntaxTree(DaxSyntaxNode root, DaxBaseNode source) { Root = root; Source = source; }
        public DaxSyntaxNode Root { get; }
        public DaxBaseNode Source { get; }
    }

    public static class DaxSyntaxFactory
    {
        public static DaxExpression Binary(BinaryOperator op, DaxExpression left, DaxExpression right) => new DaxBinary(op, left, right);
        public static DaxVarBlock Block(IEnumerable<DaxVar> variables, DaxExpression body) => new DaxVarBlock(variables, body);
        public static DaxVarBlock Block(DaxExpression body, params DaxVar[] variables) => new DaxVarBlock(variables, body);
        public static DaxCall Call(DaxFunction function, params DaxExpression[] args) => new DaxCall(DaxMetadata.GetName(function), args);
        public static DaxCall Call(DaxFunction function, IEnumerable<DaxExpression> args) => new DaxCall(DaxMetadata.GetName(function), args);
        public static DaxCall Call(string function, params DaxExpression[] args) => new DaxCall(function, args);
        public static DaxColumnRef Column(string table, string column) => new DaxColumnRef(table, column);
        public static DaxMeasureRef Measure(string name) => new DaxMeasureRef(name);
        public static DaxExpression Not(DaxExpression operand) => new DaxUnary(UnaryOperator.Not, operand);
        public static DaxString Str(string value) => new DaxString(value);
        public static DaxTableRef Table(string name) => new DaxTableRef(name);
        public static DaxVar Var(string name, DaxExpression expression) => new DaxVar(name, expression);
        public static DaxVarRef VarRef(string name) => new DaxVarRef(name);
        public static DaxVerbatim Verbatim(string text) => new DaxVerbatim(text);
        public static DaxNumber Num(double value) => new DaxNumber(value);
        public static DaxBool Bool(bool value) => new DaxBool(value);
        public static DaxCall Blank() => new DaxCall("BLANK", Array.Empty<DaxExpression>());
        public static DaxIn In(DaxExpression left, DaxExpression right) => new DaxIn(left, right);
        public static DaxTableCtor TableCtor(params DaxExpression[] values) => new DaxTableCtor(values.Select(v => (IReadOnlyList<DaxExpression>)new[] { v }));
        public static DaxTableCtor TableCtor(IEnumerable<IReadOnlyList<DaxExpression>> rows) => new DaxTableCtor(rows);
    }

    public class DaxEmitOptions
    {
        public bool UseSemicolons { get; set; }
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
            Write(sb, node, options ?? new DaxEmitOptions());
            return new DaxEmitResult(sb.ToString());
        }

        private static string Sep(DaxEmitOptions o) => o.UseSemicolons ? "; " : ", ";

        internal static string Quote(string table) => DaxMetadata.IsValidUnquotedTableName(table) ? table : "'" + table.Replace("'", "''") + "'";
        private static string Bracket(string name) => "[" + name.Replace("]", "]]") + "]";

        private static int Precedence(BinaryOperator op) => op switch
        {
            BinaryOperator.Power => 7,
            BinaryOperator.Multiply or BinaryOperator.Divide => 6,
            BinaryOperator.Add or BinaryOperator.Subtract => 5,
            BinaryOperator.Concatenate => 4,
            BinaryOperator.Equal or BinaryOperator.StrictEqual or BinaryOperator.NotEqual or BinaryOperator.LessThan or BinaryOperator.GreaterThan
                or BinaryOperator.LessThanOrEqual or BinaryOperator.GreaterThanOrEqual or BinaryOperator.In or BinaryOperator.NotIn => 3,
            BinaryOperator.And => 2,
            _ => 1,
        };

        internal static string OperatorText(BinaryOperator op) => op switch
        {
            BinaryOperator.Add => "+", BinaryOperator.Subtract => "-", BinaryOperator.Multiply => "*", BinaryOperator.Divide => "/",
            BinaryOperator.Power => "^", BinaryOperator.Concatenate => "&", BinaryOperator.Equal => "=", BinaryOperator.StrictEqual => "==",
            BinaryOperator.NotEqual => "<>", BinaryOperator.LessThan => "<", BinaryOperator.GreaterThan => ">",
            BinaryOperator.LessThanOrEqual => "<=", BinaryOperator.GreaterThanOrEqual => ">=", BinaryOperator.And => "&&",
            BinaryOperator.Or => "||", BinaryOperator.In => "IN", _ => "NOT IN",
        };

        private static void Operand(StringBuilder sb, DaxExpression e, int parentPrecedence, bool right, DaxEmitOptions o)
        {
            bool parens = e is DaxBinary b && (Precedence(b.Operator) < parentPrecedence || right && Precedence(b.Operator) == parentPrecedence)
                || e is DaxVarBlock || e is DaxIn || e is DaxUnary { Operator: UnaryOperator.Not };
            if (parens) sb.Append('(');
            Write(sb, e, o);
            if (parens) sb.Append(')');
        }

        private static void Write(StringBuilder sb, DaxSyntaxNode node, DaxEmitOptions o)
        {
            switch (node)
            {
                case null: break;
                case DaxCall c:
                    sb.Append(c.Function).Append('(');
                    for (int i = 0; i < c.Args.Count; i++) { if (i > 0) sb.Append(Sep(o)); Write(sb, c.Args[i], o); }
                    sb.Append(')');
                    break;
                case DaxBinary b:
                    Operand(sb, b.Left, Precedence(b.Operator), false, o);
                    sb.Append(' ').Append(OperatorText(b.Operator)).Append(' ');
                    Operand(sb, b.Right, Precedence(b.Operator), true, o);
                    break;
                case DaxUnary u:
                    if (u.Operator == UnaryOperator.Not) { sb.Append("NOT "); Operand(sb, u.Operand, 8, false, o); }
                    else { sb.Append(u.Operator == UnaryOperator.Minus ? "-" : "+"); Operand(sb, u.Operand, 8, false, o); }
                    break;
                case DaxString s: sb.Append('"').Append(s.Value.Replace("\"", "\"\"")).Append('"'); break;
                case DaxNumber n:
                    var text = n.Value.ToString("R", CultureInfo.InvariantCulture);
                    sb.Append(o.UseSemicolons ? text.Replace('.', ',') : text);
                    break;
                case DaxBool bo: sb.Append(bo.Value ? "TRUE" : "FALSE"); break;
                case DaxColumnRef cr: if (!string.IsNullOrEmpty(cr.Table)) sb.Append(Quote(cr.Table)); sb.Append(Bracket(cr.Column)); break;
                case DaxMeasureRef m: sb.Append(Bracket(m.Name)); break;
                case DaxTableRef t: sb.Append(Quote(t.Name)); break;
                case DaxVarRef v: sb.Append(v.Name); break;
                case DaxVerbatim vb: sb.Append(vb.Text); break;
                case DaxIn i:
                    Operand(sb, i.Left, 3, false, o);
                    sb.Append(i.Not ? " NOT IN " : " IN ");
                    Operand(sb, i.Right, 3, true, o);
                    break;
                case DaxTableCtor tc:
                    sb.Append('{');
                    for (int r = 0; r < tc.Rows.Count; r++)
                    {
                        if (r > 0) sb.Append(Sep(o));
                        var row = tc.Rows[r];
                        if (row.Count != 1) sb.Append('(');
                        for (int k = 0; k < row.Count; k++) { if (k > 0) sb.Append(Sep(o)); Write(sb, row[k], o); }
                        if (row.Count != 1) sb.Append(')');
                    }
                    sb.Append('}');
                    break;
                case DaxVar va: sb.Append("VAR ").Append(va.Name).Append(" = "); Write(sb, va.Expression, o); break;
                case DaxVarBlock blk:
                    foreach (var v in blk.Variables) { Write(sb, v, o); sb.Append('\n'); }
                    sb.Append("RETURN ");
                    Write(sb, blk.Body, o);
                    break;
                case DaxDefine d: sb.Append(d.Kind).Append(' ').Append(d.Name).Append(" = "); Write(sb, d.Expression, o); break;
                case DaxEvaluate ev:
                    sb.Append("EVALUATE ");
                    Write(sb, ev.Expression, o);
                    if (ev.OrderBy.Count > 0)
                    {
                        sb.Append("\nORDER BY ");
                        for (int i = 0; i < ev.OrderBy.Count; i++) { if (i > 0) sb.Append(Sep(o)); Write(sb, ev.OrderBy[i].Expression, o); sb.Append(ev.OrderBy[i].Order == Order.Desc ? " DESC" : " ASC"); }
                    }
                    break;
                case DaxQuery q:
                    if (q.Defines.Count > 0) { sb.Append("DEFINE\n"); foreach (var d in q.Defines) { sb.Append("    "); Write(sb, d, o); sb.Append('\n'); } }
                    foreach (var e in q.Evaluates) { Write(sb, e, o); sb.Append('\n'); }
                    break;
            }
        }
    }

    /// <summary>Turns a parsed tree (or a piece of DAX text) into a syntax tree that code can change and emit.</summary>
    public static class DaxSyntaxBuilder
    {
        public static DaxSyntaxTree Build(DaxBaseNode node, string source) => new DaxSyntaxTree(Convert(node), node);

        public static DaxSyntaxTree BuildArgument(DaxBaseNode argument) => new DaxSyntaxTree(Convert(argument), argument);

        /// <summary>Parses a DAX expression into a syntax tree (null when it does not parse).</summary>
        public static DaxExpression ParseExpression(string dax)
        {
            var messages = new List<DocumentMessage>();
            var tree = AstBuilder.Build(dax, Internal.DaxLocale.English, false, messages);
            return messages.Count > 0 ? null : Convert(tree) as DaxExpression;
        }

        private static DaxExpression Expr(DaxBaseNode n) => Convert(n) as DaxExpression;

        internal static DaxSyntaxNode Convert(DaxBaseNode node)
        {
            switch (node)
            {
                case null: return null;
                case QueryNode q:
                    return new DaxQuery(
                        q.Children.Where(c => c is DeclarationNode or VariableDeclarationNode).Select(c => c switch
                        {
                            MeasureDeclarationNode m => new DaxDefine("MEASURE", DaxEmitter.Quote(m.TableName) + "[" + m.Name.Replace("]", "]]") + "]", Expr(m.Expression)),
                            ColumnDeclarationNode cd => new DaxDefine("COLUMN", DaxEmitter.Quote(cd.TableName) + "[" + cd.Name.Replace("]", "]]") + "]", Expr(cd.Expression)),
                            TableDeclarationNode t => new DaxDefine("TABLE", DaxEmitter.Quote(t.Name), Expr(t.Expression)),
                            VariableDeclarationNode v => new DaxDefine("VAR", v.Name, Expr(v.Expression)),
                            FunctionDeclarationNode f => new DaxDefine("FUNCTION", f.Name, new DaxVerbatim(f.Definition?.GetSource() ?? "")),
                            _ => null,
                        }).Where(d => d != null),
                        q.EvaluateStatements.Select(e => (DaxEvaluate)Convert(e)));
                case EvaluateNode e:
                    return new DaxEvaluate(Expr(e.Expression), e.OrderBy.Select(i => (Expr(i.Expression), i.Order == Order.Desc ? Order.Desc : Order.Asc)));
                case ParenthesesNode p: return Convert(p.Expression);
                case LiteralNode l:
                    return l.Type switch
                    {
                        LiteralType.String => new DaxString((string)l.TypedValue),
                        LiteralType.Boolean => new DaxBool((bool)l.TypedValue),
                        LiteralType.Integer => new DaxNumber((long)l.TypedValue),
                        LiteralType.Real => new DaxNumber((double)l.TypedValue),
                        _ => new DaxVerbatim(l.GetSource()),
                    };
                case ColumnRefNode c: return new DaxColumnRef(c.TableName, c.ColumnName);
                case MeasureRefNode m: return m.TableName == null ? new DaxMeasureRef(m.MeasureName) : new DaxColumnRef(m.TableName, m.MeasureName);
                case TableRefNode t: return new DaxTableRef(t.TableName);
                case VariableRefNode v: return new DaxVarRef(v.Name);
                case ParamRefNode pr: return new DaxVarRef(pr.Name);
                case KeywordNode k: return new DaxVerbatim(k.Keyword);
                case InNode i: return new DaxIn(Expr(i.LeftExpression), Expr(i.Right), i.IsNot);
                case BinaryNode b: return new DaxBinary(b.Operator, Expr(b.Left), Expr(b.Right));
                case UnaryNode u: return new DaxUnary(u.Operator, Expr(u.Operand));
                case TableConstructorNode tc:
                    return new DaxTableCtor(tc.Children.Select(r => r is ParenthesesNode p && p.Expression is TableConstructorNode inner
                        ? (IReadOnlyList<DaxExpression>)inner.Children.Select(Expr).ToList()
                        : new[] { Expr(r) }));
                case VariableDeclarationBlockNode blk:
                    return new DaxVarBlock(blk.Variables.Select(v => new DaxVar(v.Name, Expr(v.Expression))), Expr(blk.Body));
                case IFunctionNode f:
                    return new DaxCall(f.FunctionName, f.Args.Select(a => a == null ? new DaxVerbatim("") : Expr(a)));
                default:
                    return new DaxVerbatim(node.GetSource());
            }
        }
    }

    /// <summary>Rewrites a syntax tree bottom-up: Visit gives each node the chance to be replaced.</summary>
    public abstract class DaxSyntaxRewriter
    {
        public DaxSyntaxNode Rewrite(DaxSyntaxNode node) => Visit(node);

        public virtual DaxSyntaxNode Visit(DaxSyntaxNode node)
        {
            switch (node)
            {
                case DaxCall c: return new DaxCall(c.Function, c.Args.Select(a => (DaxExpression)Visit(a)));
                case DaxBinary b: return new DaxBinary(b.Operator, (DaxExpression)Visit(b.Left), (DaxExpression)Visit(b.Right));
                case DaxUnary u: return new DaxUnary(u.Operator, (DaxExpression)Visit(u.Operand));
                case DaxIn i: return new DaxIn((DaxExpression)Visit(i.Left), (DaxExpression)Visit(i.Right), i.Not);
                case DaxVarBlock v: return new DaxVarBlock(v.Variables.Select(x => new DaxVar(x.Name, (DaxExpression)Visit(x.Expression))), (DaxExpression)Visit(v.Body));
                case DaxTableCtor t: return new DaxTableCtor(t.Rows.Select(r => (IReadOnlyList<DaxExpression>)r.Select(x => (DaxExpression)Visit(x)).ToList()));
                default: return node;
            }
        }
    }
}
