/*
 * Runs the DAX Optimizer service end to end against a local HTTP service on a free loopback port,
 * and separately checks how the navigation view model counts ignored issues. The first test builds
 * the model from a .bim written to a temp folder and wires the VertiPaq Analyzer service and the
 * DAX Optimizer service to it. It then swaps the service's private clients for token-based ones by
 * reflection and calls connect, connect again after a contract is granted, upload and analyze, in
 * that order. Each step reads the results from the one navigation view model the service updates.
 * The nested classes give just enough of each interface for these calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Licensing;
using Dax.Optimizer.Client.Runtime;
using DaxOptimizerService;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.Shared.Models;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.DaxOptimizer;
using WelriTia.Shared.Services.VertiPaqAnalyzer;
using WelriTia.Shared.Snapshot;
using WelriTia.Shared.ViewModels.DaxOptimizer;
using WelriTia.TOMWrapper;
using WelriTia.Utils;
using Xunit;

namespace WelriTia.Shared.Tests
{
    /// <summary>
    /// The DAX Optimizer job through DaxOptimizerService against stubs/DaxOptimizerService, with the
    /// program's VertiPaq Analyzer service collecting the model's statistics from the TOM stand-in server.
    /// </summary>
    public class DaxOptimizerTests
    {
        /// <summary>
        /// One table, one double column and one measure, so the analysis yields exactly one measure
        /// to match back to the model.
        /// </summary>
        private const string Bim = @"{ ""name"": ""Sales"", ""compatibilityLevel"": 1600, ""model"": { ""tables"": [ { ""name"": ""Sales"",
  ""columns"": [ { ""name"": ""Amount"", ""dataType"": ""double"", ""sourceColumn"": ""Amount"" } ],
  ""measures"": [ { ""name"": ""Revenue"", ""expression"": ""SUM ( Sales[Amount] )"" } ],
  ""partitions"": [ { ""name"": ""P1"", ""source"": { ""type"": ""m"", ""expression"": ""let S = 1 in S"" } } ] } ] } }";

        [Fact]
        public async Task ConnectsWithATokenListsWorkspacesAndUploadsAndAnalyzesTheModelOnceAContractIsGranted()
        {
            // Binding to port 0 lets the OS pick a free port, which is read back and released so
            // the local service can listen on it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var stand = new ServiceStandIn(port);
            // The account's client id and secret are the same pair the personal access token
            // clients below sign in with.
            stand.AddAccount("analyst@example.com", "client:1", "s3cret");
            stand.Start();
            // The default environment's service address is process-wide, so it is set before any
            // client talks to the service.
            DaxOptimizerEnvironment.Default.ServiceUri = stand.LicensingUri;

            // A unique folder per run keeps the model file, dictionary and telemetry of different
            // runs apart.
            var dir = Path.Combine(Path.GetTempPath(), "dxo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Sales.bim"), Bim);
            // The folder holding Sales.bim is given as the data source and "Sales" as the
            // database, matching the file name written just above.
            var models = new Models(new TabularModelHandlerFactory().FromServer("Data Source=" + dir, "Sales"));
            var prefs = new Prefs();
            // Sends the dictionary written beside the upload into the test's own folder.
            prefs.Current.DaxOptimizer.ObfuscationDictionaryDirectory = Path.Combine(dir, "dict");
            var dialogs = new Dialogs();
            var vpa = new VertiPaqAnalyzerService(models, null, dialogs, prefs, new Product());
            var service = new Services.DaxOptimizer.DaxOptimizerService(models, vpa, prefs, new Policies(new NoPolicies()),
                new Telemetry(Path.Combine(dir, "telemetry"), true), null, dialogs);
            // The service signs in as a user (MSAL, no identity server here); the test's own call
            // hands it clients that sign in with the account's personal access token instead.
            foreach (var (field, client) in new (string, object)[] {
                ("licensingClient", new DaxOptimizerLicensingClient(DaxOptimizerClientSettings.CreatePersonalAccessTokenSettings("client:1", "s3cret"))),
                ("runtimeClient", new DaxOptimizerRuntimeClient(DaxOptimizerClientSettings.CreatePersonalAccessTokenSettings("client:1", "s3cret"))) })
                typeof(Services.DaxOptimizer.DaxOptimizerService).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(service, client);
            // Read once: every assertion below sees the same view model, which the service updates
            // after each call.
            var nav = service.NavigationViewModel;

            // Unpaid: connected, the personal workspace listed, but no contract, so no upload.
            await service.ConnectAsync();
            // With no contract the connection still succeeds and shows the user and the personal
            // workspace, but there is nothing to upload against.
            Assert.Equal(ServiceStatus.Succeeded, nav.ServiceStatus);
            Assert.Equal("analyst@example.com", nav.Username);
            Assert.Equal("My workspace", Assert.Single(nav.WorkspaceItems).Name);
            Assert.Empty(nav.ContractItems);
            Assert.False(service.CanUpload);

            // A second connect is needed after the grant, because the contract list is only
            // refreshed when connecting.
            stand.GrantContract("analyst@example.com", null);
            await service.ConnectAsync();
            Assert.True(service.CanUpload);
            // Uploads into the listed workspace under the one granted contract, with names
            // replaced before sending.
            await service.UploadNewModelAsync(nav.Workspace, nav.ContractItems.Single(), "Sales model", obfuscate: true);

            Assert.Equal("Sales model", nav.Model.Name);
            // The file name is built from the given model name, then the version "v1", then the
            // .ovpax extension.
            Assert.Equal("Sales model.v1.ovpax", nav.ModelVersion.FileName);
            Assert.Equal(VersionStatus.NotYetAnalyzed, nav.VersionStatus);
            Assert.True(service.IsObfuscated);
            // A freshly uploaded version is not yet analyzed; only this call moves it to Analyzed.
            await service.AnalyzeCurrentModelVersionAsync();

            Assert.Equal(VersionStatus.Analyzed, nav.VersionStatus);
            // The service got obfuscated names; the dictionary written beside the upload restores them.
            var measure = Assert.Single(nav.Data.Measures);
            Assert.Equal("Revenue", measure.MeasureName);
            // Same, not Equal: the measure found must be the very object in the loaded model, not
            // a copy with the same name.
            Assert.Same(models.ModelHandler.Model.AllMeasures.Single(), service.FindInCurrentModel(measure));
            // The dialog double records errors as well as warnings, so this checks that neither
            // was shown during the whole run.
            Assert.Empty(dialogs.Warnings);
        }

        [Fact]
        public void IssueCountsReadWhenTheRecommendationsChangeCountFromTheNewRecommendations()
        {
            // One object analysis with one recommendation of fingerprint f1, enough for a single
            // issue to count.
            var analysis = Newtonsoft.Json.JsonConvert.DeserializeObject<Dax.Optimizer.Contracts.ModelAnalysis>(@"{ ""version"": ""1.0"", ""messages"": [], ""rules"": [], ""objectAnalyses"": [ {
  ""objectName"": ""Revenue"", ""dax"": ""1"", ""daxFingerprint"": ""d"", ""referencedMeasures"": [], ""syntaxTokens"": [], ""syntaxTree"": {},
  ""recommendationNodes"": [ { ""recommendations"": [ { ""ruleDocId"": ""R1"", ""weight"": 1, ""fingerprint"": ""f1"" } ] } ] } ] }");
            // VersionData and ModelVersion are set first, so the counts have an analysis to be
            // read against when Recommendations change.
            var nav = new DaxOptimizerNavigationViewModel { Data = new VersionData("Sales.vpax", null, null, analysis), ModelVersion = new WorkspaceModelVersion("v1", "v1", "", "Sales.vpax", DateTime.Now) };
            var ignored = new System.Collections.Generic.List<int>();
            // Records IgnoredIssues at the moment the change is announced, so the count must
            // already reflect the new list.
            nav.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(nav.Recommendations)) ignored.Add(nav.IgnoredIssues); };
            // One recommendation for f1, flagged by the fourth argument; the handler should record
            // 1.
            nav.Recommendations = new[] { new Recommendation(null, "f1", false, true, null) };
            // An empty list leaves nothing to ignore, so the second recorded count is 0; a count
            // read from the old list would give [1, 1].
            nav.Recommendations = new Recommendation[0];
            Assert.Equal(new[] { 1, 0 }, ignored);
        }

        private sealed class Prefs : IPreferencesProvider
        {
            public Preferences Current { get; } = new Preferences();
        }

        private sealed class NoPolicies : IPolicySource
        {
            /// <summary>
            /// No policy is set for any name, so the service runs with its defaults.
            /// </summary>
            public PolicyRawValue? TryGet(string name) => null;
        }

        private sealed class Product : IProductInfoProvider
        {
            public string ProductName => "GarvoTix";
            public string ProductVersion => "3.0.0";
        }

        private sealed class Dialogs : ISimpleMessageDialogService
        {
            /// <summary>
            /// Collects both warning and error messages, so one list shows whether anything went
            /// wrong.
            /// </summary>
            public readonly System.Collections.Generic.List<string> Warnings = new();
            public IScriptOutputForm OutputForm => null;
            public bool WaitFormVisible { get; set; }
            public void ShowInformation(string title, string message, Action<string> customHyperlinkClickEventHandler = null) { }
            public void ShowWarning(string title, string message) => Warnings.Add(message);
            public void ShowError(string errorTitle, string errorMsg, Exception exception = null, string userAction = null, bool sensitiveMessage = false) => Warnings.Add(errorMsg);
            /// <summary>
            /// Any prompt throws, so a step that asks the user fails the test instead of waiting.
            /// </summary>
            public PromptResult ShowPrompt(string title, string message, PromptOptions buttons, PromptIcon icon) => throw new NotSupportedException();
            /// <summary>
            /// With no wait form, the suspended action simply runs inline.
            /// </summary>
            public void SuspendWaitForm(Action action) => action();
            public T SuspendWaitForm<T>(Func<T> action) => action();
        }

        /// <summary>The model manager as the VertiPaq Analyzer service reads it: one model, connected.</summary>
        private sealed class Models(ITabularModelHandler handler) : IModelManagerService
        {
            /// <summary>
            /// The one handler built from the temp folder, reported below as loaded and connected.
            /// </summary>
            public ITabularModelHandler ModelHandler => handler;
            public bool IsModelLoaded => true;
            public bool IsDbConnected => true;
            /// <summary>
            /// Subscriptions are dropped, so none of these events ever fires during the test.
            /// </summary>
            public event EventHandler<ModelLoadedEventArgs> ModelLoaded { add { } remove { } }
            public event EventHandler<EventArgs> ModelUnloaded { add { } remove { } }
            public event EventHandler<ITabularNamedObject> StructureChanged { add { } remove { } }
            public event EventHandler UpdateComplete { add { } remove { } }
            public event EventHandler<ObjectChangedEventArgs> ObjectChanged { add { } remove { } }
            public event EventHandler<ObjectDeletedEventArgs> ObjectDeleted { add { } remove { } }
            public event EventHandler ModelDirtyChanged { add { } remove { } }
            public event EventHandler<SemanticAnalysisCompletedEventArgs> SemanticAnalysisCompleted { add { } remove { } }
            public event EventHandler<CompatibilityLevelChangedEventArgs> CompatibilityLevelChanged { add { } remove { } }
            public event EventHandler ModelSaved { add { } remove { } }
            public event EventHandler ModelReverted { add { } remove { } }
            /// <summary>
            /// The members that throw are ones these calls are not expected to reach; reaching one
            /// fails the test.
            /// </summary>
            public SnapshotModel SnapshotModel => throw new NotSupportedException();
            public bool IsDirty => false;
            public bool IsReloadingModel => false;
            public string GetModelTitle(bool useCompactPaths = false) => "Sales";
            public ModelSourceDetail ModelSourceDetail => default;
            public ModelTitleParts GetModelTitleParts(ModelSourceDetail detail, bool useCompactPaths = false) => default;
            public string GetModelTitle(ModelSourceDetail detail, bool useCompactPaths = false) => "Sales";
            public ModelDiskMode ModelDiskMode => default;
            public WorkspaceMode WorkspaceMode => default;
            public IModelGovernance ModelGovernance => null;
            public bool IsWorkspaceMode => false;
            /// <summary>
            /// Matches the compatibility level in the .bim.
            /// </summary>
            public int CompatibilityLevel => 1600;
            public string WorkspaceSource => null;
            public string ModelBaseDirectory => null;
            public IModelProcessingService ProcessingService => null;
            public UserOptions UserOptions => null;
            public LocalInstance LocalInstance => null;
            public bool CanDeploy() => false;
            public void Deploy() => throw new NotSupportedException();
            public bool CanShowSerializeOptions() => false;
            public bool ShowSerializeOptions() => false;
            public void OpenFromArgs(string[] args) => throw new NotSupportedException();
            public void NewModel() => throw new NotSupportedException();
            public bool CanNewModel() => false;
            public void OpenFromFile() => throw new NotSupportedException();
            public void OpenFromFile(string filePath, bool skipWorkspaceDatabase) => throw new NotSupportedException();
            public bool CanOpenFromFile() => false;
            public void OpenFromFolder() => throw new NotSupportedException();
            public bool CanOpenFromFolder() => false;
            public void CloseModel() => throw new NotSupportedException();
            public void OpenFromDB() => throw new NotSupportedException();
            public bool CanOpenFromDb() => false;
            public void Revert() => throw new NotSupportedException();
            public bool CanRevert() => false;
            public bool SaveBeforeExternalFileOperation() => false;
            public Task RunExternalFileOperationAsync(Func<Task> operation) => throw new NotSupportedException();
            public Task RunExternalFileOperationDiscardingEditsAsync(Func<Task> operation) => throw new NotSupportedException();
            public bool Save() => false;
            public bool CanSave() => false;
            public bool SaveAs() => false;
            public bool CanSaveAs() => false;
            public bool SaveAsFolder(bool useTmdl) => false;
            public bool CanSaveAsFolder() => false;
            /// <summary>
            /// Reports nothing unsaved, so no save prompt is needed.
            /// </summary>
            public bool UnsavedModelCheck() => true;
            public void UpdateSettings() { }
            public System.Collections.Generic.IDictionary<string, string> GetModelTelemetry(Server deploymentServer = null) => null;
            public void SaveUserOptions() { }
        }
    }
}
