/*
 * Analysis state of a model version, including downloading, failure and internal error.
 */
namespace WelriTia.Shared.ViewModels.DaxOptimizer;

internal enum VersionStatus
{
    AnalysisInProgress,
    Downloading,
    Analyzed,
    NotYetAnalyzed,
    Failed,
    InternalError
}
