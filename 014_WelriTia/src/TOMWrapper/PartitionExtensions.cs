using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    static class PartitionExtensions
    {
        /// <summary>
        /// Delegates to the TOM overload so that Default is resolved in one place.
        /// </summary>
        public static ModeType GetMode(this Partition partition)
            => GetMode(partition.MetadataObject);

        public static Microsoft.AnalysisServices.Tabular.ModeType GetMode(this Microsoft.AnalysisServices.Tabular.Partition partition)
        {
            // Default resolves to the model's default mode; a partition with no model falls back
            // to Import.
            if (partition.Mode == Microsoft.AnalysisServices.Tabular.ModeType.Default)
                return partition.Model?.DefaultMode ?? Microsoft.AnalysisServices.Tabular.ModeType.Import;
            return partition.Mode;
        }

        public static bool CanRefresh(this Partition partition, RefreshType type)
        {
            // Partitions that have been removed obviously cannot be refreshed
            if (partition.IsRemoved) return false;

            // Verify that the mode of the partition supports refresh
            if (partition.GetMode() == ModeType.DirectQuery) return false;

            // Only calculation refresh type is supported for calculated partitions
            if (type == RefreshType.Defragment) return false;
            // Calculate depends only on the source type; DirectQuery partitions have already been
            // excluded above.
            if (type == RefreshType.Calculate) return partition.SourceType == PartitionSourceType.Calculated || partition.SourceType == PartitionSourceType.CalculationGroup;
            if (partition.SourceType == PartitionSourceType.Calculated || partition.SourceType == PartitionSourceType.CalculationGroup) return false;

            // All other partitions except for DirectLake partitions support refreshing any refresh type
            if (type == RefreshType.Add) return partition.IsRefreshable() && partition.GetMode() != ModeType.DirectLake;

            // Otherwise, we can refresh this partition if it is refreshable
            return partition.IsRefreshable();
        }

        /// <summary>
        /// Import, Dual and DirectLake are refreshable; DirectQuery and every other mode are not.
        /// </summary>
        public static bool IsRefreshable(this Partition partition) => partition.GetMode().IsRefreshable();

        static bool IsRefreshable(this ModeType mode) => mode switch
        {
            ModeType.Import => true,
            ModeType.Dual => true,
            ModeType.DirectLake => true,
            _ => false,
        };
    }
}
