/*
 * Describes the result columns of an inner DAX expression for a debug item. A scalar result has a
 * single value column. An enumeration result also records its source column count and a row-count
 * column name. A shared Invalid instance marks a result that cannot be used.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dax.Analyzer.Syntax;

namespace Dax.Debugger;

internal class InnerDaxInfo
{
    public ImmutableArray<DaxExpression> Columns { get; }
    public int SourceColumnCount { get; }
    public bool IsScalar { get; }
    public bool IsValid { get; }
    public DebugItem Item { get; }
    public string ValueColumnName { get; }
    public string RowCountColumnName { get; }

    /// <summary>
    /// Called only for Invalid, so every property other than IsValid keeps its default value.
    /// </summary>
    private InnerDaxInfo()
    {
        IsValid = false;
    }

    public InnerDaxInfo(DebugItem item, ImmutableArray<DaxExpression> enumerationParts, int columnCount, string valuesRef,
        string countRef)
    {
        Item = item;
        Columns = enumerationParts;
        IsScalar = false;
        SourceColumnCount = columnCount;
        IsValid = true;
        ValueColumnName = valuesRef;
        RowCountColumnName = countRef;
    }

    public InnerDaxInfo(DebugItem item, ImmutableArray<DaxExpression> columns, string valueColumnName)
    {
        Item = item;
        Columns = columns;
        IsScalar = true;
        IsValid = true;
        ValueColumnName = valueColumnName;
    }

    public IList<string> GetColumnNames()
    {
        var names = new List<string>();
        names.Add(ValueColumnName);

        // Scalar results never set a row-count name, so they yield only the value column.
        if (!string.IsNullOrEmpty(RowCountColumnName))
            names.Add(RowCountColumnName);

        return names;
    }

    public static DaxExpression Row(IEnumerable<InnerDaxInfo> items)
    {
        // Joins the columns of every item, in order, into one ROW call.
        return DebugSyntax.Call(Dax.Analyzer.DaxFunction.Row, items.SelectMany(i => i.Columns));
    }

    public static InnerDaxInfo Invalid { get; } = new InnerDaxInfo();
}
