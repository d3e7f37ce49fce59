/*
 * Pairs a column reference with its span, sending position queries to the span and table, column
 * and SQL text to the reference.
 */
namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

internal readonly record struct ColumnReferenceWithSpan
{
    public ColumnReference Reference { get; }

    public ColumnReferenceSpan Span { get; }

    public string TableName => Reference.Table;

    public string ColumnName => Reference.Column;

    /// <summary>
    /// A null or empty table means unqualified, so a bare column name gives false.
    /// </summary>
    public bool IsQualified => !string.IsNullOrEmpty(Reference.Table);

    public int Start => Span.Start;

    public int Length => Span.Length;

    public int End => Span.End;

    private ColumnReferenceWithSpan(ColumnReference reference, ColumnReferenceSpan span)
    {
        Reference = reference;
        Span = span;
    }

    /// <summary>
    /// Negative start or length throws ArgumentOutOfRangeException from the span constructor.
    /// </summary>
    public ColumnReferenceWithSpan(ColumnReference reference, int start, int length)
        : this(reference, new ColumnReferenceSpan(start, length))
    {
    }

    public bool Contains(int position)
    {
        return Span.Contains(position);
    }

    public string ToSql()
    {
        return Reference.ToSql();
    }
}
