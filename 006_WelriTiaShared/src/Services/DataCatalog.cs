/*
 * Immutable named catalog whose kind defaults to Database when the caller gives none.
 */
using System;

namespace WelriTia.Shared.Services;

internal class DataCatalog(string name, DataCatalogType type = DataCatalogType.Database)
{
    public DataCatalogType Type { get; } = type;
    public string Name { get; } = name;
}
