/*
 * The state a DAX Optimizer navigation view binds to. It holds settable selections for account,
 * region, workspace, model and model version, each with a read-only list of choices, plus the
 * workspace's contracts. It also exposes read-only values for connection status, user name, error
 * text, version data and recommendations, with changes reported through INotifyPropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace WelriTia.Shared.ViewModels.DaxOptimizer;

internal interface IDaxOptimizerNavigationViewModel : INotifyPropertyChanged
{
    public Account Account { get; set; }
    public IReadOnlyList<Account> AccountItems { get; }

    public Region Region { get; set; }
    public IReadOnlyList<Region> RegionItems { get; }

    public Workspace Workspace { get; set; }
    public IReadOnlyList<Workspace> WorkspaceItems { get; }
    public IReadOnlyList<Contract> ContractItems { get; }

    public WorkspaceModel Model { get; set; }
    public IReadOnlyList<WorkspaceModel> ModelItems { get; }

    public WorkspaceModelVersion ModelVersion { get; set; }
    public IReadOnlyList<WorkspaceModelVersion> ModelVersionItems { get; }

    public ServiceStatus ServiceStatus { get; }
    public string Username { get; }
    public string ConnectionErrorMessage { get; }
    /// <summary>
    /// Nullable, unlike ServiceStatus, so a version can have no status at all.
    /// </summary>
    public VersionStatus? VersionStatus { get; }
    public VersionData Data { get; }
    public IReadOnlyList<Recommendation> Recommendations { get; }
}
