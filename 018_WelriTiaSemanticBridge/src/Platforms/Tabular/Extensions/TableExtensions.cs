using WelriTia.TOMWrapper;

namespace WelriTia.SemanticBridge.Platforms.Tabular.Extensions;

/// <summary>
/// The TOMWrapper core has no Table.DataColumns yet; this gives a table's data columns until it
/// has (an instance member of that name takes precedence over this one).
/// </summary>
internal static class TableExtensions
{
    extension(Table table)
    {
        public IEnumerable<DataColumn> DataColumns => table.Columns.OfType<DataColumn>();
    }
}
