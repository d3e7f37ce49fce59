/*
 * Classifies tables by partition source type and storage mode, for both raw TOM tables and wrapper
 * tables. The wrapper overloads delegate to their MetadataObject or resolve partition modes
 * through GetMode.
 */
using System.Linq;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    static class TableExtension
    {
        public static TOM.PartitionSourceType GetSourceType(this TOM.Table table)
            => table.Partitions.FirstOrDefault()?.SourceType ?? TOM.PartitionSourceType.None;
        public static bool IsNonImported(this TOM.Table table)
        {
            var type = table.GetSourceType();
            return type == TOM.PartitionSourceType.Calculated ||
                   type == TOM.PartitionSourceType.CalculationGroup ||
                   type == TOM.PartitionSourceType.Entity;
        }

        public static bool IsCalculated(this TOM.Table table)
            => table.GetSourceType() == TOM.PartitionSourceType.Calculated;

        public static bool IsQueryTable(this TOM.Table table)
        {
            var type = table.GetSourceType();
            // A table with no partitions still counts as a query table when it has a refresh
            // policy.
            return type == TOM.PartitionSourceType.M ||
                   type == TOM.PartitionSourceType.Query ||
                   type == TOM.PartitionSourceType.PolicyRange ||
                   (type == TOM.PartitionSourceType.None && table.RefreshPolicy != null);
        }

        public static bool IsQueryTable(this Table table)
            => table.MetadataObject.IsQueryTable();

        public static bool IsDirectLakeTable(this Table table)
            => table.MetadataObject.IsDirectLakeTable();

        /// <summary>
        /// Partition modes left at Default resolve to the model's default mode before the
        /// comparison, and a single DirectLake partition is enough.
        /// </summary>
        public static bool IsDirectLakeTable(this TOM.Table table)
            => table.Partitions.Any(p => p.GetMode() == TOM.ModeType.DirectLake);

        public static bool IsDirectQueryTable(this Table table)
            => table.Partitions.Any(p =>
            {
                var mode = p.GetMode();
                // Dual partitions count as DirectQuery here, and they also count as Import in
                // HasImportPartitions.
                return mode == ModeType.DirectQuery || mode == ModeType.Dual;
            });

        public static bool HasImportPartitions(this Table table)
        {
            // Non-query tables, such as calculated or entity tables, return false before any
            // partition mode is checked.
            if (!table.MetadataObject.IsQueryTable()) return false;
            return table.Partitions.Any(p =>
            {
                var mode = p.GetMode();
                return mode == ModeType.Import || mode == ModeType.Dual;
            });
        }
    }
}
