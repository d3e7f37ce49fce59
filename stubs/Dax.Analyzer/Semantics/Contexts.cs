// Stands in for the Dax.Analyzer library: what a DAX expression evaluates to (DaxResult, DaxColumn)
// and the context it evaluates in (filter and row contexts, context transitions, variable scopes).
using System;
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer
{
    /// <summary>A column of a table result: a model column, or one an expression adds (ADDCOLUMNS, SUMMARIZECOLUMNS, ...).</summary>
    public class DaxColumn
    {
        public DaxColumn(TOM.Column column) { TomColumn = column; Name = column.Name; TableName = column.Table?.Name; DataType = column.DataType; }
        public DaxColumn(string tableName, string name, TOM.DataType dataType = TOM.DataType.Unknown) { TableName = tableName; Name = name; DataType = dataType; }
        /// <summary>A column a query declares (DEFINE COLUMN); isQueryScoped marks it as such.</summary>
        public DaxColumn(ColumnDeclarationNode declaration, bool isQueryScoped) : this(declaration.TableName, declaration.Name, declaration.Expression?.Result?.DataType ?? TOM.DataType.Variant)
        { Expression = declaration.Expression; IsQueryScopedColumn = isQueryScoped; QueryScopedTableDeclaration = declaration.TableDeclaration; }

        public bool IsQueryScopedColumn { get; internal set; }
        /// <summary>A model column as a DAX column (equal to any other DaxColumn of the same model column).</summary>
        public static implicit operator DaxColumn(TOM.Column column) => column == null ? null : new DaxColumn(column);
        /// <summary>The query's declaration of the table the column belongs to, for a column of a query-declared table.</summary>
        public TableDeclarationNode QueryScopedTableDeclaration { get; internal set; }

        public string Name { get; }
        /// <summary>The table the column belongs to (empty for a column an expression adds).</summary>
        public string TableName { get; }
        public TOM.DataType DataType { get; internal set; }
        /// <summary>The model column the values come from (the lineage), or null.</summary>
        public TOM.Column TomColumn { get; internal set; }
        public TOM.Table Table => TomColumn?.Table;
        public bool HasLineage => TomColumn != null;
        /// <summary>A column added by an expression rather than taken from the model.</summary>
        public bool IsExtensionColumn => TomColumn == null;
        /// <summary>For a column a query or expression adds (not a model column): its name, the table name it was given (null when none) and its expression.</summary>
        public ColumnNameNode ExtensionColumnName => IsExtensionColumn ? NameNode : null;
        /// <summary>The string that names an added column where an expression declares it (ADDCOLUMNS(..., "Name", ...)).</summary>
        public ColumnNameNode NameNode { get; internal set; }
        public string ExtensionColumnTableName => IsExtensionColumn ? TableName : null;
        public DaxBaseNode ExtensionColumnExpression => IsExtensionColumn ? Expression : null;
        /// <summary>The expression that computes an added column.</summary>
        public DaxBaseNode Expression { get; internal set; }
        /// <summary>The column as a query result names it: Table[Column], or [Column] for an added column.</summary>
        public string GetSourceColumnRef() => (TableName ?? "") + "[" + Name + "]";
        /// <summary>The name rows of a query result are matched on (as GetSourceColumnRef).</summary>
        public string GetComparableName() => GetSourceColumnRef();
        /// <summary>The name of the column in a table expression's result.</summary>
        public string GetRef() => Name;
        /// <summary>A column declared with its table name (DEFINE COLUMN T[C], or an added column named T[C]) is referenced with it.</summary>
        public bool ShouldBeFullyQualified => IsQueryScopedColumn || IsExtensionColumn && !string.IsNullOrEmpty(TableName);
        public string DaxObjectFullName => string.IsNullOrEmpty(TableName) ? $"[{Name}]" : $"'{TableName.Replace("'", "''")}'[{Name.Replace("]", "]]")}]";
        public override string ToString() => DaxObjectFullName;
        public override bool Equals(object obj) => obj is DaxColumn c && (TomColumn != null ? ReferenceEquals(TomColumn, c.TomColumn) : c.TomColumn == null && string.Equals(TableName, c.TableName, StringComparison.OrdinalIgnoreCase) && string.Equals(Name, c.Name, StringComparison.OrdinalIgnoreCase));
        public override int GetHashCode() => TomColumn != null ? System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(TomColumn) : StringComparer.OrdinalIgnoreCase.GetHashCode(Name ?? "");
    }

    /// <summary>What kind of context an item of the evaluation context is.</summary>
    public enum ContextType { Initial, Filter, Row, ContextTransition }

    /// <summary>A filter or row context, or a context transition, that applies to a node.</summary>
    public abstract class AbstractContext
    {
        /// <summary>The node that creates the context (the iterator, CALCULATE, the measure reference).</summary>
        public DaxBaseNode SourceNode { get; internal set; }
        public virtual ContextType Type => ContextType.Filter;
    }

    /// <summary>The filters a CALCULATE (or the query) puts on columns.</summary>
    public class FilterContext : AbstractContext
    {
        public FilterContext() { }
        public FilterContext(DaxBaseNode source) { SourceNode = source; }
        /// <summary>The filter arguments, each with the columns it filters.</summary>
        public List<(DaxBaseNode Filter, IReadOnlyList<DaxColumn> Columns)> Filters { get; } = new List<(DaxBaseNode, IReadOnlyList<DaxColumn>)>();
        public event EventHandler FiltersChanged;
        public void Add(DaxBaseNode filter, IEnumerable<DaxColumn> columns)
        {
            Filters.Add((filter, columns.ToList()));
            FiltersChanged?.Invoke(this, EventArgs.Empty);
        }
        public IEnumerable<DaxColumn> FilteredColumns => Filters.SelectMany(f => f.Columns).Distinct();

        /// <summary>The filter arguments that put values on columns, by column.</summary>
        public Dictionary<DaxColumn, List<DaxBaseNode>> ColumnFilters
        {
            get
            {
                var d = new Dictionary<DaxColumn, List<DaxBaseNode>>();
                foreach (var (filter, columns) in Filters.Where(f => f.Filter != null && !IsModifier(f.Filter)))
                    foreach (var c in columns)
                    {
                        if (!d.TryGetValue(c, out var list)) d[c] = list = new List<DaxBaseNode>();
                        list.Add(filter);
                    }
                return d;
            }
        }

        /// <summary>The filter arguments that remove filters or change relationships instead of filtering values (ALL, REMOVEFILTERS, USERELATIONSHIP, ...).</summary>
        public IEnumerable<DaxBaseNode> ModifiedFilters => Filters.Select(f => f.Filter).Where(f => f != null && IsModifier(f));

        private static readonly DaxFunction[] Modifiers = { DaxFunction.ALL, DaxFunction.ALLEXCEPT, DaxFunction.ALLNOBLANKROW, DaxFunction.ALLSELECTED, DaxFunction.REMOVEFILTERS, DaxFunction.USERELATIONSHIP, DaxFunction.CROSSFILTER };
        private static bool IsModifier(DaxBaseNode filter) => filter is IFunctionNode f && Modifiers.Contains(f.Function);

        /// <summary>True when the context adds no filter (a CALCULATE with its expression only).</summary>
        public bool NoModifications => Filters.Count == 0;
        /// <summary>True for the filters a context transition makes of the rows it turns into filters.</summary>
        public bool TransitionedRowContext { get; internal set; }
        /// <summary>A filter argument removes all filters of the model (ALL() or REMOVEFILTERS() without arguments).</summary>
        public bool RemoveAllFilters => ModifiedFilters.OfType<IFunctionNode>().Any(f => f.Function is DaxFunction.ALL or DaxFunction.REMOVEFILTERS && f.Args.Count == 0);
        /// <summary>A filter argument goes back to the filters of the query (ALLSELECTED() without arguments).</summary>
        public bool RemoveAllFiltersToLastShadowFilterContext => ModifiedFilters.OfType<IFunctionNode>().Any(f => f.Function == DaxFunction.ALLSELECTED && f.Args.Count == 0);

        /// <summary>Orders the filters by the position of their text.</summary>
        public void SortFilters() => Filters.Sort((a, b) => (a.Filter?.FromChar ?? 0).CompareTo(b.Filter?.FromChar ?? 0));
        public override string ToString() => "Filter(" + string.Join(", ", FilteredColumns) + ")";
    }

    /// <summary>The row an iterator is at: the columns of the table it iterates.</summary>
    public class RowContext : AbstractContext
    {
        protected RowContext() { }
        public RowContext(DaxBaseNode source, IEnumerable<DaxColumn> columns) { SourceNode = source; Iterator = DaxResult.Table(columns); }
        public override ContextType Type => ContextType.Row;
        /// <summary>The table the context iterates (its columns).</summary>
        public DaxResult Iterator { get; set; } = DaxResult.Table(Enumerable.Empty<DaxColumn>());
        /// <summary>The expression of the iterated table (the iterator's table argument), when there is one.</summary>
        public DaxBaseNode TableExpression { get; internal set; }
        public List<DaxColumn> Columns => Iterator?.Columns ?? new List<DaxColumn>();
        public IEnumerable<TOM.Table> Tables => Columns.Select(c => c.Table).Where(t => t != null).Distinct();

        /// <summary>Row contexts for what is iterated.</summary>
        public static class CreateFor
        {
            /// <summary>The row context of an iteration over a table (its columns), with the expression it comes from.</summary>
            public static RowContext Iteration(DaxResult table, DaxBaseNode tableExpression) =>
                new RowContext(tableExpression?.Parent, table?.Columns ?? Enumerable.Empty<DaxColumn>()) { TableExpression = tableExpression };
        }

        internal static RowContext Of(DaxBaseNode source, DaxResult table, DaxBaseNode tableExpression) =>
            new RowContext(source, table?.Columns ?? Enumerable.Empty<DaxColumn>()) { TableExpression = tableExpression };
        public override string ToString() => "Row(" + string.Join(", ", Columns) + ")";
    }

    /// <summary>Where a measure reference or CALCULATE turns the row contexts into filters.</summary>
    public class ContextTransition : AbstractContext
    {
        public ContextTransition(DaxBaseNode source, IEnumerable<RowContext> rowContexts) { SourceNode = source; RowContexts.AddRange(rowContexts); }
        public override ContextType Type => ContextType.ContextTransition;
        public List<RowContext> RowContexts { get; } = new List<RowContext>();
        /// <summary>The row contexts that become filters.</summary>
        public IEnumerable<RowContext> TransitionedRowContexts => RowContexts;
        /// <summary>True when there is a row context to turn into filters.</summary>
        public bool Active => RowContexts.Count > 0;
        public override string ToString() => "Transition";
    }

    /// <summary>The contexts, outermost first, that a node evaluates in.</summary>
    public class EvaluationContext : IEnumerable<AbstractContext>
    {
        public EvaluationContext() { }
        public EvaluationContext(IEnumerable<AbstractContext> contexts) { Contexts.AddRange(contexts.Where(c => c != null)); }
        public EvaluationContext(params AbstractContext[] contexts) : this((IEnumerable<AbstractContext>)contexts) { }

        internal List<AbstractContext> Contexts { get; } = new List<AbstractContext>();
        public IReadOnlyList<AbstractContext> LocalContexts => Contexts;
        public int LocalContextsCount => Contexts.Count;

        /// <summary>The row contexts not yet turned into filters by a later context transition.</summary>
        public IEnumerable<RowContext> ActiveRowContexts
        {
            get
            {
                int last = Contexts.FindLastIndex(c => c is ContextTransition);
                return LocalContexts.Skip(last + 1).OfType<RowContext>();
            }
        }
        public IEnumerable<RowContext> GetActiveRowContexts() => ActiveRowContexts;
        public bool HasActiveRowContext => ActiveRowContexts.Any();
        /// <summary>The innermost filter context (an empty one when no CALCULATE applies).</summary>
        public FilterContext GetFilterContext() => LocalContexts.OfType<FilterContext>().LastOrDefault() ?? new FilterContext();
        public IEnumerable<DaxColumn> GetRelatedColumns() => ActiveRowContexts.SelectMany(r => r.Columns);
        public IEnumerable<TOM.Table> GetRelatedTables() => ActiveRowContexts.SelectMany(r => r.Tables).Distinct();

        internal EvaluationContext With(AbstractContext context)
        {
            var e = new EvaluationContext(LocalContexts);
            e.Contexts.Add(context);
            return e;
        }

        public IEnumerator<AbstractContext> GetEnumerator() => Contexts.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => string.Join(" > ", LocalContexts);
    }

    public enum EvaluationRuleType
    {
        /// <summary>Evaluated once, in the context of its parent.</summary>
        Scalar,
        Table,
        TableRef,
        /// <summary>A CALCULATE filter argument.</summary>
        Filter,
        /// <summary>Evaluated for each row of an iterated table (FILTER's condition).</summary>
        RowFilter,
        /// <summary>Evaluated for each row of an iterator, to aggregate.</summary>
        AggregationIterator,
        /// <summary>Evaluated for each row of an iterator that is not an aggregation (ADDCOLUMNS, ...).</summary>
        AffectedByIterator,
        /// <summary>A column whose single visible value is asked for.</summary>
        RequireSingleColumnValue,
        /// <summary>Removes filters (ALL, REMOVEFILTERS, ...).</summary>
        ExceptContext,
        ColumnRef,
    }

    /// <summary>How a parent evaluates one of its arguments.</summary>
    public class EvaluationRule
    {
        public EvaluationRule(EvaluationRuleType type) { Type = type; }
        public EvaluationRuleType Type { get; }
        /// <summary>For a scalar predicate filter (col = value), the columns it filters.</summary>
        public List<DaxColumn> ScalarPredicateColumns { get; } = new List<DaxColumn>();
        public bool IsScalarPredicate => ScalarPredicateColumns.Count > 0;
        public bool AllowMultipleColumnPredicates { get; internal set; }
        public override string ToString() => Type.ToString();
    }

    /// <summary>The variables visible at a node, innermost last.</summary>
    public class VariableScope
    {
        public VariableScope(VariableScope parent) { Parent = parent; }
        /// <summary>A scope of its own (no parent); a query's scope when isQueryScope is set.</summary>
        public VariableScope(bool isQueryScope) { IsQueryScope = isQueryScope; }
        public VariableScope Parent { get; }
        public bool IsQueryScope { get; }
        public Dictionary<string, DaxVariable> Variables { get; } = new Dictionary<string, DaxVariable>(StringComparer.OrdinalIgnoreCase);
        public DaxVariable Find(string name) => Variables.TryGetValue(name, out var v) ? v : Parent?.Find(name);
        public IEnumerable<DaxVariable> GetVariables() => Variables.Values.Concat(Parent?.GetVariables() ?? Enumerable.Empty<DaxVariable>());

        /// <summary>
        /// Adds a variable; false (with the error) when the name is taken in this scope, or names a
        /// table of the model where the engine does not allow that.
        /// </summary>
        public bool AddVariable(TOM.Model model, DaxVariable variable, bool allowTableNamedVariables, ref string error)
        {
            if (variable == null) return false;
            if (Variables.ContainsKey(variable.Name)) { error = $"The variable '{variable.Name}' is declared more than once."; return false; }
            if (!allowTableNamedVariables && model?.Tables.Any(t => t.Name.Equals(variable.Name, StringComparison.OrdinalIgnoreCase)) == true)
            { error = $"The variable '{variable.Name}' has the name of a table."; return false; }
            Variables[variable.Name] = variable;
            return true;
        }
    }

    /// <summary>A variable: a VAR declaration, or a parameter of a user-defined function.</summary>
    public class DaxVariable
    {
        public DaxVariable(string name, DaxBaseNode declaringNode) { Name = name; DeclaringNode = declaringNode; }
        public virtual string Name { get; }
        /// <summary>The node that declares the variable (a VAR declaration, a parameter definition).</summary>
        public virtual DaxBaseNode DeclaringNode { get; }
        /// <summary>The expression whose value the variable holds.</summary>
        public virtual DaxBaseNode Expression => (DeclaringNode as VariableDeclarationNode)?.Expression;
        public virtual DaxResult Result => Expression?.Result ?? DeclaringNode?.Result;
        public override string ToString() => Name;
    }

    /// <summary>A parameter of a user-defined function, as a variable its body can reference.</summary>
    public abstract class UdfParamAbstract : DaxVariable
    {
        protected UdfParamAbstract(string name, DaxBaseNode declaringNode) : base(name, declaringNode) { }
        /// <summary>EXPR and ...REF parameters take the argument's expression, evaluated where it is used.</summary>
        public abstract bool PassByRef { get; }
    }
}

namespace Dax.Analyzer.Parser
{
    using System.Collections.Generic;
    using System.Linq;
    using TOM = Microsoft.AnalysisServices.Tabular;

    /// <summary>What a filter-only result does: remove filters (ALLEXCEPT) or change relationships (USERELATIONSHIP, CROSSFILTER).</summary>
    public enum ResultFilterType { None, Allexcept, Userelationship, Crossfilter, KeepFilters }

    public enum DaxResultKind { Unknown, Scalar, Table }

    /// <summary>What an expression evaluates to: a scalar of a type, or a table with its columns.</summary>
    public class DaxResult
    {
        public DaxResultKind Kind { get; }
        public TOM.DataType DataType { get; }
        public List<DaxColumn> Columns { get; } = new List<DaxColumn>();
        /// <summary>The function that made the table, when a function call did.</summary>
        public DaxFunction FactoryFunction { get; internal set; }
        /// <summary>What a filter-only function (ALLEXCEPT, USERELATIONSHIP, ...) does instead of giving values.</summary>
        public ResultFilterType FilterType { get; internal set; }

        private DaxResult(DaxResultKind kind, TOM.DataType dataType) { Kind = kind; DataType = dataType; }

        public static DaxResult Unknown { get; } = new DaxResult(DaxResultKind.Unknown, TOM.DataType.Unknown);
        public static DaxResult Scalar(TOM.DataType dataType) => new DaxResult(DaxResultKind.Scalar, dataType);
        public static DaxResult Table(IEnumerable<DaxColumn> columns, DaxFunction factory = DaxFunction.UNKNOWN)
        {
            var r = new DaxResult(DaxResultKind.Table, TOM.DataType.Unknown) { FactoryFunction = factory };
            r.FilterType = factory switch { DaxFunction.ALLEXCEPT => ResultFilterType.Allexcept, DaxFunction.USERELATIONSHIP => ResultFilterType.Userelationship, DaxFunction.CROSSFILTER => ResultFilterType.Crossfilter, DaxFunction.KEEPFILTERS => ResultFilterType.KeepFilters, _ => ResultFilterType.None };
            r.Columns.AddRange(columns.Where(c => c != null));
            return r;
        }

        public bool IsTable => Kind == DaxResultKind.Table;
        /// <summary>A table result, which a filter argument (CALCULATE, FILTER...) may take.</summary>
        public bool IsFilter() => IsTable;
        /// <summary>The model tables the result's columns come from.</summary>
        public IReadOnlyList<TOM.Table> LineageTables => Columns.Select(c => c.Table).Where(t => t != null).Distinct().ToList();
        public bool IsScalar => Kind == DaxResultKind.Scalar;
        public bool HasLineage => Columns.Any(c => c.HasLineage);
        /// <summary>A table of this result's columns followed by the other's (as a cross join of the two).</summary>
        public DaxResult Append(DaxResult other) => Table(Columns.Concat(other?.Columns ?? new List<DaxColumn>()).Distinct().ToList(), FactoryFunction);

        /// <summary>Table results made from model objects.</summary>
        public static class TableFactory
        {
            public static DaxResult Table(TOM.Table table) => DaxResult.Table(table.Columns.Where(c => c.Type != TOM.ColumnType.RowNumber).Select(c => new DaxColumn(c)));
            public static DaxResult Table(DaxResult result) => DaxResult.Table(result?.Columns ?? new List<DaxColumn>(), result?.FactoryFunction ?? DaxFunction.UNKNOWN);
            public static DaxResult Columns(IEnumerable<TOM.Column> columns) => DaxResult.Table(columns.Select(c => new DaxColumn(c)));
        }

        public override string ToString() => IsTable ? "TABLE(" + string.Join(", ", Columns) + ")" : Kind == DaxResultKind.Scalar ? DataType.ToString() : "?";
    }

}
