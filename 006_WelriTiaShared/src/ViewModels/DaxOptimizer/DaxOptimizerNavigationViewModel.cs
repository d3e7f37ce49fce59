/*
 * Holds the navigation state for the DAX optimizer view: the chosen region, account, workspace,
 * model and model version, the lists each is picked from, the loaded version data and the stored
 * recommendations. Each settable property goes through SetValue, which raises PropertyChanged
 * through this class's OnPropertyChanged override. Between SuspendPropertyChanged and
 * ResumePropertyChanged, that override only collects property names, and the outermost resume
 * replays each collected name once. The issue counts walk every recommendation in the loaded
 * analysis. They classify each one by fingerprint against the recommendations lookup and the
 * current model version.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Contracts;

namespace WelriTia.Shared.ViewModels.DaxOptimizer;

internal class DaxOptimizerNavigationViewModel : NotifyPropertyChangedBase, IDaxOptimizerNavigationViewModel
{
    /// <summary>
    /// Collects names raised while suspended. Because it is a set, a property changed many times in
    /// one suspension is announced only once, and a null name from a whole-object refresh is kept
    /// like any other.
    /// </summary>
    private readonly HashSet<string> changedProperties = new();
    private Account account;
    private IReadOnlyList<Account> accountItems = ImmutableList<Account>.Empty;
    private string connectionErrorMessage;
    private IReadOnlyList<Contract> contractItems = ImmutableList<Contract>.Empty;
    private VersionData data;
    private WorkspaceModel model;
    private IReadOnlyList<WorkspaceModel> modelItems = ImmutableList<WorkspaceModel>.Empty;
    private WorkspaceModelVersion modelVersion;
    private IReadOnlyList<WorkspaceModelVersion> modelVersionItems = ImmutableList<WorkspaceModelVersion>.Empty;
    /// <summary>
    /// Nesting depth of SuspendPropertyChanged calls; notifications are deferred while it is above
    /// zero.
    /// </summary>
    private int propertyChangedSuspensions;
    /// <summary>
    /// Fingerprint-to-recommendation lookup built by the Recommendations setter and read by IsOpen,
    /// IsFixed and IsIgnored; those throw if it is null.
    /// </summary>
    private Dictionary<string, Recommendation> recommendationsByFingerprint;
    private IReadOnlyList<Recommendation> recommendations = ImmutableList<Recommendation>.Empty;
    private Region region;
    private IReadOnlyList<Region> regionItems = ImmutableList<Region>.Empty;
    private ServiceStatus serviceStatus;
    private VersionStatus? versionStatus;
    private Workspace workspace;
    private IReadOnlyList<Workspace> workspaceItems = ImmutableList<Workspace>.Empty;

    /// <summary>
    /// True only while ResumePropertyChanged replays deferred names, so handlers can tell a batch
    /// replay from a live change.
    /// </summary>
    public bool FiringPropertyChangedBatch { get; private set; }

    /// <summary>
    /// Computed on every read with no change notification of its own; a null-name notification such
    /// as RaiseAnyPropertyChanged covers it. Data must be set, and a null Analysis yields 0.
    /// </summary>
    public int OpenIssues =>
        Data.Analysis?.ObjectAnalyses
            .SelectMany(oa => oa.RecommendationNodes)
            .SelectMany(rn => rn.Recommendations)
            .Count(r => IsOpen(r.Fingerprint)) ?? 0;

    public int FixedIssues =>
        Data.Analysis?.ObjectAnalyses
            .SelectMany(oa => oa.RecommendationNodes)
            .SelectMany(rn => rn.Recommendations)
            .Count(r => IsFixed(r.Fingerprint)) ?? 0;

    public int IgnoredIssues =>
        Data.Analysis?.ObjectAnalyses
            .SelectMany(oa => oa.RecommendationNodes)
            .SelectMany(rn => rn.Recommendations)
            .Count(r => IsIgnored(r.Fingerprint)) ?? 0;

    public string ConnectionErrorMessage
    {
        get => connectionErrorMessage;
        internal set => SetValue(ref connectionErrorMessage, value);
    }

    public Region Region
    {
        get => region;
        set => SetValue(ref region, value);
    }

    public IReadOnlyList<Region> RegionItems
    {
        get => regionItems;
        internal set => SetValue(ref regionItems, value);
    }

    public ServiceStatus ServiceStatus
    {
        get => serviceStatus;
        internal set => SetValue(ref serviceStatus, value);
    }

    /// <summary>
    /// Reads through Account, so Account must be non-null. It raises no notification when Account
    /// changes.
    /// </summary>
    public string Username => Account.UserName;

    public Account Account
    {
        get => account;
        set => SetValue(ref account, value);
    }

    public IReadOnlyList<Account> AccountItems
    {
        get => accountItems;
        internal set => SetValue(ref accountItems, value);
    }

    public IReadOnlyList<Contract> ContractItems
    {
        get => contractItems;
        internal set => SetValue(ref contractItems, value);
    }

    public Workspace Workspace
    {
        get => workspace;
        set => SetValue(ref workspace, value);
    }

    public IReadOnlyList<Workspace> WorkspaceItems
    {
        get => workspaceItems;
        internal set => SetValue(ref workspaceItems, value);
    }

    public WorkspaceModel Model
    {
        get => model;
        set => SetValue(ref model, value);
    }

    public IReadOnlyList<WorkspaceModel> ModelItems
    {
        get => modelItems;
        internal set => SetValue(ref modelItems, value);
    }

    public WorkspaceModelVersion ModelVersion
    {
        get => modelVersion;
        set => SetValue(ref modelVersion, value);
    }

    public IReadOnlyList<WorkspaceModelVersion> ModelVersionItems
    {
        get => modelVersionItems;
        internal set => SetValue(ref modelVersionItems, value);
    }

    public VersionData Data
    {
        get => data;
        set => SetValue(ref data, value);
    }

    public VersionStatus? VersionStatus
    {
        get => versionStatus;
        set => SetValue(ref versionStatus, value);
    }

    public IReadOnlyList<Recommendation> Recommendations
    {
        get => recommendations;
        internal set
        {
            // The lookup is rebuilt before SetValue raises the change, so listeners count from the
            // new list, and even when SetValue sees no change; duplicate fingerprints make
            // ToDictionary throw.
            recommendationsByFingerprint = value?.ToDictionary(r => r.Fingerprint) ?? null;
            SetValue(ref recommendations, value);
        }
    }

    /// <summary>
    /// A null property name is the INotifyPropertyChanged convention for all properties changed;
    /// while suspended it is deferred like any other name.
    /// </summary>
    public void RaiseAnyPropertyChanged()
    {
        OnPropertyChanged(null);
    }

    /// <summary>
    /// While suspended, the name is only recorded; ResumePropertyChanged raises it later.
    /// </summary>
    protected override void OnPropertyChanged(string propertyName)
    {
        if (propertyChangedSuspensions > 0)
        {
            changedProperties.Add(propertyName);
            return;
        }

        base.OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// Fields are written directly so no per-field event fires; a single null-name notification
    /// then refreshes every binding. ServiceStatus returns to NotConnected rather than its default
    /// value.
    /// </summary>
    internal void Reset()
    {
        connectionErrorMessage = null;

        account = null;
        accountItems = ImmutableList<Account>.Empty;
        region = null;
        regionItems = ImmutableList<Region>.Empty;

        workspace = null;
        workspaceItems = ImmutableList<Workspace>.Empty;
        contractItems = ImmutableList<Contract>.Empty;
        model = null;
        modelItems = ImmutableList<WorkspaceModel>.Empty;
        modelVersion = null;
        modelVersionItems = ImmutableList<WorkspaceModelVersion>.Empty;

        data = null;
        versionStatus = null;
        recommendations = ImmutableList<Recommendation>.Empty;
        serviceStatus = Shared.ViewModels.DaxOptimizer.ServiceStatus.NotConnected;

        OnPropertyChanged(null);
    }

    public void SuspendPropertyChanged()
    {
        propertyChangedSuspensions++;
    }

    public void ResumePropertyChanged()
    {
        // Calls nest. With two suspends, the first resume leaves the count at 1 and fires nothing;
        // only the one that reaches 0 flushes.
        propertyChangedSuspensions--;

        if (propertyChangedSuspensions == 0 && changedProperties.Count > 0)
        {
            FiringPropertyChangedBatch = true;
            // The set is copied and cleared before replay, so a handler that suspends again and
            // changes properties adds to a fresh set instead of the one being iterated. Replay
            // order is whatever the HashSet enumerates.
            var changed = changedProperties.ToList();
            changedProperties.Clear();
            foreach (var propertyName in changed)
            {
                // Calls the base directly so the replayed names are raised instead of being
                // recorded again.
                base.OnPropertyChanged(propertyName);
            }
            FiringPropertyChangedBatch = false;
        }
    }

    /// <summary>
    /// A recommendation with no stored record counts as open. A stored record is open if it is not
    /// ignored and is either not fixed or was fixed in another VPAX. For example, FixedVpaxId A
    /// with ModelVersion.VpaxId B is open, while with VpaxId A it is not.
    /// </summary>
    private bool IsOpen(string fingerprint) => !recommendationsByFingerprint.TryGetValue(fingerprint, out var r) ||
                                               ((!r.IsFixed || r.FixedVpaxId != ModelVersion.VpaxId) && !r.IsIgnored);

    private bool IsIgnored(string fingerprint) =>
        recommendationsByFingerprint.TryGetValue(fingerprint, out var r) && r.IsIgnored;

    /// <summary>
    /// Fixed counts only when the fix belongs to the current ModelVersion's VPAX. IsIgnored is not
    /// checked here, so a record that is both fixed and ignored counts in FixedIssues and
    /// IgnoredIssues alike.
    /// </summary>
    private bool IsFixed(string fingerprint) => recommendationsByFingerprint.TryGetValue(fingerprint, out var r) &&
                                                r is { IsFixed: true, FixedVpaxId: var fixedVpaxId } &&
                                                fixedVpaxId == ModelVersion.VpaxId;
}
