// Stands in for the Dax.Analyzer library: builds the syntax tree from the ANTLR parse tree of a
// DAX text, and collects the syntax errors with their positions.
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;
using static Dax.Analyzer.Parser.DaxParser;

namespace Dax.Analyzer.Ast
{
    internal sealed class SyntaxErrorListener : BaseErrorListener, IAntlrErrorListener<int>
    {
        public List<DocumentMessage> Messages { get; } = new List<DocumentMessage>();

        public override void SyntaxError(System.IO.TextWriter output, IRecognizer recognizer, IToken offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
        {
            int from = offendingSymbol?.StartIndex ?? 0, to = offendingSymbol?.StopIndex ?? from;
            if (offendingSymbol != null && offendingSymbol.Type == TokenConstants.EOF) { to = from; }
            var text = offendingSymbol == null || offendingSymbol.Type == TokenConstants.EOF ? "end of input" : $"'{offendingSymbol.Text}'";
            Messages.Add(new DocumentMessage(MessageType.Error, $"Syntax error at {text} (line {line}, column {charPositionInLine + 1}).", from, to) { SyntaxError = true });
        }

        public void SyntaxError(System.IO.TextWriter output, IRecognizer recognizer, int offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
        {
            var lexer = recognizer as Lexer;
            int pos = lexer?.InputStream.Index ?? 0;
            Messages.Add(new DocumentMessage(MessageType.Error, $"Unexpected character (line {line}, column {charPositionInLine + 1}).", pos, pos) { SyntaxError = true });
        }
    }

    internal sealed class AstBuilder
    {
        private readonly string text;
        private readonly Stack<HashSet<string>> variables = new Stack<HashSet<string>>();
        private readonly Stack<HashSet<string>> parameters = new Stack<HashSet<string>>();

        private AstBuilder(string text) { this.text = text; }

        /// <summary>Parses a query or an expression and builds its tree; syntax errors go to the messages.</summary>
        public static DaxBaseNode Build(string text, DaxLocale locale, bool query, List<DocumentMessage> messages, bool udf = false)
        {
            text ??= "";
            var listener = new SyntaxErrorListener();
            var lexer = new DaxLexer(new DaxCharStream(text, locale));
            lexer.RemoveErrorListeners();
            var parser = new DaxParser(new CommonTokenStream(lexer));
            parser.RemoveErrorListeners();
            parser.AddErrorListener(listener);
            var builder = new AstBuilder(text);
            DaxBaseNode root;
            if (udf)
            {
                var ctx = parser.udfDefinition();
                root = builder.Udf(ctx);
            }
            else if (query)
            {
                root = builder.Query(parser.query());
            }
            else
            {
                var ctx = parser.expressionDocument();
                root = ctx.expr() == null ? new UnknownNode(ctx) : builder.Expr(ctx.expr());
            }
            messages.AddRange(listener.Messages);
            builder.Finish(root);
            return root;
        }

        /// <summary>Sets the text on every node and the character range on nodes that have none.</summary>
        private void Finish(DaxBaseNode root)
        {
            foreach (var n in root.Dfs().Reverse())
            {
                n.Text = text;
                if (n.FromChar < 0 && n.Children.Count > 0)
                {
                    n.FromChar = n.Children.Where(c => c.FromChar >= 0).Select(c => c.FromChar).DefaultIfEmpty(-1).Min();
                    n.ToChar = n.Children.Select(c => c.ToChar).DefaultIfEmpty(-1).Max();
                }
            }
        }

        private static T At<T>(T node, ParserRuleContext ctx) where T : DaxBaseNode
        {
            if (ctx?.Start != null) node.FromChar = ctx.Start.StartIndex;
            if (ctx?.Stop != null) node.ToChar = ctx.Stop.StopIndex;
            if (node.ToChar < node.FromChar) node.ToChar = node.FromChar;
            return node;
        }

        private QueryNode Query(QueryContext ctx)
        {
            var q = At(new QueryNode(ctx), ctx);
            variables.Push(new HashSet<string>(System.StringComparer.OrdinalIgnoreCase));
            if (ctx.defineBlock() != null)
            {
                // Variables and functions of the DEFINE block are visible everywhere in the query.
                foreach (var d in ctx.defineBlock().definition())
                    if (d is VarDefinitionContext v) variables.Peek().Add(v.name().GetText());
                foreach (var d in ctx.defineBlock().definition()) q.Add(Definition(d));
            }
            foreach (var e in ctx.evaluateStatement()) q.Add(Evaluate(e));
            variables.Pop();
            return q;
        }

        private DaxBaseNode Definition(DefinitionContext ctx)
        {
            switch (ctx)
            {
                case MeasureDefinitionContext m:
                    {
                        var n = At(new MeasureDeclarationNode(m, TableName(m.tableName()), m.COLUMN_REF().GetText()), m);
                        NameRange(n, m.COLUMN_REF().Symbol);
                        n.Add(Expr(m.expr()));
                        return n;
                    }
                case ColumnDefinitionContext c:
                    {
                        var n = At(new ColumnDeclarationNode(c, TableName(c.tableName()), c.COLUMN_REF().GetText()), c);
                        NameRange(n, c.COLUMN_REF().Symbol);
                        n.Add(Expr(c.expr()));
                        return n;
                    }
                case TableDefinitionContext t:
                    {
                        var n = At(new TableDeclarationNode(t, TableName(t.tableName())), t);
                        n.NameFromChar = t.tableName().Start.StartIndex; n.NameToChar = t.tableName().Stop.StopIndex;
                        n.Add(Expr(t.expr()));
                        return n;
                    }
                case VarDefinitionContext v:
                    {
                        var n = At(new VariableDeclarationNode(v, v.name().GetText()), v);
                        n.NameFromChar = v.name().Start.StartIndex; n.NameToChar = v.name().Stop.StopIndex;
                        n.Add(Expr(v.expr()));
                        return n;
                    }
                case FunctionDefinitionContext f:
                    {
                        var n = At(new FunctionDeclarationNode(f, f.name().GetText()), f);
                        n.NameFromChar = f.name().Start.StartIndex; n.NameToChar = f.name().Stop.StopIndex;
                        n.Add(Udf(f.udfDefinition()));
                        return n;
                    }
            }
            return At(new UnknownNode(ctx), ctx);
        }

        private static void NameRange(DeclarationNode n, IToken t) { n.NameFromChar = t.StartIndex; n.NameToChar = t.StopIndex; }

        private UdfDefinitionNode Udf(UdfDefinitionContext ctx)
        {
            var n = At(new UdfDefinitionNode(ctx), ctx);
            if (ctx == null) return n;
            var names = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
            foreach (var p in ctx.udfParam())
            {
                var types = p.udfType().Select(t => t.GetText()).ToList();
                n.Add(At(new UdfParamDefinitionNode(p, p.name().GetText(), types), p));
                names.Add(p.name().GetText());
            }
            parameters.Push(names);
            if (ctx.expr() != null) n.Add(Expr(ctx.expr()));
            parameters.Pop();
            return n;
        }

        private EvaluateNode Evaluate(EvaluateStatementContext ctx)
        {
            var n = At(new EvaluateNode(ctx), ctx);
            if (ctx.expr() != null) n.Add(Expr(ctx.expr()));
            if (ctx.orderBy() != null)
            {
                foreach (var item in ctx.orderBy().orderItem())
                {
                    var i = n.Add(At(new OrderByNode(item, item.DESC() != null ? Order.Desc : item.ASC() != null ? Order.Asc : Order.Unknown), item));
                    i.Add(Expr(item.expr()));
                }
            }
            if (ctx.startAt() != null)
            {
                var s = n.Add(At(new StartAtNode(ctx.startAt()), ctx.startAt()));
                foreach (var e in ctx.startAt().expr()) s.Add(Expr(e));
            }
            return n;
        }

        private static string TableName(TableNameContext ctx) => ctx?.TABLE_QUOTED()?.GetText() ?? ctx?.name()?.GetText();

        private bool IsVariable(string name) => variables.Any(s => s.Contains(name));
        private bool IsParameter(string name) => parameters.Any(s => s.Contains(name));

        private static readonly HashSet<string> Keywords = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
        {
            "ASC", "DESC", "SKIP", "DENSE", "BOTH", "NONE", "ONEWAY", "ONEWAY_RIGHTFILTERSLEFT", "ONEWAY_LEFTFILTERSRIGHT",
            "INTEGER", "DOUBLE", "STRING", "BOOLEAN", "DATETIME", "CURRENCY", "DECIMAL", "NUMERIC", "VARIANT",
            "REL", "ABS", "BLANKS", "KEEP", "FIRST", "LAST", "DEFAULT", "PRECISE", "EXTENDING", "ENDALIGNED", "ANCHORED",
            "YEAR", "QUARTER", "MONTH", "WEEK", "DAY", "HOUR", "MINUTE", "SECOND", "COERCEDTOZERO", "PROPAGATENULL", "STRICT", "EXACT",
        };

        internal DaxBaseNode Expr(ExprContext ctx)
        {
            if (ctx == null) return null;
            switch (ctx)
            {
                case ParensExprContext p:
                    {
                        // (expr) marks the expression; a parenthesised tuple stays a node of its own.
                        var inner = Expr(p.expr());
                        if (inner != null && inner is not TableConstructorNode) { inner.Parentheses++; return inner; }
                        var n = At(new ParenthesesNode(p), p);
                        n.Add(Expr(p.expr()));
                        return n;
                    }
                case VarDeclarationBlockExprContext v:
                    {
                        var n = At(new VariableDeclarationBlockNode(v), v);
                        var names = v.name();
                        var exprs = v.expr();
                        var scope = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
                        variables.Push(scope);
                        for (int i = 0; i < names.Length; i++)
                        {
                            var d = new VariableDeclarationNode(v, names[i].GetText())
                            {
                                FromChar = names[i].Start.StartIndex,
                                NameFromChar = names[i].Start.StartIndex,
                                NameToChar = names[i].Stop.StopIndex,
                            };
                            // The VAR keyword is the token before the name, two tokens back from '='.
                            var varToken = FindTokenBefore(v, names[i].Start, DaxLexer.VAR);
                            if (varToken != null) d.FromChar = varToken.StartIndex;
                            n.Add(d);
                            var e = Expr(exprs[i]);
                            d.Add(e);
                            d.ToChar = exprs[i].Stop?.StopIndex ?? d.NameToChar;
                            scope.Add(names[i].GetText());
                        }
                        n.Add(Expr(exprs[exprs.Length - 1]));
                        variables.Pop();
                        return n;
                    }
                case DataTableExprContext dt:
                    {
                        var n = At(new DataTableNode(dt) { FunctionName = "DATATABLE", Function = DaxFunction.DATATABLE }, dt);
                        Arguments(n, dt.arguments());
                        return n;
                    }
                case FunctionCallExprContext f:
                    return Call(f);
                case ColumnRefExprContext c:
                    {
                        var table = TableName(c.tableName());
                        return At(new ColumnRefNode(c, table, c.COLUMN_REF().GetText()) { }, c);
                    }
                case BracketRefExprContext b:
                    // [X]: a measure or a column of the row context; the semantic analysis decides.
                    return At(new MeasureRefNode(b, null, b.COLUMN_REF().GetText()), b);
                case QuotedTableExprContext q:
                    return At(new TableRefNode(q, q.TABLE_QUOTED().GetText()) { IsQuoted = true }, q);
                case TableConstructorExprContext t:
                    {
                        var n = At(new TableConstructorNode(t), t);
                        foreach (var e in t.expr()) n.Add(Expr(e));
                        return n;
                    }
                case LiteralExprContext l:
                    return Literal(l);
                case NameExprContext ne:
                    {
                        var name = ne.name().GetText();
                        if (IsParameter(name)) return At(new ParamRefNode(ne, name), ne);
                        if (IsVariable(name)) return At(new VariableRefNode(ne, name), ne);
                        if (name.Equals("TRUE", System.StringComparison.OrdinalIgnoreCase)) return At(new LiteralNode(ne, LiteralType.Boolean, true), ne);
                        if (name.Equals("FALSE", System.StringComparison.OrdinalIgnoreCase)) return At(new LiteralNode(ne, LiteralType.Boolean, false), ne);
                        if (ne.name().ID() == null && Keywords.Contains(name)) return At(new KeywordNode(ne, name.ToUpperInvariant()), ne);
                        return At(new TableRefNode(ne, name), ne);
                    }
                case PowerExprContext pw:
                    return Binary(pw, BinaryOperator.Power, pw.expr(0), pw.expr(1));
                case UnaryExprContext u:
                    {
                        var n = At(new UnaryNode(u, u.op.Type == DaxLexer.MINUS ? UnaryOperator.Minus : UnaryOperator.Plus), u);
                        n.Add(Expr(u.expr()));
                        return n;
                    }
                case NotExprContext nt:
                    {
                        var n = At(new UnaryNode(nt, UnaryOperator.Not), nt);
                        n.Add(Expr(nt.expr()));
                        return n;
                    }
                case BinaryExprContext bx:
                    return Binary(bx, Operator(bx.op.Type), bx.expr(0), bx.expr(1));
                case InExprContext ix:
                    {
                        var n = At(new InNode(ix, ix.NOT() != null), ix);
                        n.Add(Expr(ix.expr(0)));
                        n.Add(Expr(ix.expr(1)));
                        return n;
                    }
            }
            return At(new UnknownNode(ctx), ctx);
        }

        private static IToken FindTokenBefore(ParserRuleContext ctx, IToken before, int type)
        {
            IToken found = null;
            foreach (var child in ctx.children)
            {
                if (child is Antlr4.Runtime.Tree.ITerminalNode t)
                {
                    if (t.Symbol.TokenIndex >= before.TokenIndex) break;
                    if (t.Symbol.Type == type) found = t.Symbol;
                }
            }
            return found;
        }

        internal static BinaryOperator Operator(int tokenType) => tokenType switch
        {
            DaxLexer.PLUS => BinaryOperator.Add,
            DaxLexer.MINUS => BinaryOperator.Subtract,
            DaxLexer.STAR => BinaryOperator.Multiply,
            DaxLexer.SLASH => BinaryOperator.Divide,
            DaxLexer.CARET => BinaryOperator.Power,
            DaxLexer.AMP => BinaryOperator.Concatenate,
            DaxLexer.EQ => BinaryOperator.Equal,
            DaxLexer.EQEQ => BinaryOperator.StrictEqual,
            DaxLexer.NEQ => BinaryOperator.NotEqual,
            DaxLexer.LT => BinaryOperator.LessThan,
            DaxLexer.GT => BinaryOperator.GreaterThan,
            DaxLexer.LTE => BinaryOperator.LessThanOrEqual,
            DaxLexer.GTE => BinaryOperator.GreaterThanOrEqual,
            DaxLexer.AND => BinaryOperator.And,
            DaxLexer.OR => BinaryOperator.Or,
            _ => BinaryOperator.Add,
        };

        private DaxBaseNode Binary(ExprContext ctx, BinaryOperator op, ExprContext left, ExprContext right)
        {
            var n = At(new BinaryNode(ctx, op), ctx);
            n.Add(Expr(left));
            n.Add(Expr(right));
            return n;
        }

        private DaxBaseNode Literal(LiteralExprContext ctx)
        {
            var t = ctx.literal().Start;
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            LiteralNode n;
            switch (t.Type)
            {
                case DaxLexer.INTEGER_LITERAL:
                    n = long.TryParse(t.Text, System.Globalization.NumberStyles.Integer, inv, out var l)
                        ? new LiteralNode(ctx, LiteralType.Integer, l)
                        : new LiteralNode(ctx, LiteralType.Real, double.Parse(t.Text, inv));
                    break;
                case DaxLexer.REAL_LITERAL:
                    n = new LiteralNode(ctx, LiteralType.Real, double.Parse(t.Text.Replace(',', '.'), inv));
                    break;
                case DaxLexer.TOKEN_DATETIME:
                    n = new LiteralNode(ctx, LiteralType.DateTime, System.DateTime.TryParse(t.Text, inv, System.Globalization.DateTimeStyles.None, out var d) ? d : (object)t.Text);
                    break;
                default:
                    n = new LiteralNode(ctx, LiteralType.String, t.Text);
                    break;
            }
            n.TokenType = t.Type;
            return At(n, ctx);
        }

        private DaxBaseNode Call(FunctionCallExprContext ctx)
        {
            var name = ctx.functionName().GetText();
            FunctionNodeBase<ParserRuleContext> n;
            if (DaxMetadata.TryGetFunction(name, out var fn))
            {
                n = fn switch
                {
                    DaxFunction.CROSSFILTER => new CrossFilterNode(ctx),
                    DaxFunction.KEEPFILTERS => new KeepFiltersNode(ctx),
                    DaxFunction.NONVISUAL => new NonVisualNode(ctx),
                    _ => new FunctionNode(ctx),
                };
                n.Function = fn;
            }
            else
            {
                n = new UdfInvocationNode(ctx);
            }
            n.FunctionName = name;
            At(n, ctx);
            Arguments(n, ctx.arguments());
            return n;
        }

        private void Arguments(FunctionNodeBase<ParserRuleContext> n, ArgumentsContext args)
        {
            if (args == null) return;
            var list = args.argument();
            // F() parses as one empty argument: a call without arguments.
            if (list.Length == 1 && list[0].expr() == null) return;
            foreach (var a in list)
            {
                var e = a.expr() == null ? null : Expr(a.expr());
                n.Arguments.Add(e);
                if (e != null) n.Add(e);
            }
        }
    }
}
