// Stands in for the Dax.Analyzer library: the document a piece of DAX text belongs to (a query, or
// an expression property of a model object), which the nodes parsed from it point back to.
namespace Dax.Analyzer
{
    public enum DaxSourceKind
    {
        /// <summary>A query the user wrote.</summary>
        Query,
        /// <summary>An expression property of a model object (Owner, Property), read from the model.</summary>
        Implicit,
        /// <summary>An expression with no owner.</summary>
        Expression,
    }

    public sealed class DaxSource
    {
        public DaxSource(DaxSourceKind kind, string text, object owner, DaxProperty property)
        {
            Kind = kind; Text = text ?? ""; Owner = owner; Property = property;
        }
        public DaxSourceKind Kind { get; }
        public string Text { get; }
        /// <summary>The model object whose property holds the text (null for a query).</summary>
        public object Owner { get; }
        public DaxProperty Property { get; }
        public override string ToString() => Kind == DaxSourceKind.Implicit ? $"{Owner}.{Property}" : Kind.ToString();
    }
}

namespace Dax.Analyzer
{
    /// <summary>
    /// A group-by column of a query that adds subtotals (ROLLUPADDISSUBTOTAL): the column, the name
    /// of the result column that tells its total rows, and the group it is toggled with.
    /// </summary>
    public sealed class RollupColumn
    {
        public RollupColumn(Microsoft.AnalysisServices.Tabular.Column column, string isTotalColumnName, int groupIndex = -1)
        {
            Column = column; IsTotalColumnName = isTotalColumnName; GroupIndex = groupIndex;
        }
        public Microsoft.AnalysisServices.Tabular.Column Column { get; }
        public string IsTotalColumnName { get; }
        public int GroupIndex { get; }
    }
}
