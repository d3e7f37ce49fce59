/*
 * Abstract base record holding a name, a relevance value, and CPU and RAM optimization, cost and
 * weight figures.
 */
namespace WelriTia.Shared.Services.DaxOptimizer;

abstract record OptimizationItem(
    string Name,
    double Relevance,
    double CpuOptimization,
    double CpuCost,
    double CpuWeight,
    double RamOptimization,
    double RamCost,
    double RamWeight
);
