using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Dax.Metadata;
using Dax.Model.Extractor;
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Licensing;
using Dax.Optimizer.Client.Licensing.Api;
using Dax.Optimizer.Client.Runtime;
using Dax.Optimizer.Client.Runtime.Api;
using Dax.Optimizer.Contracts;
using Dax.Vpax.Obfuscator;
using Dax.Vpax.Obfuscator.Common;
using static Dax.Vpax.Tools.VpaxTools;
using WelriTia.Shared.Services.VertiPaqAnalyzer;
using WelriTia.Shared.ViewModels.DaxOptimizer;
using WelriTia.Utils;
using WelriTia.TOMWrapper;
using WelriTia.Shared.Localization;
using VirtualMembership = Dax.Optimizer.Client.Runtime.Api.VirtualMembership;
using Contract = WelriTia.Shared.ViewModels.DaxOptimizer.Contract;
using Region = WelriTia.Shared.ViewModels.DaxOptimizer.Region;
using Workspace = WelriTia.Shared.ViewModels.DaxOptimizer.Workspace;
using WorkspaceModel = WelriTia.Shared.ViewModels.DaxOptimizer.WorkspaceModel;

namespace WelriTia.Shared.Services.DaxOptimizer {
    /// <summary>
    /// Holds one licensing client and one runtime client built from the same settings object; the
    /// runtime client keeps the current environment connection and impersonation state that every
    /// later runtime call depends on.
    /// </summary>
    internal class DaxOptimizerService : IDaxOptimizerService {
        /// <summary>
        /// Milliseconds between job status requests while an analysis runs, so one request every
        /// five seconds.
        /// </summary>
        private const int PollingDelay = 5000;
        /// <summary>
        /// A workspace whose Owner equals this value, compared case-sensitively, gets true as the
        /// fourth Workspace constructor argument.
        /// </summary>
        private const string DaxOptimizerSamplesOwner = "daxoptimizersamples";

        private readonly DaxOptimizerLicensingClient licensingClient;
        private readonly IModelHandlerProvider modelHandlerProvider;
        private readonly DaxOptimizerNavigationViewModel navigationViewModel;
        private readonly IPolicies policies;
        private readonly IPreferencesProvider preferencesProvider;
        private readonly DaxOptimizerRuntimeClient runtimeClient;
        private readonly DaxOptimizerClientSettings settings;
        private readonly ITelemetry telemetry;
        private readonly IVertiPaqAnalyzerService vertiPaqAnalyzerService;
        private readonly IDaxOptimizerEnvironment environment;
        private readonly ISimpleMessageDialogService messageDialogs;

        private readonly Dictionary<string, ObfuscationDictionary> obfuscationDictionaryCache =
            new Dictionary<string, ObfuscationDictionary>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Filled by ConnectAsyncCore; RefreshAsync and LoadEnvironmentAsync read it, so a
        /// successful connect must come first.
        /// </summary>
        private ICollection<Dax.Optimizer.Client.Licensing.Api.Environment> availableEnvironments;
        /// <summary>
        /// The signed-in licensing account, built with false in the slot that managed accounts fill
        /// with true; LoadEnvironmentAsync puts it first in AccountItems.
        /// </summary>
        private ViewModels.DaxOptimizer.Account baseAccount;

        public DaxOptimizerService(
            IModelHandlerProvider modelHandlerProvider,
            IVertiPaqAnalyzerService vertiPaqAnalyzerService,
            IPreferencesProvider preferencesProvider,
            IPolicies policies,
            ITelemetry telemetry,
            IFeatureSwitchService featureSwitchService,
            ISimpleMessageDialogService messageDialogs) {
            environment = DaxOptimizerEnvironment.Default;
            this.modelHandlerProvider = modelHandlerProvider;
            this.vertiPaqAnalyzerService = vertiPaqAnalyzerService;
            this.preferencesProvider = preferencesProvider;
            this.policies = policies;
            this.telemetry = telemetry;
            this.messageDialogs = messageDialogs;

            // Both clients receive this one settings object, so the authentication choice below
            // applies to both of them.
            settings = DaxOptimizerClientSettings.CreateUserSettings();
            settings.UseSystemBrowserForAuthentication = false;
            licensingClient = new DaxOptimizerLicensingClient(settings);
            runtimeClient = new DaxOptimizerRuntimeClient(settings);

            navigationViewModel = new DaxOptimizerNavigationViewModel();
            // Every selection change made through the view model flows into the reload cascade in
            // NavigationViewModel_PropertyChanged.
            navigationViewModel.PropertyChanged += NavigationViewModel_PropertyChanged;

            // New analyzer stats or a model load or unload change what CanUpload reports, so all
            // view-model properties are announced again.
            this.vertiPaqAnalyzerService.VertiPaqAnalyzerUpdate += (_, _) =>
                navigationViewModel.RaiseAnyPropertyChanged();
            this.modelHandlerProvider.ModelLoaded += (_, _) => navigationViewModel.RaiseAnyPropertyChanged();
            this.modelHandlerProvider.ModelUnloaded += (_, _) => navigationViewModel.RaiseAnyPropertyChanged();
        }

        public IDaxOptimizerNavigationViewModel NavigationViewModel => navigationViewModel;

        /// <summary>
        /// Upload needs: policy allowing it, a Succeeded service status, a selected workspace that
        /// is not ReadOnly, at least one contract, and a model handler that is either connected or
        /// backed by collected analyzer stats. Without any model handler the answer is false even
        /// when stats exist.
        /// </summary>
        public bool CanUpload {
            get {
                if (policies.DisableDaxOptimizerUpload) return false;
                if (navigationViewModel.ServiceStatus != ServiceStatus.Succeeded) return false;
                if (navigationViewModel.Workspace == null || navigationViewModel.Workspace.ReadOnly) return false;
                if (navigationViewModel.ContractItems.Count == 0) return false;
                if (modelHandlerProvider.ModelHandler is { } handler &&
                    (handler.IsConnected() || vertiPaqAnalyzerService.DaxModel != null)) return true;

                return false;
            }
        }

        /// <summary>
        /// Starts a job only for a complete workspace, model and version selection whose status is
        /// NotYetAnalyzed; in every other case it returns without doing anything.
        /// </summary>
        public async Task AnalyzeCurrentModelVersionAsync(CancellationToken cancellationToken = default) {
            var currentWorkspace = navigationViewModel.Workspace;
            var currentModel = navigationViewModel.Model;
            var currentModelVersion = navigationViewModel.ModelVersion;
            if (currentWorkspace == null || currentModel == null || currentModelVersion == null) return;
            if (navigationViewModel.VersionStatus != VersionStatus.NotYetAnalyzed) return;

            await AnalyzeModelVersionAsync(currentWorkspace, currentModel, currentModelVersion, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Written by LoadModelVersionDataAsync, which clears it on entry, so it reflects only the
        /// most recent version load.
        /// </summary>
        public Exception LastException { get; private set; }

        /// <summary>
        /// Reloads the selected region's environment, or the first environment from the licensing
        /// service when no region is selected.
        /// </summary>
        public async Task RefreshAsync(CancellationToken cancellationToken) {
            await LoadEnvironmentAsync(
                    navigationViewModel.Region?.EnvironmentId ?? availableEnvironments.First().Id,
                    cancellationToken: cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Telemetry wrapper recording the call as a user action; the work happens in
        /// ConnectAsyncCore.
        /// </summary>
        public Task ConnectAsync(bool reauthenticate = false, string? preferredAccountId = null, CancellationToken cancellationToken = default) {
            return telemetry.TrackUserActionAsync("DaxOptimizerService:ConnectAsync",
                ct => ConnectAsyncCore(reauthenticate, preferredAccountId, ct), cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Searches measures in every table by name, ignoring case; the first match wins when names
        /// repeat. Returns null when no model handler exists or nothing matches.
        /// </summary>
        public WelriTia.TOMWrapper.Measure FindInCurrentModel(Measure measure) {
            if (modelHandlerProvider.ModelHandler is not { } modelHandler) return null;

            return modelHandler.Model.AllMeasures.FirstOrDefault(m => m.Name.EqualsI(measure.Name));
        }

        /// <summary>
        /// Finds the role by the RLS entry's name, then the table permission by its table name;
        /// null when either lookup misses or no model is loaded.
        /// </summary>
        public WelriTia.TOMWrapper.TablePermission FindInCurrentModel(Rls rls) {
            if (modelHandlerProvider.ModelHandler is not { } modelHandler) return null;

            var role = modelHandler.Model.Roles.FindByName(rls.Name);
            return role?.TablePermissions.FindByName(rls.TableName);
        }

        /// <summary>
        /// Returns null when the table is absent or is not a calculation group table, since only
        /// those carry calculation items.
        /// </summary>
        public WelriTia.TOMWrapper.CalculationItem FindInCurrentModel(CalcItem calcItem) {
            if (modelHandlerProvider.ModelHandler is not { } modelHandler) return null;

            if (modelHandler.Model.Tables.FindByName(calcItem.TableName) is not CalculationGroupTable calcTable) {
                return null;
            }

            return calcTable.CalculationItems.FindByName(calcItem.Name);
        }

        /// <summary>
        /// Applies a user-chosen dictionary file to the shown version. Returns true when nothing is
        /// shown, or when the file's id equals the model's dictionary id; returns false for a
        /// missing file, an unreadable file or a different id.
        /// </summary>
        public bool LoadObfuscationDictionary(string path) {
            if (navigationViewModel.Data == null) return true;

            if (File.Exists(path)) {
                try {
                    var dict = ObfuscationDictionary.ReadFrom(path);
                    // The id check keeps a dictionary made for another upload from being applied
                    // to this model.
                    if (dict.Id == navigationViewModel.Data.Model.ObfuscatorDictionaryId) {
                        CacheObfuscationDictionary(dict);
                        navigationViewModel.Data = TryDeobfuscateVersionData(navigationViewModel.Data.FileName,
                            navigationViewModel.Data.Model, navigationViewModel.Data.Analysis, deobfuscateModel: true);
                        ObfuscationDictionaryNeeded = false;
                        return true;
                    }
                }
                catch {
                    // Best effort, i.e. invalid dictionary file
                }
            }

            return false;
        }

        public bool ObfuscationDictionaryNeeded { get; private set; }

        /// <summary>
        /// Telemetry wrapper; the upload itself runs in UploadNewModelAsyncCore.
        /// </summary>
        public Task UploadNewModelAsync(Workspace workspace, Contract contract, string newModelName, bool obfuscate,
            CancellationToken cancellationToken = default) {
            return telemetry.TrackUserActionAsync("DaxOptimizerService:UploadNewModelAsyncCore",
                ct => UploadNewModelAsyncCore(workspace, contract, newModelName, obfuscate, ct),
                cancellationToken: cancellationToken);
        }

        public Task UploadNewVersionAsync(Workspace workspace, WorkspaceModel model,
            CancellationToken cancellationToken = default) {
            return telemetry.TrackUserActionAsync("DaxOptimizerService:UploadNewVersionAsync",
                ct => UploadNewVersionAsyncCore(workspace, model, ct),
                cancellationToken: cancellationToken);
        }

        /// <summary>
        /// True whenever the shown model carries a dictionary id, whether or not that dictionary is
        /// available locally.
        /// </summary>
        public bool IsObfuscated => navigationViewModel.Data?.Model is not null && !string.IsNullOrEmpty(navigationViewModel.Data.Model.ObfuscatorDictionaryId);

        public string Deobfuscate(string obfuscated) {
            var obfuscationDictionaryId = navigationViewModel.Data?.Model?.ObfuscatorDictionaryId;
            if (string.IsNullOrEmpty(obfuscationDictionaryId)) {
                return obfuscated;
            }

            var obfuscationDictionary = ResolveObfuscationDictionary(obfuscationDictionaryId);
            if (obfuscationDictionary != null &&
                obfuscationDictionary.GetTextDictionary().TryGetValue(obfuscated, out var origName)) {
                return origName.Value;
            }

            return obfuscated;
        }

        /// <summary>
        /// Syncs one issue's Fixed and Ignored flags with the server. A null ETag means no server
        /// record yet, so one is created. With an ETag and neither flag set, the record is deleted.
        /// Otherwise it is updated. Example: an issue holding an ETag is set to Fixed false and
        /// Ignored false, so the record is deleted and its ETag cleared; marking it Ignored later
        /// creates it again.
        /// </summary>
        public async Task UpdateMeasureIssueAsync(MeasureIssue issue, CancellationToken cancellationToken = default) {
            var recommendation = issue.Recommendation;

            if (recommendation.ETag == null) {
                // FixedVpaxId is sent only while the issue is marked fixed.
                var request = new CreateRecommendationRequest {
                    Fingerprint = recommendation.Fingerprint,
                    FixedVpaxId = issue.Fixed ? recommendation.FixedVpaxId : null,
                    IsFixed = issue.Fixed,
                    IsIgnored = issue.Ignored
                };

                var vm = await runtimeClient.Recommendation.CreateRecommendationAsync(
                        recommendation.WorkspaceId,
                        recommendation.WorkspaceModelId,
                        request,
                        cancellationToken)
                    .ConfigureAwait(false);

                // Keeping the returned ETag sends the next change for this issue down the update
                // or delete branch.
                issue.Recommendation.ETag = vm.ETag;

                // A new immutable list is assigned rather than the old one mutated, so the view
                // model's setter sees a change.
                navigationViewModel.Recommendations =
                    navigationViewModel.Recommendations.Append(vm.ToClientRecommendation()).ToImmutableList();
            }
            else {
                if (!issue.Fixed && !issue.Ignored) {
                    var request = new DeleteRecommendationRequest {
                        ETag = recommendation.ETag,
                        Fingerprint = recommendation.Fingerprint
                    };
                    await runtimeClient.Recommendation.DeleteRecommendationAsync(
                            recommendation.WorkspaceId,
                            recommendation.WorkspaceModelId,
                            request,
                            cancellationToken)
                        .ConfigureAwait(false);

                    issue.Recommendation.ETag = null;

                    // Removes every entry whose fingerprint matches, not just the first one.
                    navigationViewModel.Recommendations = navigationViewModel.Recommendations
                        .Where(r => r.Fingerprint != recommendation.Fingerprint)
                        .ToImmutableList();
                }
                else {
                    var request = new UpdateRecommendationRequest {
                        ETag = recommendation.ETag,
                        Fingerprint = recommendation.Fingerprint,
                        FixedVpaxId = issue.Fixed ? recommendation.FixedVpaxId : null,
                        IsFixed = issue.Fixed,
                        IsIgnored = issue.Ignored
                    };
                    var vm = await runtimeClient.Recommendation.UpdateRecommendationAsync(
                            recommendation.WorkspaceId,
                            recommendation.WorkspaceModelId,
                            request,
                            cancellationToken)
                        .ConfigureAwait(false);

                    var resultRec = vm.ToClientRecommendation();

                    issue.Recommendation.ETag = resultRec.ETag;

                    // Swaps in the server's version in place, keeping list order; entries with
                    // other fingerprints are untouched.
                    navigationViewModel.Recommendations = navigationViewModel.Recommendations
                        .Select(r => r.Fingerprint == recommendation.Fingerprint ? resultRec : r)
                        .ToImmutableList();
                }
            }
        }

        /// <summary>
        /// Changes raised while the view model fires a batch are ignored, so announcing every
        /// property again does not start reloads. Each selection reloads what depends on it:
        /// account reconnects, region reloads the environment, workspace reloads models, model
        /// reloads versions, and version downloads its data.
        /// </summary>
        private async void NavigationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (navigationViewModel.FiringPropertyChangedBatch) return;

            switch (e.PropertyName) {
                case "Account":
                    // The chosen account's id is passed as preferred so LoadEnvironmentAsync
                    // selects it again and applies its impersonation key.
                    await ConnectAsync(reauthenticate: false, preferredAccountId: NavigationViewModel.Account.AccountId);
                    break;

                case "Region":
                    await LoadEnvironmentAsync(NavigationViewModel.Region.EnvironmentId);
                    break;

                case "Workspace":
                    await LoadModelsAsync(NavigationViewModel.Workspace);
                    break;

                case "Model":
                    await LoadModelVersionsAsync(NavigationViewModel.Workspace, NavigationViewModel.Model);
                    break;

                case "ModelVersion": {
                    // Downloading is shown until the job and VPAX arrive;
                    // LoadModelVersionDataAsync then replaces it with the job's real status.
                    navigationViewModel.VersionStatus = VersionStatus.Downloading;
                    navigationViewModel.Data =
                        await LoadModelVersionDataAsync(NavigationViewModel.Workspace, NavigationViewModel.Model,
                            NavigationViewModel.ModelVersion);
                    // Set to Succeeded even when the data load failed; that failure is reported
                    // through VersionStatus InternalError and LastException instead.
                    navigationViewModel.ServiceStatus = ServiceStatus.Succeeded;
                    break;
                }
            }
        }

        /// <summary>
        /// Requests the job status every PollingDelay while the status stays AnalysisInProgress. It
        /// stops when the status changes, the token is cancelled, the selection becomes incomplete,
        /// or the user picks another version. Once Analyzed, it rebuilds Data with the new
        /// analysis.
        /// </summary>
        private async Task PollModelVersionStatusAsync(CancellationToken cancellationToken = default) {
            while (navigationViewModel.VersionStatus == VersionStatus.AnalysisInProgress &&
                   !cancellationToken.IsCancellationRequested) {
                // Task.Delay throws when the token is cancelled during the wait, ending the loop
                // with a cancelled task.
                await Task.Delay(PollingDelay, cancellationToken);

                // Another path may have changed the status during the delay, so it is checked
                // again before any request.
                if (navigationViewModel.VersionStatus != VersionStatus.AnalysisInProgress ||
                    cancellationToken.IsCancellationRequested) return;

                var currentWorkspace = navigationViewModel.Workspace;
                var currentModel = navigationViewModel.Model;
                var currentVersion = navigationViewModel.ModelVersion;
                var currentData = navigationViewModel.Data;
                if (currentWorkspace == null || currentModel == null || currentVersion == null || currentData == null)
                    return;

                var job = await runtimeClient.GetJobAsync(
                    currentWorkspace.WorkspaceId,
                    currentModel.ModelId,
                    currentVersion.VpaxId,
                    cancellationToken);

                // The selection may have changed while the job request was pending.
                if (navigationViewModel.ModelVersion?.VpaxId != currentVersion.VpaxId) return;

                // Any status other than AnalysisInProgress ends the loop at the next condition
                // check.
                navigationViewModel.VersionStatus = job.Status;

                if (navigationViewModel.VersionStatus == VersionStatus.Analyzed) {
                    navigationViewModel.Data = TryDeobfuscateVersionData(currentVersion.FileName, currentData.Model, job.Analysis, deobfuscateModel: false);
                    return;
                }
            }
        }

        /// <summary>
        /// Creates the server job, then reloads the version data; that reload reads the new job
        /// status and starts polling while the job is in progress.
        /// </summary>
        public async Task AnalyzeModelVersionAsync(Workspace workspace, WorkspaceModel model, WorkspaceModelVersion version, CancellationToken cancellationToken = default) {
            await runtimeClient.Job.CreateJobAsync(workspace.WorkspaceId, model.ModelId, version.VpaxId, cancellationToken);
            navigationViewModel.Data = await LoadModelVersionDataAsync(workspace, model, version, cancellationToken);
        }

        /// <summary>
        /// Fetches the job and the VPAX concurrently. It returns null for an incomplete selection
        /// and leaves VersionStatus untouched in that case. On any failure it records
        /// LastException, sends telemetry, sets InternalError and returns null, so callers never
        /// see the exception.
        /// </summary>
        private async Task<VersionData> LoadModelVersionDataAsync(Workspace workspace, WorkspaceModel model,
            WorkspaceModelVersion version, CancellationToken cancellationToken = default) {
            LastException = null;

            if (workspace == null || model == null || version == null) return null;

            try {
                var getJobTask = runtimeClient.GetJobAsync(workspace.WorkspaceId, model.ModelId, version.VpaxId,
                    cancellationToken);
                var getVpaxTask =
                    runtimeClient.GetVpaxAsync(workspace.WorkspaceId, model.ModelId, version.VpaxId, cancellationToken);
                await Task.WhenAll(getJobTask, getVpaxTask)
                    .ConfigureAwait(false);

                // The status is published before names are restored so the view reflects the job
                // state first.
                navigationViewModel.VersionStatus = getJobTask.Result.Status;

                if (navigationViewModel.VersionStatus is VersionStatus.AnalysisInProgress or VersionStatus.Downloading) {
                    // Polling is started without awaiting and without the caller's token; it ends
                    // on its own once the status changes or the selection moves.
                    _ = PollModelVersionStatusAsync();
                }

                return TryDeobfuscateVersionData(version.FileName, getVpaxTask.Result.DaxModel, getJobTask.Result.Analysis, deobfuscateModel: true);
            }
            catch (Exception e) {
                LastException = e;
                telemetry.TrackException(e, "DaxOptimizerService:LoadModelVersionDataAsync", new Dictionary<string, string> { { "VersionStatus", navigationViewModel.VersionStatus?.ToString() } });
                navigationViewModel.VersionStatus = VersionStatus.InternalError;
                return null;
            }
        }

        private VersionData TryDeobfuscateVersionData(string fileName, Dax.Metadata.Model model, ModelAnalysis analysis, bool deobfuscateModel) {
            if (!string.IsNullOrEmpty(model.ObfuscatorDictionaryId)) {
                var obfuscationDictionary = ResolveObfuscationDictionary(model.ObfuscatorDictionaryId);
                if (obfuscationDictionary != null) {
                    var obfuscator = new VpaxObfuscator();
                    if (deobfuscateModel) {
                        obfuscator.Deobfuscate(model, obfuscationDictionary);
                    }

                    if (analysis != null) {
                        obfuscator.Deobfuscate(analysis, obfuscationDictionary);
                    }
                }
            }
            else {
                ObfuscationDictionaryNeeded = false;
            }

            return new VersionData(fileName, model, new VpaSummary(model), analysis);
        }

        private async Task<VpaxContent> GetAndDeobfuscateVpaxAsync(string workspaceId, string modelId, string vpaxId, CancellationToken cancellationToken) {
            var result = await runtimeClient.GetVpaxAsync(workspaceId, modelId, vpaxId, cancellationToken);
            if (!string.IsNullOrEmpty(result.DaxModel.ObfuscatorDictionaryId)) {
                var obfuscationDictionary = ResolveObfuscationDictionary(result.DaxModel.ObfuscatorDictionaryId);
                if (obfuscationDictionary != null) {
                    var obfuscator = new VpaxObfuscator();
                    obfuscator.Deobfuscate(result.DaxModel, obfuscationDictionary);
                }
            }
            return result;
        }

        /// <summary>
        /// Full connect: resets the view model, optionally drops both clients' sessions, connects
        /// licensing, checks the account, loads contracts and environments together, builds
        /// regions, then loads the first region. Notifications stay suspended throughout and resume
        /// in finally.
        /// </summary>
        private async Task ConnectAsyncCore(bool reauthenticate = false, string? preferredAccountId = null, CancellationToken cancellationToken = default) {
            navigationViewModel.Reset();

            if (reauthenticate) {
                // Disconnecting both clients first forces a new sign-in when reauthentication is
                // requested.
                await licensingClient.DisconnectAsync().ConfigureAwait(false);
                await runtimeClient.DisconnectAsync().ConfigureAwait(false);
            }

            navigationViewModel.ServiceStatus = ServiceStatus.Connecting;

            navigationViewModel.SuspendPropertyChanged();

            try {
                await licensingClient.ConnectAsync(environment, cancellationToken)
                    .ConfigureAwait(false);

                var accountVm = await licensingClient.Account.GetAccountAsync(cancellationToken)
                    .ConfigureAwait(false);
                // An unverified account ends the connect with a localized message, which the catch
                // below shows as ConnectionErrorMessage.
                if (accountVm.Status == AccountStatus.Unverified) {
                    throw new DaxOptimizerException(string.Format(
                        Localization.Strings.DaxOptimizerAccountRegistrationIncomplete,
                        "https://links.example/dax-optimizer",
                        "app.daxoptimizer.com"));
                }

                // The numeric id is turned into a string so it compares with the string ids of
                // managed accounts and with preferredAccountId.
                baseAccount = new ViewModels.DaxOptimizer.Account(accountVm.Id.ToString(), accountVm.Username, false);

                var getContractsTask = licensingClient.Account.GetContractsAsync(cancellationToken);
                var getEnvironmentsTask = licensingClient.Environment.GetEnvironmentsAsync(cancellationToken);
                await Task.WhenAll(getContractsTask, getEnvironmentsTask).ConfigureAwait(false);

                availableEnvironments = getEnvironmentsTask.Result.ToImmutableList();

                // Only environments with at least one contract become regions, each carrying the
                // id of its first matching contract. Example: environments A and B with contracts
                // only in B yield a single region, B.
                navigationViewModel.RegionItems = availableEnvironments
                    .Where(e => getContractsTask.Result.Any(c => c.EnvironmentId == e.Id))
                    .Select(e => new Region(
                        e.Id,
                        e.DisplayName,
                        getContractsTask.Result.FirstOrDefault(c => c.EnvironmentId == e.Id)?.Id ?? Guid.Empty)).ToImmutableList();

                // With no regions this is null, and the load falls back to the first environment;
                // an empty environment list makes First throw, which the catch below reports.
                navigationViewModel.Region = navigationViewModel.RegionItems.FirstOrDefault();
                await LoadEnvironmentAsync(
                        navigationViewModel.Region?.EnvironmentId ?? availableEnvironments.First().Id,
                        preferredAccountId,
                        cancellationToken)
                    .ConfigureAwait(false);

                // LoadEnvironmentAsync catches its own errors and sets Failed, so this check keeps
                // that result from being overwritten.
                if (navigationViewModel.ServiceStatus != ServiceStatus.Failed) {
                    navigationViewModel.ServiceStatus = ServiceStatus.Succeeded;
                }
            }
            catch (Exception e) {
                // Uses the helper's title and detail when the exception carries them, else the
                // plain message.
                navigationViewModel.ConnectionErrorMessage = DaxOptimizerExceptionHelper.HasDetails(e, out var details) ? $"{details.Title}: {details.Detail}" : e.Message;
                telemetry.TrackException(e, "DaxOptimizerService:ConnectAsync", new Dictionary<string, string> { { "ConnectionErrorMessage", navigationViewModel.ConnectionErrorMessage } });
                navigationViewModel.ServiceStatus = ServiceStatus.Failed;
            }
            finally {
                navigationViewModel.ResumePropertyChanged();
            }
        }

        /// <summary>
        /// Loads the workspace's models, keeps the previous model selected when it is still
        /// present, otherwise takes the first, then loads that model's versions.
        /// </summary>
        private async Task LoadModelsAsync(Workspace workspace, CancellationToken cancellationToken = default) {
            navigationViewModel.ServiceStatus = ServiceStatus.Loading;
            navigationViewModel.SuspendPropertyChanged();

            try {
                // Captured before ClearModels sets Model to null.
                string currentModel = navigationViewModel.Model?.ModelId;
                // Clearing first means a failed fetch leaves empty lists rather than models from
                // another workspace.
                ClearModels();

                var models = await runtimeClient.GetModelsAsync(workspace.WorkspaceId, cancellationToken)
                    .ConfigureAwait(false);

                // Each model is linked to its contract by id from ContractItems, or to null when
                // that contract is not listed.
                navigationViewModel.ModelItems = models.Select(m => new WorkspaceModel(m.Id, m.Name, m.Description,
                    navigationViewModel.ContractItems.FirstOrDefault(c => c.ContractId == m.ContractId))).ToImmutableList();

                navigationViewModel.Model = navigationViewModel.ModelItems.FirstOrDefault(m => m.ModelId == currentModel)
                                            ?? navigationViewModel.ModelItems.FirstOrDefault();

                // Called directly because notifications are suspended here, so setting Model above
                // does not trigger the version load.
                await LoadModelVersionsAsync(workspace, navigationViewModel.Model, cancellationToken).ConfigureAwait(false);

                navigationViewModel.ServiceStatus = ServiceStatus.Succeeded;
            }
            catch (Exception e) {
                navigationViewModel.ConnectionErrorMessage = DaxOptimizerExceptionHelper.HasDetails(e, out var details) ? $"{details.Title}: {details.Detail}" : e.Message;
                telemetry.TrackException(e, "DaxOptimizerService:LoadModelsAsync", new Dictionary<string, string> { { "ConnectionErrorMessage", navigationViewModel.ConnectionErrorMessage } });
                navigationViewModel.ServiceStatus = ServiceStatus.Failed;
            }
            finally {
                navigationViewModel.ResumePropertyChanged();
            }
        }

        private void ClearModels() {
            navigationViewModel.ModelItems = ImmutableList<WorkspaceModel>.Empty;
            navigationViewModel.Model = null;
            ClearModelVersions();
        }

        private void ClearModelVersions() {
            navigationViewModel.ModelVersionItems = ImmutableList<WorkspaceModelVersion>.Empty;
            navigationViewModel.ModelVersion = null;
            // Null status so no status from the previous version remains visible.
            navigationViewModel.VersionStatus = null;
        }

        /// <summary>
        /// Loads versions and recommendations for one model. The recommendations fetch starts
        /// before the versions are awaited so the two overlap. A null model only clears the version
        /// lists, and finally still resumes notifications.
        /// </summary>
        private async Task LoadModelVersionsAsync(Workspace workspace, WorkspaceModel model, CancellationToken cancellationToken = default) {
            navigationViewModel.ServiceStatus = ServiceStatus.Loading;
            navigationViewModel.SuspendPropertyChanged();

            try {
                if (model == null) {
                    ClearModelVersions();
                    return;
                }

                var getRecommendationsTask =
                    runtimeClient.GetRecommendationsAsync(workspace.WorkspaceId, model.ModelId, cancellationToken);

                var versions = await runtimeClient.GetVpaxsAsync(workspace.WorkspaceId, model.ModelId, cancellationToken)
                    .ConfigureAwait(false);

                navigationViewModel.ModelVersionItems = versions.Select(v =>
                    new WorkspaceModelVersion(v.Id, v.Name, v.Description, v.FileName, v.CreatedOn.LocalDateTime)).ToImmutableList();

                // The lambda reads ModelVersion before it is reassigned, so the previous version
                // stays selected when its VpaxId is still listed. When called through
                // LoadModelsAsync, ClearModels has already nulled it, so the first version is
                // taken.
                navigationViewModel.ModelVersion = navigationViewModel.ModelVersionItems.FirstOrDefault(m => m.VpaxId == navigationViewModel.ModelVersion?.VpaxId)
                                                 ?? navigationViewModel.ModelVersionItems.FirstOrDefault();

                navigationViewModel.ServiceStatus = ServiceStatus.Succeeded;

                // LoadModelVersionDataAsync catches its own errors, so WhenAll can fail only
                // through the recommendations fetch.
                var loadVersionDataTask = LoadModelVersionDataAsync(workspace, model, navigationViewModel.ModelVersion,
                    cancellationToken);

                await Task.WhenAll(getRecommendationsTask, loadVersionDataTask)
                    .ConfigureAwait(false);

                navigationViewModel.Recommendations = getRecommendationsTask.Result;
                navigationViewModel.Data = loadVersionDataTask.Result;

                navigationViewModel.ServiceStatus = ServiceStatus.Succeeded;
            }
            catch (Exception e) {
                navigationViewModel.ConnectionErrorMessage = DaxOptimizerExceptionHelper.HasDetails(e, out var details) ? $"{details.Title}: {details.Detail}" : e.Message;
                telemetry.TrackException(e, "DaxOptimizerService:LoadModelVersionsAsync", new Dictionary<string, string> { { "ConnectionErrorMessage", navigationViewModel.ConnectionErrorMessage } });
                navigationViewModel.ServiceStatus = ServiceStatus.Failed;
            }
            finally {
                navigationViewModel.ResumePropertyChanged();
            }
        }

        /// <summary>
        /// Connects the runtime client to the environment, lists the signed-in account's
        /// memberships, picks an account and applies impersonation, loads contracts and workspaces,
        /// selects a workspace, then loads its models. Any failure sets Failed and a
        /// ConnectionErrorMessage.
        /// </summary>
        private async Task LoadEnvironmentAsync(Guid environmentId, string preferredAccountId = null, CancellationToken cancellationToken = default) {
            navigationViewModel.ServiceStatus = ServiceStatus.Loading;
            navigationViewModel.SuspendPropertyChanged();

            try {
                // Null when no region has this environment id, which happens on the RefreshAsync
                // fallback to the first environment.
                navigationViewModel.Region = navigationViewModel.RegionItems.FirstOrDefault(r => r.EnvironmentId == environmentId);
                // First throws when the id is not among availableEnvironments; the catch below
                // reports it.
                await runtimeClient.ConnectAsync(availableEnvironments.First(e => e.Id == environmentId).ToOptimizerEnvironment(), cancellationToken).ConfigureAwait(false);
                // Drops any earlier impersonation so memberships are listed for the signed-in
                // account itself.
                runtimeClient.UndoImpersonate();
                var managedAccounts = new List<VirtualMembership>();
                try {
                    managedAccounts = await runtimeClient.GetAccountMembershipsAsync(cancellationToken).ConfigureAwait(false);
                } catch (Exception ex) {
                    // A membership failure is logged with its original exception, then replaced by
                    // the localized registration message.
                    telemetry.TrackException(ex, "DaxOptimizerService:LoadEnvironmentAsync");
                    throw new DaxOptimizerException(string.Format(
                        Localization.Strings.DaxOptimizerAccountRegistrationIncomplete,
                        "https://links.example/dax-optimizer",
                        "app.daxoptimizer.com"));
                }
                // The base account always comes first, followed by managed accounts.
                navigationViewModel.AccountItems = (managedAccounts.Select(m =>
                    new ViewModels.DaxOptimizer.Account(m.AccountId, m.AccountUsername, true))).Prepend(baseAccount)
                    .ToImmutableList();


                // Takes the preferred id when present, else the first item, which is the base
                // account. Example: preferring managed account M selects M, and its key is then
                // found by username.
                navigationViewModel.Account = navigationViewModel.AccountItems.FirstOrDefault(a => a.AccountId == preferredAccountId) ?? navigationViewModel.AccountItems.FirstOrDefault();
                if (navigationViewModel.Account.RequiresImpersonation) {
                    // The key is matched by username, not id; when none is found no impersonation
                    // is applied, and calls run as the signed-in account because of the reset
                    // above.
                    var key = managedAccounts.FirstOrDefault(v => v.AccountUsername == navigationViewModel.Account.UserName)?.ImpersonationKey;
                    if (key != null) {
                        runtimeClient.Impersonate(key);
                    }
                } else {
                    runtimeClient.UndoImpersonate();
                }
                // Started after impersonation so contracts and workspaces belong to the selected
                // account.
                var getRuntimeContractsTask = runtimeClient.GetContractsAsync(cancellationToken);
                var getWorkspacesTask = runtimeClient.GetWorkspacesAsync(cancellationToken);
                await Task.WhenAll(getRuntimeContractsTask, getWorkspacesTask).ConfigureAwait(false);

                var currentWorkspaceId = navigationViewModel.Workspace?.WorkspaceId;
                // Ordering puts MyWorkspace entries first, then those not ReadOnly; OrderBy is
                // stable, so ties keep the server's order.
                navigationViewModel.WorkspaceItems = getWorkspacesTask.Result
                    .Select(w => new Workspace(w.Id, w.Name, w.Description, w.Owner == DaxOptimizerSamplesOwner, w.Type == WorkspaceType.Standard))
                    .OrderBy(w => w.MyWorkspace ? 0 : 1)
                    .ThenBy(w => w.ReadOnly ? 1 : 0)
                    .ToImmutableList();
                // Keeps the previous workspace when it is still listed; First throws when the
                // account has no workspaces, which ends in Failed.
                navigationViewModel.Workspace = navigationViewModel.WorkspaceItems.FirstOrDefault(w => w.WorkspaceId == currentWorkspaceId) ?? navigationViewModel.WorkspaceItems.First();

                // A contract counts as active when it has no expiry or expires after the current
                // instant.
                navigationViewModel.ContractItems = getRuntimeContractsTask.Result.Select(r =>
                    new Contract(r.Id, r.Name, r.Type.ToString(), r.ExpiresOn == null || r.ExpiresOn.Value > DateTimeOffset.Now, r.SlotCount))
                    .ToImmutableList();

                // ContractItems must be filled before this call because LoadModelsAsync links each
                // model to a contract from it.
                await LoadModelsAsync(navigationViewModel.Workspace, cancellationToken);

                navigationViewModel.ServiceStatus = ServiceStatus.Succeeded;
            }
            catch (Exception e) {
                navigationViewModel.ConnectionErrorMessage = DaxOptimizerExceptionHelper.HasDetails(e, out var details) ? $"{details.Title}: {details.Detail}" : e.Message;
                telemetry.TrackException(e, "DaxOptimizerService:LoadEnvironmentAsync", new Dictionary<string, string> { { "ConnectionErrorMessage", navigationViewModel.ConnectionErrorMessage } });
                navigationViewModel.ServiceStatus = ServiceStatus.Failed;
            }
            finally {
                navigationViewModel.ResumePropertyChanged();
            }
        }


        /// <summary>
        /// Collects stats only when none exist, or when a newest upload time is given and the
        /// existing stats are not newer. Example: stats from 10:00 UTC and newest upload at 09:00
        /// skip collection; an upload at 11:00 forces a new one. Runs synchronously and returns a
        /// completed task.
        /// </summary>
        private Task CollectVertiPaqStatsIfNeededAsync(DateTimeOffset? newestVpaxFrom, CancellationToken cancellationToken) {
            // Only recollect stats if there are no existing statistics, or if they are older than the newest uploaded VPAX:
            if (vertiPaqAnalyzerService.VpaSummary != null &&
                (newestVpaxFrom == null || vertiPaqAnalyzerService.VpaSummary.ExtractionDate > newestVpaxFrom.Value.UtcDateTime)) {
                return Task.CompletedTask;
            }

            // Make sure to read row counts and table size:
            // (and make sure to read from DirectQuery/Lake and using a column batch size of 50 in Analysis Services)
            var wasReadStatsFromData = preferencesProvider.Current.VertiPaqAnalyzerReadStatsFromData;
            var wasReadStatsFromDQ = preferencesProvider.Current.VertiPaqAnalyzerReadStatsFromDQ;
            var wasDirectLakeExtractionMode = preferencesProvider.Current.VertiPaqAnalyzerDirectLakeExtractionMode;
            var wasSampleRI = preferencesProvider.Current.VertiPaqAnalyzerSampleRI;
            var wasColumnBatchSize = preferencesProvider.Current.VertiPaqAnalyzerColumnBatchSize;
            // The saved values are written back in finally, so the user's preferences return even
            // when CollectStats throws.
            try {
                preferencesProvider.Current.VertiPaqAnalyzerReadStatsFromData = true;
                preferencesProvider.Current.VertiPaqAnalyzerReadStatsFromDQ = true;
                preferencesProvider.Current.VertiPaqAnalyzerDirectLakeExtractionMode = DirectLakeExtractionMode.Full;
                preferencesProvider.Current.VertiPaqAnalyzerSampleRI = 0;
                preferencesProvider.Current.VertiPaqAnalyzerColumnBatchSize = 50;
                vertiPaqAnalyzerService.CollectStats();
            }
            finally {
                preferencesProvider.Current.VertiPaqAnalyzerReadStatsFromData = wasReadStatsFromData;
                preferencesProvider.Current.VertiPaqAnalyzerReadStatsFromDQ = wasReadStatsFromDQ;
                preferencesProvider.Current.VertiPaqAnalyzerDirectLakeExtractionMode = wasDirectLakeExtractionMode;
                preferencesProvider.Current.VertiPaqAnalyzerSampleRI = wasSampleRI;
                preferencesProvider.Current.VertiPaqAnalyzerColumnBatchSize = wasColumnBatchSize;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Clearing first keeps only the latest dictionary and lets Add succeed even when the same
        /// id was cached.
        /// </summary>
        private void CacheObfuscationDictionary(ObfuscationDictionary obfuscationDictionary) {
            obfuscationDictionaryCache.Clear();
            obfuscationDictionaryCache.Add(obfuscationDictionary.Id, obfuscationDictionary);
        }

        private ObfuscationDictionary? ResolveObfuscationDictionary(string obfuscationDictionaryId) {
            var dictionary = TryLoadObfuscationDictionary(obfuscationDictionaryId);

            ObfuscationDictionaryNeeded = dictionary == null && !string.IsNullOrEmpty(obfuscationDictionaryId);

            return dictionary;
        }

        /// <summary>
        /// Looks in the cache, then reads the file at the dictionary path; an unreadable file is
        /// ignored and yields null. A file hit replaces the cached entry.
        /// </summary>
        private ObfuscationDictionary TryLoadObfuscationDictionary(string obfuscationDictionaryId) {
            if (string.IsNullOrEmpty(obfuscationDictionaryId)) {
                return null;
            }

            if (obfuscationDictionaryCache.TryGetValue(obfuscationDictionaryId, out var cached)) {
                return cached;
            }

            var path = GetObfuscationDictionaryPath(obfuscationDictionaryId);
            if (File.Exists(path)) {
                try {
                    var dict = ObfuscationDictionary.ReadFrom(path);
                    CacheObfuscationDictionary(dict);
                    return dict;
                }
                catch {
                    // Best effort, i.e. invalid dictionary file
                }
            }

            return null;
        }

        private byte[] GetObfuscatedVpaxAndCacheDictionary(ObfuscationDictionary? baseDictionary = null) {
            var vpax = vertiPaqAnalyzerService.GetObfuscatedVpax(out var obfuscationDictionary, baseDictionary);

            var dictionaryPath = GetObfuscationDictionaryPath(obfuscationDictionary.Id);
            obfuscationDictionary.WriteTo(dictionaryPath, true, true);
            CacheObfuscationDictionary(obfuscationDictionary);
            return vpax;
        }

        /// <summary>
        /// Creates a model: the policy check throws NotSupportedException, stats are collected only
        /// if none exist, and the call returns silently when there is still no model. The model is
        /// created under the contract, moved into the chosen workspace with an ETag update, given
        /// v1, and the model list is reloaded.
        /// </summary>
        private async Task UploadNewModelAsyncCore(Workspace workspace, Contract contract, string newModelName, bool obfuscate, CancellationToken cancellationToken = default) {
            if (policies.DisableDaxOptimizerUpload) {
                throw new NotSupportedException(Strings.DaxOptimizerFileUploadDisabled);
            }

            await CollectVertiPaqStatsIfNeededAsync(null, cancellationToken).ConfigureAwait(false);
            if (vertiPaqAnalyzerService.DaxModel == null) return;

            var vpax = obfuscate ? GetObfuscatedVpaxAndCacheDictionary() : vertiPaqAnalyzerService.GetVpax();

            var request = new CreateModelRequest { Name = newModelName };
            var model = await runtimeClient.Model.CreateModelAsync(contract.ContractId, request, cancellationToken)
                .ConfigureAwait(false);
            // The workspace model is read to get the ETag the move request needs.
            var workspaceModel = await runtimeClient.Workspace
                .GetWorkspaceModelAsync(model.WorkspaceId, model.Id, cancellationToken)
                .ConfigureAwait(false);

            var movedModel = new UpdateWorkspaceModelRequest {
                ETag = workspaceModel.ETag,
                WorkspaceIdNew = workspace.WorkspaceId
            };

            workspaceModel = await runtimeClient.Workspace
                .UpdateWorkspaceModelAsync(model.WorkspaceId, model.Id, movedModel, cancellationToken)
                .ConfigureAwait(false);

            var createVpax = new CreateVpaxRequest {
                Name = GetVpaxName(1),
                File = vpax,
                FileName = GetVpaxFileName(newModelName, 1, obfuscate)
            };

            // Uses the workspace id returned by the move, so the VPAX lands in the chosen
            // workspace.
            await runtimeClient.Vpax.CreateVpaxAsync(workspaceModel.WorkspaceId, workspaceModel.Id, createVpax,
                cancellationToken).ConfigureAwait(false);
            await LoadModelsAsync(workspace).ConfigureAwait(false);
        }

        /// <summary>
        /// Produces v1, v2 and so on; UploadNewVersionAsyncCore probes existing names with the same
        /// pattern.
        /// </summary>
        private static string GetVpaxName(int versionNumber) {
            return $"v{versionNumber}";
        }

        private static string GetVpaxFileName(string modelName, int versionNumber, bool obfuscated) {
            return $"{FileHelper.Sanitize(modelName, false)}.{GetVpaxName(versionNumber)}.{(obfuscated ? "ovpax" : "vpax")}";
        }

        private async Task UploadNewVersionAsyncCore(Workspace workspace, WorkspaceModel model, CancellationToken cancellationToken = default) {
            if (policies.DisableDaxOptimizerUpload) {
                throw new NotSupportedException(Strings.DaxOptimizerFileUploadDisabled);
            }

            var remoteVpaxs = await runtimeClient.GetVpaxsAsync(workspace.WorkspaceId, model.ModelId, cancellationToken)
                .ConfigureAwait(false);
            var existingVpaxNames = remoteVpaxs.Select(v => v.Name).ToImmutableHashSet();

            // Finds the lowest unused number, so existing v1, v2 and v4 give v3.
            var version = 1;
            while (existingVpaxNames.Contains($"v{version}")) {
                ++version;
            }

            // With no versions the newest time is null, so stats are collected only when none
            // exist.
            await CollectVertiPaqStatsIfNeededAsync(remoteVpaxs.Count > 0 ? remoteVpaxs.Max(v => v.CreatedOn) : null, cancellationToken).ConfigureAwait(false);
            if (vertiPaqAnalyzerService.DaxModel == null) return;

            var currentDaxModel = vertiPaqAnalyzerService.DaxModel;

            Dax.Metadata.Model compatibilityDaxModel;
            // Reference model: the shown version's data when it belongs to this workspace and
            // model, else the newest remote VPAX downloaded, else the local model itself, which
            // makes the version check below compare equal versions.
            if (navigationViewModel.Data?.Model is { } currentModelVersionDaxModel &&
                navigationViewModel.Workspace?.WorkspaceId == workspace.WorkspaceId &&
                navigationViewModel.Model?.ModelId == model.ModelId) {
                compatibilityDaxModel = currentModelVersionDaxModel;
            }
            else if (remoteVpaxs.Count > 0) {
                var newestRemoteVpax = remoteVpaxs.OrderByDescending(v => v.CreatedOn).First();
                var remoteVpax = await runtimeClient
                    .GetVpaxAsync(workspace.WorkspaceId, model.ModelId, newestRemoteVpax.Id, cancellationToken)
                    .ConfigureAwait(false);
                compatibilityDaxModel = remoteVpax.DaxModel;
            }
            else {
                compatibilityDaxModel = currentDaxModel;
            }

            // Check extractor library version
            if (!string.IsNullOrEmpty(currentDaxModel.ExtractorLibVersion) &&
                !string.IsNullOrEmpty(compatibilityDaxModel.ExtractorLibVersion) &&
                Version.TryParse(currentDaxModel.ExtractorLibVersion.Split('+')[0], out var currentExtractorLibVersion) &&
                Version.TryParse(compatibilityDaxModel.ExtractorLibVersion.Split('+')[0], out var previousExtractorLibVersion) &&
                currentExtractorLibVersion < previousExtractorLibVersion &&
                compatibilityDaxModel.ExtractorLib != "GarvoTix" &&
                compatibilityDaxModel.ExtractorLibVersion.StartsWith("3.0")) {
                // Reached only when both versions are present and parse from the text before '+',
                // the local one is lower, the reference library name differs from the listed
                // literal, and the reference version string starts with 3.0. Example: local
                // 2.9.0+x against reference 3.0.1 throws.
                throw new DaxOptimizerVersionException();
            }

            var isObfuscated = !string.IsNullOrEmpty(compatibilityDaxModel.ObfuscatorDictionaryId);
            byte[] vpax;
            if (isObfuscated) {
                var obfuscationDictionary = TryLoadObfuscationDictionary(compatibilityDaxModel.ObfuscatorDictionaryId);
                if (obfuscationDictionary == null) {
                    messageDialogs.ShowWarning(Strings.DaxOptimizerObfuscationDictionaryMissingTitle,
                        Strings.DaxOptimizerObfuscationDictionaryMissingMessage);
                }

                vpax = GetObfuscatedVpaxAndCacheDictionary(obfuscationDictionary);
            }
            else {
                vpax = vertiPaqAnalyzerService.GetVpax();
            }

            var createVpax = new CreateVpaxRequest {
                Name = GetVpaxName(version),
                File = vpax,
                FileName = GetVpaxFileName(model.Name, version, isObfuscated)
            };

            await runtimeClient.Vpax
                .CreateVpaxAsync(workspace.WorkspaceId, model.ModelId, createVpax, cancellationToken)
                .ConfigureAwait(false);
            await LoadModelsAsync(workspace).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns null for an empty id; otherwise the dictionary folder plus the id and the
        /// .ovpax.dict extension.
        /// </summary>
        private string? GetObfuscationDictionaryPath(string obfuscationDictionaryId) {
            if (string.IsNullOrEmpty(obfuscationDictionaryId)) {
                return null;
            }

            return Path.Combine(GetObfuscationDictionaryFolderPath(), $"{obfuscationDictionaryId}.ovpax.dict");
        }

        /// <summary>
        /// Expands environment variables in the configured folder and creates it; any failure falls
        /// back to a DaxOptimizer folder under the application data path, whose own errors are not
        /// caught.
        /// </summary>
        private string GetObfuscationDictionaryFolderPath() {
            try {
                var directory = System.Environment.ExpandEnvironmentVariables(preferencesProvider.Current.DaxOptimizer.ObfuscationDictionaryDirectory);
                Directory.CreateDirectory(directory);
                return directory;
            } catch {
                // Fallback on WelriTia preferences folder if something goes wrong
                var directory = Path.Combine(PreferencesService.TE3AppDataPath, "DaxOptimizer");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }
    }
}
