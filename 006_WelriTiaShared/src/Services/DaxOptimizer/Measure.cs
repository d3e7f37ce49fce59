/*
 * Record of one measure's optimization figures. It adds issue counts, executions, reference counts
 * and the measure's expression to the shared base fields.
 */
namespace WelriTia.Shared.Services.DaxOptimizer;

record Measure(
    string MeasureName,
    int Issues,
    double Relevance,
    double CpuOptimization,
    double CpuCost,
    double CpuWeight,
    double RamOptimization,
    double RamCost,
    double RamWeight,
    double Executions,
    int DirectReferences,
    int IndirectReferences,
    MeasureExpression MeasureExpression
) : OptimizationItem(MeasureName, Relevance, CpuOptimization, CpuCost, CpuWeight, RamOptimization, RamCost, RamWeight)
{
    /// <summary>
    /// Sum of the CPU and RAM weights, so weights of 0.3 and 0.2 give 0.5.
    /// </summary>
    public double IssuesWeight => CpuWeight + RamWeight;
}
