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
        Plus = Add, Minus = Subtract, Times = Multiply, Concat = Concatenate, EQ = Equal, NEQ = NotEqual,
        LT = LessThan, GT = GreaterThan, LTE = LessThanOrEqual, GTE = GreaterThanOrEqual, LEQ = LessThanOrEqual, GEQ = GreaterThanOrEqual,
        ADD = Add, Concatenation = Concatenate, EqualTo = Equal, CaseInsensitiveEqual = Equal,
        AND = And, OR = Or, Eq = Equal, Neq = NotEqual, Lt = LessThan, Gt = GreaterThan, Le = LessThanOrEqual, Ge = GreaterThanOrEqual,
    }

    public enum UnaryOperator { Plus, Minus, Not }

    public enum LiteralType { Integer, Real, String, DateTime, Boolean }

    public enum Order { Asc, Desc }

    public enum VisualCalculationMode { None, VisualCalc, Any }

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
        public IReadOnlyList<DaxBaseNode> Args => Arguments;
        public int ArgCount => Arguments.Count;
        public FunctionMetadata Metadata => DaxMetadata.TryGetMetadata(Function, out var m) ? m : null;
        public bool IsIterator => Metadata?.IsIterator == true;
        public DaxBaseNode Arg(int index) => index >= 0 && index < Arguments.Count ? Arguments[index] : null;
        /// <summary>The position of the argument among the arguments, or -1.</summary>
        public int ArgIndex(DaxBaseNode arg) => Arguments.IndexOf(arg);
        public override string ToString() => $"{FunctionName}(...)";
    }

    public class FunctionNode : FunctionNodeBase<ParserRuleContext>
    {
        public FunctionNode(ParserRuleContext ctx) : base(ctx) { }
    }

    /// <summary>CROSSFILTER(col, col, direction).</summary>
    public class CrossFilterNode : FunctionNode { public CrossFilterNode(ParserRuleContext ctx) : base(ctx) { } }
    /// <summary>KEEPFILTERS(filter).</summary>
    public class KeepFiltersNode : FunctionNode { public KeepFiltersNode(ParserRuleContext ctx) : base(ctx) { } }
    /// <summary>DATATABLE(name, type, ..., {{...}}).</summary>
    public class DataTableNode : FunctionNode { public DataTableNode(ParserRuleContext ctx) : base(ctx) { } }
    /// <summary>A visual calculation's shape function (ROWS, COLUMNS, ...).</summary>
    public class VisualShapeNode : FunctionNode { public VisualShapeNode(ParserRuleContext ctx) : base(ctx) { } }

    /// <summary>A call of a user-defined function.</summary>
    public class UdfInvocationNode : FunctionNodeBase<ParserRuleContext>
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
        public DaxBaseNode Left => Children.ElementAtOrDefault(0);
        public DaxBaseNode Right => Children.ElementAtOrDefault(1);
    }

    /// <summary>x IN table, or NOT x IN table.</summary>
    public class InNode : BinaryNode
    {
        public InNode(ParserRuleContext ctx, bool not) : base(ctx, not ? BinaryOperator.NotIn : BinaryOperator.In) { IsNot = not; }
        public bool IsNot { get; }
        /// <summary>True for (a, b) IN {...}: the left side is a row of several values.</summary>
        public bool LeftSideIsTuple => Left is TableConstructorNode || Left is ParenthesesNode p && p.Expression is TableConstructorNode;
    }

    public class UnaryNode : DaxBaseNode
    {
        public UnaryNode(ParserRuleContext ctx, UnaryOperator op) : base(ctx) { Operator = op; }
        public UnaryOperator Operator { get; }
        public DaxBaseNode Operand => Children.FirstOrDefault();
    }

    public class LiteralNode : DaxBaseNode
    {
        public LiteralNode(ParserRuleContext ctx, LiteralType type, object value) : base(ctx) { Type = type; Value = value; }
        public LiteralType Type { get; }
        /// <summary>long, double, string, DateTime or bool.</summary>
        public object Value { get; }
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
        public string GetMeasureName() => MeasureName;
    }

    /// <summary>A measure reference replaced by the measure's own expression (its only child).</summary>
    public class ExpandedMeasureRefNode : MeasureRefNode
    {
        public ExpandedMeasureRefNode(ParserRuleContext ctx, string table, string measure) : base(ctx, table, measure) { }
        public DaxBaseNode Expression => Children.FirstOrDefault();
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
    }

    /// <summary>A reference to a parameter inside a user-defined function's body.</summary>
    public class ParamRefNode : DaxBaseNode
    {
        public ParamRefNode(ParserRuleContext ctx, string name) : base(ctx) { Name = name; }
        public string Name { get; }
        public UdfParamDefinitionNode Parameter { get; internal set; }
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
    }

    /// <summary>VAR ... VAR ... RETURN expression: the declarations, then the body as the last child.</summary>
    public class VariableDeclarationBlockNode : DaxBaseNode
    {
        public VariableDeclarationBlockNode(ParserRuleContext ctx) : base(ctx) { }
        public IEnumerable<VariableDeclarationNode> Variables => Children.OfType<VariableDeclarationNode>();
        public DaxBaseNode Body => Children.LastOrDefault() is VariableDeclarationNode ? null : Children.LastOrDefault();
        public DaxBaseNode Return => Body;
    }

    /// <summary>{ a, b } or { (a, b), (c, d) }.</summary>
    public class TableConstructorNode : DaxBaseNode
    {
        public TableConstructorNode(ParserRuleContext ctx) : base(ctx) { }
        public IReadOnlyList<DaxBaseNode> Rows => Children;
    }

    /// <summary>A query: its DEFINE declarations and EVALUATE statements.</summary>
    public class QueryNode : DaxBaseNode
    {
        public QueryNode(ParserRuleContext ctx) : base(ctx) { }
        public IEnumerable<DeclarationNode> Declarations => Children.OfType<DeclarationNode>();
        public IEnumerable<VariableDeclarationNode> Variables => Children.OfType<VariableDeclarationNode>();
        public IEnumerable<EvaluateNode> EvaluateStatements => Children.OfType<EvaluateNode>();
        public IEnumerable<MeasureDeclarationNode> Measures => Children.OfType<MeasureDeclarationNode>();
        public IEnumerable<ColumnDeclarationNode> Columns => Children.OfType<ColumnDeclarationNode>();
        public IEnumerable<TableDeclarationNode> Tables => Children.OfType<TableDeclarationNode>();
        public IEnumerable<FunctionDeclarationNode> Functions => Children.OfType<FunctionDeclarationNode>();
        public bool HasDefine => Declarations.Any() || Variables.Any();
    }

    /// <summary>EVALUATE table [ORDER BY ...] [START AT ...].</summary>
    public class EvaluateNode : DaxBaseNode
    {
        public EvaluateNode(ParserRuleContext ctx) : base(ctx) { }
        public DaxBaseNode Expression => Children.FirstOrDefault(c => c is not OrderByNode && c is not StartAtNode);
        public OrderByNode OrderBy => Children.OfType<OrderByNode>().FirstOrDefault();
        public StartAtNode StartAt => Children.OfType<StartAtNode>().FirstOrDefault();
    }

    public class OrderByNode : DaxBaseNode
    {
        public OrderByNode(ParserRuleContext ctx) : base(ctx) { }
        public IEnumerable<OrderByItemNode> Items => Children.OfType<OrderByItemNode>();
    }

    public class OrderByItemNode : DaxBaseNode
    {
        public OrderByItemNode(ParserRuleContext ctx, Order order, bool explicitOrder) : base(ctx) { Order = order; ExplicitOrder = explicitOrder; }
        public Order Order { get; }
        public bool ExplicitOrder { get; }
        public DaxBaseNode Expression => Children.FirstOrDefault();
    }

    public class StartAtNode : DaxBaseNode
    {
        public StartAtNode(ParserRuleContext ctx) : base(ctx) { }
        public IReadOnlyList<DaxBaseNode> Values => Children;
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
        /// <summary>The model measure this declaration overrides, if any.</summary>
        public TOM.Measure TomMeasure { get; internal set; }
    }

    public class ColumnDeclarationNode : DeclarationNode
    {
        public ColumnDeclarationNode(ParserRuleContext ctx, string table, string name) : base(ctx, table, name) { }
        public string ColumnName => Name;
        public TOM.Table Table { get; internal set; }
    }

    public class TableDeclarationNode : DeclarationNode
    {
        public TableDeclarationNode(ParserRuleContext ctx, string name) : base(ctx, null, name) { }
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
    }

    public class UdfDeclarationNode : FunctionDeclarationNode
    {
        public UdfDeclarationNode(ParserRuleContext ctx, string name) : base(ctx, name) { }
    }

    /// <summary>(params) => body: the parameters, then the body as the last child.</summary>
    public class UdfDefinitionNode : DaxBaseNode
    {
        public UdfDefinitionNode(ParserRuleContext ctx) : base(ctx) { }
        public IEnumerable<UdfParamDefinitionNode> Parameters => Children.OfType<UdfParamDefinitionNode>();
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
    }
}
