/*
 * Connection progress to the optimizer service, from not connected to succeeded or failed.
 */
namespace WelriTia.Shared.ViewModels.DaxOptimizer;

internal enum ServiceStatus
{
    NotConnected,
    Connecting,
    Loading,
    Failed,
    Succeeded
}
