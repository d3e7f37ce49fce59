// Stands in for the Dax.Analyzer library: the node types of the DAX syntax tree (expressions,
// references, VAR blocks, queries with DEFINE / EVALUATE / ORDER BY / START AT, and user-defined
// functions).
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer.Ast
{
    public enum BinaryOperator
    {
        Add, Subtract, Multiply, Divide, Power, Concatenate,
        Equal, StrictEqual, NotEqual, LessThan, GreaterThan, LessThanOrEqual, GreaterThanOrEqual,
        And, Or, In, NotIn,
        /// <summary>Kept apart from Equal for callers that tell the two apart; the parser writes = as Equal.</summary>
        CaseInsensitiveEqual,
        Plus = Add, Minus = Subtract, Times = Multiply, Concat = Concatenate, EQ = Equal, NEQ = NotEqual,
        LT = LessThan, GT = GreaterThan, LTE = LessThanOrEqual, GTE = GreaterThanOrEqual, LEQ = LessThanOrEqual, GEQ = GreaterThanOrEqual,
        ADD = Add, Concatenation = Concatenate, EqualTo = Equal,
        AND = And, OR = Or, Eq = Equal, Neq = NotEqual, Lt = LessThan, Gt = GreaterThan, Le = LessThanOrEqual, Ge = GreaterThanOrEqual,
    }

    public enum UnaryOperator { Plus, Minus, Not, NOT = Not, UnaryPlus = Plus, UnaryMinus = Minus }

    public enum LiteralType { Integer, Real, String, DateTime, Boolean }

    public enum Order { Asc, Desc, Unknown, ASC = Asc, DESC = Desc, UNKNOWN = Unknown }

    public enum VisualCalculationMode { None, VisualCalc, Any, NotVisualCalculation = None, Dax = VisualCalc }

    /// <summary>A node whose text could not be parsed into anything else.</summary>
    public class UnknownNode : DaxBaseNode { public UnknownNode(ParserRuleContext ctx) : base(ctx) { } }

    /// <summary>An expression in parentheses.</summary>
    public class ParenthesesNode : DaxBaseNode
    {
        public ParenthesesNode(ParserRuleContext ctx) : base(ctx) { }
        public DaxBaseNode Expression => Children.FirstOrDefault();
    }

    public interface IFunctionNode
    {
        string FunctionName { get; }
        DaxFunction Function { get; }
        IReadOnlyList<DaxBaseNode> Args { get; }
    }

    /// <summary>A call: its name, the function it names in the catalog and its arguments (a skipped optional argument is null).</summary>
    public abstract class FunctionNodeBase<T> : DaxBaseNode, IFunctionNode where T : ParserRuleContext
    {
        protected FunctionNodeBase(T ctx) : base(ctx) { }
        public new T Context => (T)base.Context;
        public string FunctionName { get; internal set; }
        public DaxFunction Function { get; internal set; }
        public List<DaxBaseNode> Arguments { get; } = new List<DaxBaseNode>();
        /// <summary>The arguments as an array (a copy).</summary>
        public DaxBaseNode[] Args => Arguments.ToArray();
        IReadOnlyList<DaxBaseNode> IFunctionNode.Args => Arguments;
        public int ArgCount => Arguments.Count;
        public FunctionMetadata Metadata => DaxMetadata.TryGetMetadata(Function, out var m) ? m : null;
        public bool IsIterator => Metadata?.IsIterator == true;
        public DaxBaseNode Arg(int index) => index >= 0 && index < Arguments.Count ? Arguments[index] : null;
        public override string ToString() => $"{FunctionName}(...)";
    }

    public class FunctionNode : FunctionNodeBase<ParserRuleContext>
    {
        public FunctionNode(ParserRuleContext ctx) : base(ctx) { }

        /// <summary>The window functions, which work on the rows of a table around the current one.</summary>
        public static readonly DaxFunction[] WindowFunctions = { DaxFunction.INDEX, DaxFunction.OFFSET, DaxFunction.WINDOW, DaxFunction.RANK, DaxFunction.ROWNUMBER };

        /// <summary>The calls whose arguments group by columns and then take filter tables (before the name/expression pairs).</summary>
        public static readonly DaxFunction[] GroupCrossApplyHosts = { DaxFunction.SUMMARIZECOLUMNS, DaxFunction.GROUPCROSSAPPLY, DaxFunction.GROUPCROSSAPPLYTABLE };

        /// <summary>The functions that wrap a filter table of a group/cross-apply host.</summary>
        public static readonly DaxFunction[] FilterTableModifiers = { DaxFunction.KEEPFILTERS, DaxFunction.NONVISUAL };

        private static readonly DaxFunction[] CalculateHosts = { DaxFunction.CALCULATE, DaxFunction.CALCULATETABLE };

        /// <summary>The functions that may only be written as an argument of certain calls, and those calls.</summary>
        private static readonly Dictionary<DaxFunction, DaxFunction[]> PlacementHosts = new Dictionary<DaxFunction, DaxFunction[]>
        {
            [DaxFunction.KEEPFILTERS] = CalculateHosts,
            [DaxFunction.REMOVEFILTERS] = CalculateHosts,
            [DaxFunction.USERELATIONSHIP] = CalculateHosts,
            [DaxFunction.CROSSFILTER] = CalculateHosts,
            [DaxFunction.NONVISUAL] = new DaxFunction[0],
            [DaxFunction.IGNORE] = new[] { DaxFunction.SUMMARIZECOLUMNS },
            [DaxFunction.ROLLUPADDISSUBTOTAL] = new[] { DaxFunction.SUMMARIZECOLUMNS },
            [DaxFunction.ROLLUPISSUBTOTAL] = new[] { DaxFunction.SUMMARIZECOLUMNS, DaxFunction.ROLLUPADDISSUBTOTAL },
            [DaxFunction.ROLLUP] = new[] { DaxFunction.SUMMARIZE },
            [DaxFunction.ROLLUPGROUP] = new[] { DaxFunction.SUMMARIZE, DaxFunction.SUMMARIZECOLUMNS, DaxFunction.ROLLUP, DaxFunction.ROLLUPADDISSUBTOTAL, DaxFunction.ROLLUPISSUBTOTAL },
            [DaxFunction.ORDERBY] = WindowFunctions,
            [DaxFunction.PARTITIONBY] = WindowFunctions,
            [DaxFunction.MATCHBY] = WindowFunctions,
        };

        /// <summary>The nearest call around the node (the node itself when it is one).</summary>
        private static IFunctionNode EnclosingCall(DaxBaseNode node)
        {
            for (var n = node; n != null; n = n.Parent)
                if (n is IFunctionNode f) return f;
            return null;
        }

        /// <summary>
        /// True when the function may be written at the node: a function without placement rules
        /// anywhere, the others only directly inside one of their host calls.
        /// </summary>
        public static bool IsPlacementAllowed(DaxFunction function, DaxBaseNode node)
        {
            if (!PlacementHosts.TryGetValue(function, out var hosts)) return true;
            var call = EnclosingCall(node);
            return call != null && hosts.Contains(call.Function);
        }

        /// <summary>
        /// True when the caret is in an argument of one of the host calls that comes before its
        /// first name (string literal) argument: the group-by columns and filter tables.
        /// </summary>
        public static bool IsCaretInFilterTableSlotOf(DaxBaseNode node, int caret, IEnumerable<DaxFunction> hosts)
        {
            for (var n = node; n != null; n = n.Parent)
            {
                if (n is not FunctionNode call) continue;
                var index = call.Arguments.FindIndex(a => a != null && a.FromChar <= caret && caret <= a.ToChar + 1);
                if (index < 0 && caret > call.FromChar) index = call.Arguments.Count;
                if (!hosts.Contains(call.Function)) return false;
                return index >= 0 && !call.Arguments.Take(index).Any(a => a is LiteralNode { Type: LiteralType.String });
            }
            return false;
        }
    }

    /// <summary>CROSSFILTER(col, col, direction).</summary>
    public class CrossFilterNode : FunctionNode
    {
        public CrossFilterNode(ParserRuleContext ctx) : base(ctx) { }
        /// <summary>The model columns of the relationship, the first and second arguments.</summary>
        public TOM.Column Column1 => (Arg(0) as ColumnRefNode)?.TomColumn;
        public TOM.Column Column2 => (Arg(1) as ColumnRefNode)?.TomColumn;
    }
    /// <summary>KEEPFILTERS(filter).</summary>
    public class KeepFiltersNode : FunctionNode { public KeepFiltersNode(ParserRuleContext ctx) : base(ctx) { } }
    public class NonVisualNode : FunctionNode { public NonVisualNode(ParserRuleContext ctx) : base(ctx) { } }
    /// <summary>DATATABLE(name, type, ..., {{...}}).</summary>
    public class DataTableNode : FunctionNodeBase<ParserRuleContext> { public DataTableNode(ParserRuleContext ctx) : base(ctx) { } }
    /// <summary>A visual calculation's shape function (ROWS, COLUMNS, ...).</summary>
    public class VisualShapeNode : FunctionNode
    {
        public VisualShapeNode(ParserRuleContext ctx) : base(ctx) { }
        /// <summary>The DENSIFY clause (the column that marks densified rows); null without one.</summary>
        public VisualShapeDensify Densify { get; internal set; }
        /// <summary>The ROWS axis with its groups; null without one.</summary>
        public VisualShapeAxis Rows { get; internal set; }
    }

    /// <summary>DENSIFY "name": the column that tells densified rows.</summary>
    public class VisualShapeDensify
    {
        public string ColumnName { get; internal set; }
    }

    /// <summary>An axis of a visual shape: its groups, outermost first.</summary>
    public class VisualShapeAxis
    {
        public List<VisualShapeGroup> Groups { get; } = new List<VisualShapeGroup>();
    }

    /// <summary>A group of an axis, with its TOTAL column when it has one.</summary>
    public class VisualShapeGroup
    {
        public VisualShapeTotal Total { get; internal set; }
    }

    /// <summary>TOTAL col: the column that tells the group's total row.</summary>
    public class VisualShapeTotal
    {
        public DaxColumn Column { get; internal set; }
    }

    /// <summary>A call of a user-defined function.</summary>
    public partial class UdfInvocationNode : FunctionNodeBase<ParserRuleContext>
    {
        public UdfInvocationNode(ParserRuleContext ctx) : base(ctx) { }
        /// <summary>The declaration in the query's DEFINE block, when the function is declared there.</summary>
        public UdfDefinitionNode Definition { get; internal set; }
        /// <summary>The model's function, when it is one.</summary>
        public TOM.Function TomFunction { get; internal set; }
        public FunctionMetadata UdfMetadata { get; internal set; }
    }

    public class BinaryNode : DaxBaseNode
    {
        public BinaryNode(ParserRuleContext ctx, BinaryOperator op) : base(ctx) { Operator = op; }
        public BinaryOperator Operator { get; internal set; }
        /// <summary>The lexer token type of the operator.</summary>
        public int OperatorToken => Operator switch
        {
            BinaryOperator.Add => Internal.DaxLexer.PLUS, BinaryOperator.Subtract => Internal.DaxLexer.MINUS,
            BinaryOperator.Multiply => Internal.DaxLexer.STAR, BinaryOperator.Divide => Internal.DaxLexer.SLASH,
            BinaryOperator.Power => Internal.DaxLexer.CARET, BinaryOperator.Concatenate => Internal.DaxLexer.AMP,
            BinaryOperator.Equal => Internal.DaxLexer.EQ, BinaryOperator.StrictEqual => Internal.DaxLexer.EQEQ,
            BinaryOperator.NotEqual => Internal.DaxLexer.NEQ, BinaryOperator.LessThan => Internal.DaxLexer.LT,
            BinaryOperator.GreaterThan => Internal.DaxLexer.GT, BinaryOperator.LessThanOrEqual => Internal.DaxLexer.LTE,
            BinaryOperator.GreaterThanOrEqual => Internal.DaxLexer.GTE, BinaryOperator.And => Internal.DaxLexer.AND,
            BinaryOperator.Or => Internal.DaxLexer.OR, _ => Internal.DaxLexer.IN,
        };
        public DaxBaseNode Left => Children.ElementAtOrDefault(0);
        public DaxBaseNode Right => Children.ElementAtOrDefault(1);
    }

    /// <summary>x IN table, or NOT x IN table.</summary>
    public class InNode : DaxBaseNode
    {
        public InNode(ParserRuleContext ctx, bool not) : base(ctx) { IsNot = not; }
        public bool IsNot { get; }
        public BinaryOperator Operator => IsNot ? BinaryOperator.NotIn : BinaryOperator.In;
        /// <summary>The expression left of IN, as written (a tuple stays one node).</summary>
        public DaxBaseNode LeftExpression => Children.ElementAtOrDefault(0);
        public DaxBaseNode Right => Children.ElementAtOrDefault(1);
        /// <summary>True for (a, b) IN {...}: the left side is a row of several values.</summary>
        public bool LeftSideIsTuple => LeftExpression is TableConstructorNode || LeftExpression is ParenthesesNode p && p.Expression is TableConstructorNode;
        /// <summary>The values on the left: the items of a tuple, or the one expression.</summary>
        public IReadOnlyList<DaxBaseNode> Left => LeftExpression switch
        {
            TableConstructorNode t => t.Children,
            ParenthesesNode { Expression: TableConstructorNode t } => t.Children,
            var l => new[] { l },
        };
    }

    public class UnaryNode : DaxBaseNode
    {
        public UnaryNode(ParserRuleContext ctx, UnaryOperator op) : base(ctx) { Operator = op; }
        public UnaryOperator Operator { get; }
        public DaxBaseNode Operand => Children.FirstOrDefault();
    }

    public class LiteralNode : DaxBaseNode
    {
        public LiteralNode(ParserRuleContext ctx, LiteralType type, object value) : base(ctx)
        {
            Type = type; TypedValue = value;
            Value = value as string ?? System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
        public LiteralType Type { get; }
        /// <summary>The literal's value as text (a string literal without its quotes).</summary>
        public string Value { get; }
        /// <summary>long, double, string, DateTime or bool.</summary>
        public object TypedValue { get; }
        /// <summary>The lexer token type of the literal; 0 for TRUE/FALSE written as names and for literals made by code.</summary>
        public int TokenType { get; internal set; }
        public bool IsBlank => false;
    }

    /// <summary>A keyword used as an argument (ASC, DESC, SKIP, BOTH, ...).</summary>
    public class KeywordNode : DaxBaseNode
    {
        public KeywordNode(ParserRuleContext ctx, string keyword) : base(ctx) { Keyword = keyword; }
        public string Keyword { get; }
        public string Name => Keyword;
    }

    /// <summary>A reference to a table of the model, or to a table variable.</summary>
    public class TableRefNode : DaxBaseNode
    {
        public TableRefNode(ParserRuleContext ctx, string name) : base(ctx) { TableName = name; }
        public string TableName { get; internal set; }
        public string Name => TableName;
        public TOM.Table Table { get; internal set; }
        /// <summary>The query's DEFINE TABLE declaration, when the name is declared there.</summary>
        public TableDeclarationNode Declaration { get; internal set; }
        public bool IsQuoted { get; internal set; }
        /// <summary>The axis keyword of a visual calculation's table reference (ROWS, COLUMNS ...); null for a table.</summary>
        public string Axis { get; internal set; }
    }

    /// <summary>'T'[C], or [C] when the column is found through the row context.</summary>
    public class ColumnRefNode : DaxBaseNode
    {
        public ColumnRefNode(ParserRuleContext ctx, string table, string column) : base(ctx) { TableName = table; ColumnName = column; }
        /// <summary>The table as written, or null for [C].</summary>
        public string TableName { get; internal set; }
        public string ColumnName { get; internal set; }
        public string Name => ColumnName;
        public bool IsFullyQualified => TableName != null;
        public TOM.Column TomColumn { get; internal set; }
        public TOM.Table Table => TomColumn?.Table;
        /// <summary>The column this reference resolves to (also query-scoped and extension columns).</summary>
        public DaxColumn Column { get; internal set; }
        public ColumnDeclarationNode Declaration { get; internal set; }
        public bool IsQueryScopedColumn => Declaration != null;
        public bool IsExtensionColumn => Column != null && Column.IsExtensionColumn;
    }

    /// <summary>[M], or 'T'[M] (a qualified measure reference).</summary>
    public class MeasureRefNode : DaxBaseNode
    {
        public MeasureRefNode(ParserRuleContext ctx, string table, string measure) : base(ctx) { TableName = table; MeasureName = measure; }
        public string TableName { get; internal set; }
        public string MeasureName { get; internal set; }
        public string Name => MeasureName;
        public TOM.Measure Measure { get; internal set; }
        /// <summary>The query's DEFINE MEASURE, when the measure is declared there.</summary>
        public MeasureDeclarationNode Declaration { get; internal set; }
        /// <summary>The node that declares the measure in the text (a DEFINE MEASURE), when there is one.</summary>
        public DaxBaseNode DeclarationNode => Declaration;
        /// <summary>True when the reference is evaluated where a row context is turned into filters.</summary>
        public bool ImplicitContextTransition => EvaluationContext?.LocalContexts.OfType<ContextTransition>().Any(t => t.SourceNode == this) == true;
        public string GetMeasureName() => MeasureName;
        /// <summary>Which name of the measure the reference uses: the measure, or a KPI part ([_M Status], [_M Trend], [_M Goal]).</summary>
        public ReferenceType ReferenceType { get; internal set; }
    }

    /// <summary>Which name a measure reference uses: the measure itself, or one of its KPI parts.</summary>
    public enum ReferenceType { Default, Measure, Internal, Status, Trend, Goal }

    /// <summary>A measure reference replaced by the measure's own expression (its only child).</summary>
    public class ExpandedMeasureRefNode : MeasureRefNode
    {
        public ExpandedMeasureRefNode(ParserRuleContext ctx, string table, string measure) : base(ctx, table, measure) { }
        public DaxBaseNode Expression => Children.FirstOrDefault();
        public DaxBaseNode MeasureExpression => Expression;
    }

    /// <summary>A reference to a calendar of the model (in time intelligence functions).</summary>
    public class CalendarRefNode : DaxBaseNode
    {
        public CalendarRefNode(ParserRuleContext ctx, string name) : base(ctx) { CalendarName = name; }
        public string CalendarName { get; }
        public string Name => CalendarName;
        public TOM.Calendar Calendar { get; internal set; }
    }

    /// <summary>A reference to a variable.</summary>
    public class VariableRefNode : DaxBaseNode
    {
        public VariableRefNode(ParserRuleContext ctx, string name) : base(ctx) { Name = name; }
        public string Name { get; }
        public VariableDeclarationNode Declaration { get; internal set; }
        public VariableDeclarationNode DeclarationNode => Declaration;
        /// <summary>The variable the name resolves to (a VAR, or a parameter of the user-defined function whose body holds the reference).</summary>
        public DaxVariable Variable { get => variable ?? Declaration?.Variable; internal set => variable = value; }
        private DaxVariable variable;
    }

    /// <summary>A reference to a parameter inside a user-defined function's body.</summary>
    public class ParamRefNode : DaxBaseNode
    {
        public ParamRefNode(ParserRuleContext ctx, string name) : base(ctx) { Name = name; }
        public string Name { get; }
        public UdfParamDefinitionNode Parameter { get; internal set; }
        /// <summary>In a body bound to a call: the parameter of the call the reference names.</summary>
        public UdfParamAbstract Param { get; internal set; }
        /// <summary>In a body bound to a call: the call's argument for the parameter.</summary>
        public DaxBaseNode Argument { get; internal set; }
    }

    /// <summary>VAR name = expression.</summary>
    public class VariableDeclarationNode : DaxBaseNode
    {
        public VariableDeclarationNode(ParserRuleContext ctx, string name) : base(ctx) { Name = name; }
        public string Name { get; }
        public DaxBaseNode Expression => Children.FirstOrDefault();
        public int NameFromChar { get; internal set; }
        public int NameToChar { get; internal set; }
        /// <summary>Whether a reference uses the variable.</summary>
        public bool IsUsed { get; internal set; }
        /// <summary>The variable the declaration declares.</summary>
        public DaxVariable Variable => variable ??= new DaxVariable(Name, this);
        private DaxVariable variable;
        public DaxBaseNode VariableExpression => Expression;
    }

    /// <summary>A node that declares variables: a VAR block, or a query's DEFINE block.</summary>
    public interface IVariableDeclarationBlock
    {
        List<VariableDeclarationNode> Variables { get; }
    }

    /// <summary>VAR ... VAR ... RETURN expression: the declarations, then the body as the last child.</summary>
    public class VariableDeclarationBlockNode : DaxBaseNode, IVariableDeclarationBlock
    {
        public VariableDeclarationBlockNode(ParserRuleContext ctx) : base(ctx) { }
        public List<VariableDeclarationNode> Variables => Children.OfType<VariableDeclarationNode>().ToList();
        public DaxBaseNode Body => Children.LastOrDefault() is VariableDeclarationNode ? null : Children.LastOrDefault();
        public DaxBaseNode Return => Body;
        public DaxBaseNode ReturnExpression => Body;
    }

    /// <summary>{ a, b } or { (a, b), (c, d) }.</summary>
    public class TableConstructorNode : DaxBaseNode
    {
        public TableConstructorNode(ParserRuleContext ctx) : base(ctx) { }
        public IReadOnlyList<DaxBaseNode> Rows => Children;
        /// <summary>The values by row and column; a row with fewer values than the widest leaves nulls.</summary>
        public DaxBaseNode[,] TableValues
        {
            get
            {
                var rows = Children.Select(r => r is ParenthesesNode { Expression: TableConstructorNode t } ? t.Children : (IReadOnlyList<DaxBaseNode>)new[] { r }).ToList();
                var values = new DaxBaseNode[rows.Count, rows.Select(r => r.Count).DefaultIfEmpty(0).Max()];
                for (int i = 0; i < rows.Count; i++)
                    for (int j = 0; j < rows[i].Count; j++) values[i, j] = rows[i][j];
                return values;
            }
        }
        public string ErrorMessage => Descendants(true).SelectMany(n => n.Errors).FirstOrDefault()?.Message;
    }

    /// <summary>A query: its DEFINE declarations and EVALUATE statements.</summary>
    public class QueryNode : DaxBaseNode, IVariableDeclarationBlock
    {
        public QueryNode(ParserRuleContext ctx) : base(ctx) { }
        public IEnumerable<DeclarationNode> Declarations => Children.OfType<DeclarationNode>();
        public IEnumerable<VariableDeclarationNode> Variables => Children.OfType<VariableDeclarationNode>();
        public List<VariableDeclarationNode> VariableDeclarations => Variables.ToList();
        List<VariableDeclarationNode> IVariableDeclarationBlock.Variables => VariableDeclarations;
        public List<EvaluateNode> EvaluateStatements => Children.OfType<EvaluateNode>().ToList();
        public IEnumerable<MeasureDeclarationNode> Measures => Children.OfType<MeasureDeclarationNode>();
        public IEnumerable<ColumnDeclarationNode> Columns => Children.OfType<ColumnDeclarationNode>();
        public IEnumerable<TableDeclarationNode> Tables => Children.OfType<TableDeclarationNode>();
        public IEnumerable<FunctionDeclarationNode> Functions => Children.OfType<FunctionDeclarationNode>();
        public bool HasDefine => Declarations.Any() || Variables.Any();
        public bool HasDefineBlock => HasDefine;
        public IReadOnlyList<MeasureDeclarationNode> MeasureDeclarations => Measures.ToList();
        public IReadOnlyList<ColumnDeclarationNode> ColumnDeclarations => Columns.ToList();
        public IEnumerable<TableDeclarationNode> TableDeclarations => Tables;
        public IEnumerable<FunctionDeclarationNode> FunctionDeclarations => Functions;
    }

    /// <summary>EVALUATE table [ORDER BY ...] [START AT ...].</summary>
    public class EvaluateNode : DaxBaseNode
    {
        public EvaluateNode(ParserRuleContext ctx) : base(ctx) { }
        public DaxBaseNode Expression => Children.FirstOrDefault(c => c is not OrderByNode && c is not StartAtNode);
        /// <summary>The ORDER BY items, in order, or null when there is no ORDER BY.</summary>
        public IReadOnlyList<OrderByNode> OrderBy => Children.OfType<OrderByNode>().ToList() is { Count: > 0 } items ? items : null;
        /// <summary>The START AT values, or null when there is no START AT.</summary>
        public IReadOnlyList<DaxBaseNode> StartAt => Children.OfType<StartAtNode>().FirstOrDefault()?.Children;
    }

    /// <summary>One ORDER BY item: an expression and its direction (Unknown when none is written).</summary>
    public class OrderByNode : DaxBaseNode
    {
        public OrderByNode(ParserRuleContext ctx, Order order) : base(ctx) { Order = order; }
        public Order Order { get; }
        public bool ExplicitOrder => Order != Order.Unknown;
        public DaxBaseNode Expression => Children.FirstOrDefault();
        /// <summary>The column when the item is a column reference.</summary>
        public DaxColumn Column => (Expression as ColumnRefNode)?.Column;
    }

    public class StartAtNode : DaxBaseNode
    {
        public StartAtNode(ParserRuleContext ctx) : base(ctx) { }
        public IReadOnlyList<DaxBaseNode> Values => Children;
    }

    /// <summary>A string literal that names a column, as ADDCOLUMNS' and SUMMARIZECOLUMNS' "Name" arguments.</summary>
    public class ColumnNameNode : LiteralNode
    {
        public ColumnNameNode(ParserRuleContext ctx, string name) : base(ctx, LiteralType.String, name) { }
        public string Name => Value;
        public string ColumnName => Value;
    }

    /// <summary>A DEFINE declaration (MEASURE, COLUMN, TABLE, FUNCTION).</summary>
    public abstract class DeclarationNode : DaxBaseNode
    {
        protected DeclarationNode(ParserRuleContext ctx, string table, string name) : base(ctx) { TableName = table; Name = name; }
        public string TableName { get; }
        public string Name { get; }
        public DaxBaseNode Expression => Children.FirstOrDefault();
        public int NameFromChar { get; internal set; }
        public int NameToChar { get; internal set; }
    }

    public class MeasureDeclarationNode : DeclarationNode
    {
        public MeasureDeclarationNode(ParserRuleContext ctx, string table, string name) : base(ctx, table, name) { }
        public string MeasureName => Name;
        public DaxBaseNode MeasureExpression => Expression;
        /// <summary>The model table the measure is declared on.</summary>
        public TOM.Table Table { get; internal set; }
        /// <summary>The model measure this declaration overrides, if any.</summary>
        public TOM.Measure TomMeasure { get; internal set; }
    }

    public class ColumnDeclarationNode : DeclarationNode
    {
        public ColumnDeclarationNode(ParserRuleContext ctx, string table, string name) : base(ctx, table, name) { }
        public string ColumnName => Name;
        public TOM.Table Table { get; internal set; }
        /// <summary>The query's declaration of the table the column is added to, when the query declares that table.</summary>
        public TableDeclarationNode TableDeclaration => (Parent as QueryNode)?.TableDeclarations.FirstOrDefault(t => string.Equals(t.Name, TableName, System.StringComparison.OrdinalIgnoreCase));
    }

    public class TableDeclarationNode : DeclarationNode
    {
        public TableDeclarationNode(ParserRuleContext ctx, string name) : base(ctx, null, name) { }
        /// <summary>The columns of the declared table: those of its expression's result, then the columns the query adds to it.</summary>
        public List<DaxColumn> Columns => (Expression?.Result?.Columns ?? Enumerable.Empty<DaxColumn>())
            .Select(c => new DaxColumn(Name, c.Name, c.DataType) { TomColumn = c.TomColumn, Expression = c.Expression, QueryScopedTableDeclaration = this })
            .Concat((Parent as QueryNode)?.ColumnDeclarations.Where(c => c.TableDeclaration == this).Select(c => new DaxColumn(c, true)) ?? Enumerable.Empty<DaxColumn>())
            .ToList();
        /// <summary>The visual shape the table's expression declares, when it is a visual calculation table.</summary>
        public VisualShapeNode VisualShape => Expression as VisualShapeNode;
    }

    public interface IUdfDeclarationNode
    {
        string Name { get; }
        UdfDefinitionNode Definition { get; }
    }

    /// <summary>FUNCTION name = (params) => body.</summary>
    public class FunctionDeclarationNode : DeclarationNode, IUdfDeclarationNode
    {
        public FunctionDeclarationNode(ParserRuleContext ctx, string name) : base(ctx, null, name) { }
        public UdfDefinitionNode Definition => Children.OfType<UdfDefinitionNode>().FirstOrDefault();
        public string FunctionName => Name;
    }

    public class UdfDeclarationNode : FunctionDeclarationNode
    {
        public UdfDeclarationNode(ParserRuleContext ctx, string name) : base(ctx, name) { }
    }

    /// <summary>(params) => body: the parameters, then the body as the last child.</summary>
    public class UdfDefinitionNode : DaxBaseNode
    {
        public UdfDefinitionNode(ParserRuleContext ctx) : base(ctx) { }
        public IReadOnlyList<UdfParamDefinitionNode> Parameters => Children.OfType<UdfParamDefinitionNode>().ToList();
        public DaxBaseNode Body => Children.LastOrDefault() is UdfParamDefinitionNode ? null : Children.LastOrDefault();
        public string Name => (Parent as IUdfDeclarationNode)?.Name;
        public VisualCalculationMode VisualCalculationMode { get; internal set; }
    }

    /// <summary>One parameter of a user-defined function: name and type words (SCALAR, TABLE, ANYREF, EXPR, VAL, ...).</summary>
    public class UdfParamDefinitionNode : DaxBaseNode
    {
        public UdfParamDefinitionNode(ParserRuleContext ctx, string name, IReadOnlyList<string> types) : base(ctx) { Name = name; TypeWords = types; }
        public string Name { get; }
        public IReadOnlyList<string> TypeWords { get; }
        public string Type => TypeWords.Count == 0 ? null : string.Join(" ", TypeWords);
        /// <summary>EXPR parameters are passed as expressions and evaluated where used.</summary>
        public bool PassByRef => TypeWords.Any(t => t.Equals("EXPR", System.StringComparison.OrdinalIgnoreCase)
            || t.EndsWith("REF", System.StringComparison.OrdinalIgnoreCase));
        public bool Optional { get; internal set; }
        public UdfParameterMetadata Parameter => new UdfParameterMetadata { Name = Name, Spec = UdfParamSpec.Of(this), ExactParamSpec = TypeWords.Count == 0 ? null : UdfParamSpec.Of(this), PassByRef = PassByRef, Optional = Optional };
    }

    /// <summary>A reference to a user-defined function's parameter passed by reference (an EXPR or ...REF parameter).</summary>
    public class UdfParamPassByRefNode : ParamRefNode
    {
        public UdfParamPassByRefNode(ParserRuleContext ctx, string name) : base(ctx, name) { }
        public UdfParamDefinitionNode Param => Parameter;
    }
}
