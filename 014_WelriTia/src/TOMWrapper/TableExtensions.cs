using Microsoft.AnalysisServices.Tabular;
using System.Linq;

namespace WelriTia.TOMWrapper
{
    static class TableExtensions
    {
        public static bool CanRefresh(this Table table, RefreshType type)
        {
            // Tables that have been removed obviously cannot be refreshed
            if (table.IsRemoved) return false;

            // Tables where all partitions are in DirectQuery mode cannot be refreshed
            // Note: This is not exactly correct in models with composite models, where the refresh type might
            // actually be valid on the host, but the refresh operation will be essentially ignored for DirectQuery partitions...
            if (table.Partitions.All(p => p.GetMode() == ModeType.DirectQuery)) return false;

            // A table with no partitions already stops at the check above, because All is true on
            // an empty set. Add is never allowed at table scope.
            if (type == RefreshType.Add) return false;

            if (type == RefreshType.Defragment)
            {
                // If there are any refreshable partitions, we'll allow defragmentation at table scope.
                return table.Partitions.Any(p => p.IsRefreshable());
            }

            // Calculate and ClearValues pass for any table that got this far, including calculated
            // and calculation group tables.
            if (type == RefreshType.Calculate) return true;
            if (type == RefreshType.ClearValues) return true;

            // No calculations, calculated table or calculation group tables, which are not natively supported in the command:
            if (table is CalculatedTable || table is CalculationGroupTable) return false;

            // Anything else, we'll rely on the partition-level support (if at least one partition supports it, we will allow refresh at the table level)
            return table.Partitions.Any(p => p.CanRefresh(type));
        }
    }
}
