using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.Shared.ModelDiff;

/// <summary>
/// Tells a calculated table or calculation group table from a plain one by its partitions, as the
/// comparer does for JSON: only a table with exactly one partition of that source type counts.
/// </summary>
internal static class CalculatedTableHelper
{
    public static bool IsCalculatedTable(Table table) => HasSingleSource(table, PartitionSourceType.Calculated);

    public static bool IsCalculationGroup(Table table) => HasSingleSource(table, PartitionSourceType.CalculationGroup);

    private static bool HasSingleSource(Table table, PartitionSourceType type) =>
        table.Partitions.Count == 1 && table.Partitions[0].SourceType == type;
}
