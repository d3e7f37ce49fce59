/*
 * Record with a name, table, issue count and OptimizationItem-like figures, but it does not derive
 * from OptimizationItem.
 */
namespace WelriTia.Shared.Services.DaxOptimizer;

record Rls(
    string Name,
    string TableName,
    int Issues,
    double Relevance,
    double CpuOptimization,
    double CpuCost,
    double CpuWeight,
    double RamOptimization,
    double RamCost,
    double RamWeight
)
{
    /// <summary>
    /// Adds the CPU and RAM weights, the same way as Measure.IssuesWeight.
    /// </summary>
    public double IssuesWeight => CpuWeight + RamWeight;
}
