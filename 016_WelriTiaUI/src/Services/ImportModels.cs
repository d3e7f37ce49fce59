/*
 * Defines the nodes of a browsable source tree (data source, catalog, schema, and table or view),
 * each deriving from Node, which fixes a read-only display Name at construction.
 */
using System;
using WelriTia.Shared.Services;
using DataObject = WelriTia.Shared.Services.DataObject;

namespace WelriTia.UI.Services;

public enum PartitionType
{
    Sql,
    M
}

public enum SourceObjectType
{
    Table,
    View
}

public abstract class Node(string name)
{
    public string Name { get; } = name;
}

class DataSourceNode : Node
{
    public DataSourceNode(VirtualDataSource dataSource) : base(dataSource.Name)
    {
        DataSource = dataSource;
    }

    public VirtualDataSource DataSource { get; set; }
}

class CatalogNode : Node
{
    /// <summary>
    /// An unnamed catalog is displayed as "(Default)", while Catalog keeps the original object.
    /// </summary>
    public CatalogNode(DataCatalog catalog) : base(string.IsNullOrEmpty(catalog.Name) ? "(Default)" : catalog.Name)
    {
        Catalog = catalog;
    }

    public DataCatalog Catalog { get; }
}

class SourceSchemaNode : Node
{
    public SourceSchemaNode(string schema) : base(schema)
    {
        // This constructor is empty because the base class already initializes the necessary properties.
    }

    public SourceObjectNode[] SourceObjectNodes { get; set; }
}

class SourceObjectNode : Node
{
    public SourceObjectNode(DataObject dataObject, SourceObjectType type = SourceObjectType.Table) : base(dataObject.Name)
    {
        DataObject = dataObject;
        Type = type;
    }

    /// <summary>
    /// Read from the data object's catalog, so it can be empty even where the catalog node shows
    /// "(Default)".
    /// </summary>
    public string CatalogName => DataObject.Catalog.Name;
    public DataObject DataObject { get; }

    /// <summary>
    /// The data object's identifier quoted with double quotes, recomputed on each read.
    /// </summary>
    public string Key => SqlHelper.QuoteIdentifier(IdentifierQuoting.DoubleQuote, DataObject);

    public string Schema => DataObject.Schema;
    public SourceObjectType Type { get; set; }
}
