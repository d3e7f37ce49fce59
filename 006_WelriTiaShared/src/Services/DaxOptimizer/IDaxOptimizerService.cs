/*
 * Contract for a DAX Optimizer service. It connects, optionally reauthenticating or preferring an
 * account, and it refreshes. It uploads either a new model under a contract or a new version of an
 * existing workspace model, and it starts analysis of the current version. It also matches the
 * service's items back to objects in the open model.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.ViewModels.DaxOptimizer;
using WelriTia.TOMWrapper;
using Workspace = WelriTia.Shared.ViewModels.DaxOptimizer.Workspace;

namespace WelriTia.Shared.Services.DaxOptimizer;

internal interface IDaxOptimizerService
{
    IDaxOptimizerNavigationViewModel NavigationViewModel { get; }
    Exception LastException { get; }

    bool CanUpload { get; }
    bool ObfuscationDictionaryNeeded { get; }
    bool IsObfuscated { get; }

    Task ConnectAsync(bool reauthenticate = false, string preferredAccountId = null, CancellationToken cancellationToken = default);
    Task RefreshAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Each overload maps an optimizer item to its counterpart in the current model: a Measure to a
    /// TOMWrapper Measure, an Rls entry to a TablePermission, and a CalcItem to a CalculationItem.
    /// </summary>
    WelriTia.TOMWrapper.Measure FindInCurrentModel(Measure measure);
    TablePermission FindInCurrentModel(Rls rls);
    CalculationItem FindInCurrentModel(CalcItem calcItem);

    Task UploadNewModelAsync(Workspace workspace, Contract contract, string newModelName, bool obfuscate, CancellationToken cancellationToken = default);
    Task UploadNewVersionAsync(Workspace workspace, WorkspaceModel model, CancellationToken cancellationToken = default);
    Task AnalyzeCurrentModelVersionAsync(CancellationToken cancellationToken = default);

    bool LoadObfuscationDictionary(string path);
    string Deobfuscate(string obfuscated);

    Task UpdateMeasureIssueAsync(MeasureIssue issue, CancellationToken cancellationToken = default);
}
