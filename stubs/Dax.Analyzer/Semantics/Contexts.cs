// Stands in for the Dax.Analyzer library: what a DAX expression evaluates to (DaxResult, DaxColumn)
// and the context it evaluates in (filter and row contexts, context transitions, variable scopes).
using System;
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Ast;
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
        public string DaxObjectFullName => string.IsNullOrEmpty(TableName) ? $"[{Name}]" : $"'{TableName.Replace("'", "''")}'[{Name.Replace("]", "]]")}]";
        public override string ToString() => DaxObjectFullName;
        public override bool Equals(object obj) => obj is DaxColumn c && (TomColumn != null ? ReferenceEquals(TomColumn, c.TomColumn) : c.TomColumn == null && string.Equals(TableName, c.TableName, StringComparison.OrdinalIgnoreCase) && string.Equals(Name, c.Name, StringComparison.OrdinalIgnoreCase));
        public override int GetHashCode() => TomColumn != null ? System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(TomColumn) : StringComparer.OrdinalIgnoreCase.GetHashCode(Name ?? "");
    }

    public enum DaxResultKind { Unknown, Scalar, Table }

    /// <summary>What an expression evaluates to: a scalar of a type, or a table with its columns.</summary>
    public class DaxResult
    {
        public DaxResultKind Kind { get; }
        public TOM.DataType DataType { get; }
        public List<DaxColumn> Columns { get; } = new List<DaxColumn>();
        /// <summary>The function that made the table, when a function call did.</summary>
        public DaxFunction TableFactory { get; internal set; }

        private DaxResult(DaxResultKind kind, TOM.DataType dataType) { Kind = kind; DataType = dataType; }

        public static DaxResult Unknown { get; } = new DaxResult(DaxResultKind.Unknown, TOM.DataType.Unknown);
        public static DaxResult Scalar(TOM.DataType dataType) => new DaxResult(DaxResultKind.Scalar, dataType);
        public static DaxResult Table(IEnumerable<DaxColumn> columns, DaxFunction factory = DaxFunction.UNKNOWN)
        {
            var r = new DaxResult(DaxResultKind.Table, TOM.DataType.Unknown) { TableFactory = factory };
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
        public override string ToString() => IsTable ? "TABLE(" + string.Join(", ", Columns) + ")" : Kind == DaxResultKind.Scalar ? DataType.ToString() : "?";
    }

    /// <summary>A filter or row context, or a context transition, that applies to a node.</summary>
    public abstract class AbstractContext
    {
        /// <summary>The node that creates the context (the iterator, CALCULATE, the measure reference).</summary>
        public DaxBaseNode SourceNode { get; internal set; }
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
        /// <summary>Orders the filters by the position of their text.</summary>
        public void SortFilters() => Filters.Sort((a, b) => (a.Filter?.FromChar ?? 0).CompareTo(b.Filter?.FromChar ?? 0));
        public override string ToString() => "Filter(" + string.Join(", ", FilteredColumns) + ")";
    }

    /// <summary>The row an iterator is at: the columns of the table it iterates.</summary>
    public class RowContext : AbstractContext
    {
        public RowContext(DaxBaseNode source, IEnumerable<DaxColumn> columns) { SourceNode = source; Columns.AddRange(columns); }
        public List<DaxColumn> Columns { get; } = new List<DaxColumn>();
        public IEnumerable<TOM.Table> Tables => Columns.Select(c => c.Table).Where(t => t != null).Distinct();
        /// <summary>The table the context iterates, seen through its columns.</summary>
        public RowContext Iterator => this;
        public static RowContext CreateFor(DaxBaseNode source, DaxResult table) => new RowContext(source, table?.Columns ?? Enumerable.Empty<DaxColumn>());
        public override string ToString() => "Row(" + string.Join(", ", Columns) + ")";
    }

    /// <summary>Where a measure reference or CALCULATE turns the row contexts into filters.</summary>
    public class ContextTransition : AbstractContext
    {
        public ContextTransition(DaxBaseNode source, IEnumerable<RowContext> rowContexts) { SourceNode = source; RowContexts.AddRange(rowContexts); }
        public List<RowContext> RowContexts { get; } = new List<RowContext>();
        public override string ToString() => "Transition";
    }

    /// <summary>The contexts, outermost first, that a node evaluates in.</summary>
    public class EvaluationContext : IEnumerable<AbstractContext>
    {
        public EvaluationContext() { }
        public EvaluationContext(IEnumerable<AbstractContext> contexts) { LocalContexts.AddRange(contexts); }

        public List<AbstractContext> LocalContexts { get; } = new List<AbstractContext>();
        public int LocalContextsCount => LocalContexts.Count;

        /// <summary>The row contexts not yet turned into filters by a later context transition.</summary>
        public IEnumerable<RowContext> ActiveRowContexts
        {
            get
            {
                int last = LocalContexts.FindLastIndex(c => c is ContextTransition);
                return LocalContexts.Skip(last + 1).OfType<RowContext>();
            }
        }
        public IEnumerable<RowContext> GetActiveRowContexts() => ActiveRowContexts;
        public bool HasActiveRowContext => ActiveRowContexts.Any();
        public FilterContext GetFilterContext() => LocalContexts.OfType<FilterContext>().LastOrDefault();
        public IEnumerable<DaxColumn> GetRelatedColumns() => ActiveRowContexts.SelectMany(r => r.Columns);
        public IEnumerable<TOM.Table> GetRelatedTables() => ActiveRowContexts.SelectMany(r => r.Tables).Distinct();

        internal EvaluationContext With(AbstractContext context)
        {
            var e = new EvaluationContext(LocalContexts);
            e.LocalContexts.Add(context);
            return e;
        }

        public IEnumerator<AbstractContext> GetEnumerator() => LocalContexts.GetEnumerator();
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
        public VariableScope Parent { get; }
        public Dictionary<string, VariableDeclarationNode> Variables { get; } = new Dictionary<string, VariableDeclarationNode>(StringComparer.OrdinalIgnoreCase);
        public VariableDeclarationNode Find(string name) => Variables.TryGetValue(name, out var v) ? v : Parent?.Find(name);
        public IEnumerable<VariableDeclarationNode> GetVariables() => Variables.Values.Concat(Parent?.GetVariables() ?? Enumerable.Empty<VariableDeclarationNode>());
    }
}
