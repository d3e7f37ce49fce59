/*
 * Declares records describing contracts, workspaces, models, model versions and recommendations,
 * plus a helper that decides whether a navigation view model counts as connected.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace WelriTia.Shared.ViewModels.DaxOptimizer;

internal record Contract(string ContractId, string Name, string PlanType, bool Active, int? SlotCount);
internal record Workspace(string WorkspaceId, string Name, string Description, bool ReadOnly, bool MyWorkspace);
internal record WorkspaceModel(string ModelId, string Name, string Description, Contract Contract);
internal record WorkspaceModelVersion(string VpaxId, string Name, string Description, string FileName, DateTime CreatedOn);
internal record Recommendation(string ETag, string Fingerprint, bool IsFixed, bool IsIgnored, string FixedVpaxId)
{
    /// <summary>
    /// Redeclaring these positional members as settable properties, initialized from the
    /// constructor arguments, lets fix and ignore state change after creation, and they still take
    /// part in value equality.
    /// </summary>
    public bool IsFixed { get; set; } = IsFixed;
    public bool IsIgnored { get; set; } = IsIgnored;
    public string FixedVpaxId { get; set; } = FixedVpaxId;
}

internal static class DaxOptimizerNavigationViewModelExtensions
{
    public static bool IsConnected(this IDaxOptimizerNavigationViewModel viewModel)
    {
        // Loading counts as connected as well as Succeeded; every other status returns false.
        return viewModel.ServiceStatus == ServiceStatus.Succeeded || viewModel.ServiceStatus == ServiceStatus.Loading;
    }
}
