/*
 * Immutable description of an object inside a catalog: its schema, name and type text, all fixed
 * at construction.
 */
using System;

namespace WelriTia.Shared.Services;

internal class DataObject(DataCatalog catalog, string schema, string name, string type)
{
    /// <summary>
    /// Shortcut for a table with no schema: Schema becomes an empty string and Type the text
    /// "Table".
    /// </summary>
    public DataObject(DataCatalog catalog, string name)
        : this(catalog, string.Empty, name, "Table")
    { }

    public DataCatalog Catalog { get; } = catalog;
    public string Schema { get; } = schema;
    public string Name { get; } = name;
    public string Type { get; } = type;
}
