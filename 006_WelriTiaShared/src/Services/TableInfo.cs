/*
 * Holds the outcome of reading one table's source schema: either the reported columns and any
 * duplicate source column names, or an error message with a flag for whether it was handled.
 */
using System;
using System.Collections.Generic;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services;

internal class TableInfo
{
#pragma warning disable RCS1163
    /// <summary>
    /// Gets the exact source columns reported by the data provider and duplicate names in first-occurrence order.
    /// </summary>
    public TableInfo(Table table, List<ColumnInfo> columns, IReadOnlyList<string> duplicateSourceColumns = null)
    {
        Table = table;
        Columns = columns;
        // A null argument becomes an empty list, so readers never need a null check.
        DuplicateSourceColumns = duplicateSourceColumns ?? Array.Empty<string>();
    }

    /// <summary>
    /// Chains with an empty column list, so Columns is never null for error results.
    /// </summary>
    public TableInfo(Table table, string errorMessage, bool errorHandled = false)
        : this(table, [])
    {
        HasError = true;
        ErrorMessage = errorMessage;
        ErrorHandled = errorHandled;
    }
#pragma warning restore RCS1163

    public Table Table { get; }
    public IReadOnlyList<ColumnInfo> Columns { get; }
    public IReadOnlyList<string> DuplicateSourceColumns { get; }

    public bool HasError { get; }
    public string? ErrorMessage { get; }
    public bool ErrorHandled { get; }
}
