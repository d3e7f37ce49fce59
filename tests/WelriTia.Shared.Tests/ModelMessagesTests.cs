/*
 * Tests how model errors reach the user and how edits are tracked. ModelMessagesService subscribes
 * to a minimal IModelManagerService and rebuilds its messages when that manager raises
 * SemanticAnalysisCompleted. ModelDiagnostics takes snapshots of errors, groups them by root cause
 * and compares two snapshots. Both tests load the same BIM, which has one measure with a syntax
 * error and one that references a column that doesn't exist. ModelChangeIndexTests reuses Load and
 * ModelManager to check that ModelChangeIndexService follows edits, additions and deletions until
 * the manager signals a save.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.Shared.Models;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Messages;
using WelriTia.Shared.Snapshot;
using WelriTia.TOMWrapper;
using Xunit;
using Measure = WelriTia.TOMWrapper.Measure;

namespace WelriTia.Shared.Tests
{
    public class ModelMessagesTests
    {
        /// <summary>
        /// Broken lacks its closing parenthesis and Missing refers to Sales[Nope], which no column
        /// defines. The partition is an empty #table with an Amount column.
        /// </summary>
        private const string Bim = @"{ ""name"": ""Msgs"", ""compatibilityLevel"": 1600, ""model"": { ""tables"": [ { ""name"": ""Sales"",
  ""columns"": [ { ""name"": ""Amount"", ""dataType"": ""double"", ""sourceColumn"": ""Amount"" } ],
  ""measures"": [ { ""name"": ""Broken"", ""expression"": ""SUM(Sales[Amount]"" },
                  { ""name"": ""Missing"", ""expression"": ""SUM(Sales[Nope])"" } ],
  ""partitions"": [ { ""name"": ""Sales"", ""source"": { ""type"": ""m"", ""expression"": ""#table({\""Amount\""}, {})"" } } ] } ] } }";

        /// <summary>
        /// The factory loads from a path, so the BIM goes to a temp file with a fresh GUID in its
        /// name. Each call therefore gets its own file and its own independent handler.
        /// </summary>
        internal static ITabularModelHandler Load()
        {
            var path = Path.Combine(Path.GetTempPath(), "msgs-" + Guid.NewGuid().ToString("N") + ".bim");
            File.WriteAllText(path, Bim);
            return new TabularModelHandlerFactory().FromPath(path);
        }

        [Fact]
        public void TheServiceListsEachErrorOnItsMeasureAndDropsItOnceTheMeasureIsFixed()
        {
            var manager = new ModelManager { ModelHandler = Load() };
            var preferences = new PreferencesProvider();
            // The preferences service gets its own unique temp path, so this test shares no stored
            // preferences with other runs.
            var service = new ModelMessagesService(manager, null, preferences, new PreferencesService(Path.Combine(Path.GetTempPath(), "msgs-" + Guid.NewGuid().ToString("N"))));
            var changes = 0;
            // Counts MessagesChanged events. The final assert expects one event for each Complete
            // call.
            service.MessagesChanged += (_, _) => changes++;
            var measures = manager.ModelHandler.Model.Tables["Sales"].Measures;
            // The analyzer comes from the concrete handler. Complete only raises the event with
            // it, because this manager runs no analysis of its own.
            var analyzer = ((TabularModelHandler)manager.ModelHandler).SemanticAnalyzer;

            manager.Complete(analyzer);
            var errors = service.ModelMessages.Where(m => m.MessageType == Dax.Analyzer.Ast.MessageType.Error).ToList();
            // Casts the message source to a ReferencingObject, looks up the wrapper for its Owner
            // and returns that measure's name. The casts throw if an error comes from anything but
            // a measure.
            string OnMeasure(ModelMessage m) => ((Measure)manager.ModelHandler.GetWrapperObject(((Dax.Analyzer.ReferencingObject)m.Source).Owner)).Name;
            // Exactly two errors are expected, listed in model order: Broken, then Missing.
            Assert.Equal(new[] { "Broken", "Missing" }, errors.Select(OnMeasure));
            // Each error lies in its own measure's expression, so neither has a root cause in
            // another object.
            Assert.All(errors, m => Assert.Empty(m.RootCauses));

            // Fixing the expression alone is not enough. The service refreshes only when Complete
            // raises the event again on the next line.
            measures["Broken"].Expression = "SUM(Sales[Amount])";
            manager.Complete(((TabularModelHandler)manager.ModelHandler).SemanticAnalyzer);
            // Single also proves that nothing else is left in the list, warnings included.
            Assert.Equal("Missing", OnMeasure(service.ModelMessages.Single()));
            // Two analyses give two change notifications, one per Complete call.
            Assert.Equal(2, changes);
        }

        /// <summary>
        /// Serves default Preferences, built once and returned on every read.
        /// </summary>
        private sealed class PreferencesProvider : IPreferencesProvider
        {
            public Preferences Current { get; } = new();
        }

        /// <summary>The model manager as the messages service sees it: the loaded handler and its analysis events.</summary>
        internal sealed class ModelManager : IModelManagerService
        {
            /// <summary>
            /// Settable, so tests can attach a handler they loaded themselves.
            /// </summary>
            public ITabularModelHandler ModelHandler { get; set; }
            /// <summary>
            /// Raises ModelSaved so a test can signal a save without going through the full save
            /// flow.
            /// </summary>
            public void Saved() => ModelSaved?.Invoke(this, EventArgs.Empty);
            public bool IsModelLoaded => ModelHandler != null;
            /// <summary>
            /// Wraps the given analysis results in event args and raises SemanticAnalysisCompleted
            /// for every subscriber.
            /// </summary>
            public void Complete(Dax.Analyzer.ISemanticAnalysisResults results) => SemanticAnalysisCompleted?.Invoke(this, new SemanticAnalysisCompletedEventArgs(results));
            public event EventHandler<SemanticAnalysisCompletedEventArgs> SemanticAnalysisCompleted;
            /// <summary>
            /// The add and remove accessors are empty, so subscribing does nothing and these events
            /// never fire.
            /// </summary>
            public event EventHandler<ModelLoadedEventArgs> ModelLoaded { add { } remove { } }
            public event EventHandler<EventArgs> ModelUnloaded { add { } remove { } }
            public event EventHandler ModelSaved;
            public event EventHandler<ITabularNamedObject> StructureChanged { add { } remove { } }
            public event EventHandler UpdateComplete { add { } remove { } }
            public event EventHandler<ObjectChangedEventArgs> ObjectChanged { add { } remove { } }
            public event EventHandler<ObjectDeletedEventArgs> ObjectDeleted { add { } remove { } }
            public event EventHandler ModelDirtyChanged { add { } remove { } }
            public event EventHandler<CompatibilityLevelChangedEventArgs> CompatibilityLevelChanged { add { } remove { } }
            public event EventHandler ModelReverted { add { } remove { } }
            /// <summary>
            /// Members the tests don't use throw NotSupportedException, so any unexpected call
            /// makes the test fail loudly.
            /// </summary>
            public SnapshotModel SnapshotModel => throw new NotSupportedException();
            /// <summary>
            /// Returns false rather than throwing, so any caller that checks the connection sees a
            /// disconnected model.
            /// </summary>
            public bool IsDbConnected => false;
            public bool IsDirty => throw new NotSupportedException();
            public bool IsReloadingModel => throw new NotSupportedException();
            public string GetModelTitle(bool useCompactPaths = false) => throw new NotSupportedException();
            public ModelSourceDetail ModelSourceDetail => throw new NotSupportedException();
            public ModelTitleParts GetModelTitleParts(ModelSourceDetail detail, bool useCompactPaths = false) => throw new NotSupportedException();
            public string GetModelTitle(ModelSourceDetail detail, bool useCompactPaths = false) => throw new NotSupportedException();
            public ModelDiskMode ModelDiskMode => throw new NotSupportedException();
            public WorkspaceMode WorkspaceMode => throw new NotSupportedException();
            public IModelGovernance ModelGovernance => throw new NotSupportedException();
            public bool IsWorkspaceMode => throw new NotSupportedException();
            public int CompatibilityLevel => throw new NotSupportedException();
            public string WorkspaceSource => throw new NotSupportedException();
            public string ModelBaseDirectory => throw new NotSupportedException();
            public IModelProcessingService ProcessingService => throw new NotSupportedException();
            public UserOptions UserOptions => throw new NotSupportedException();
            public LocalInstance LocalInstance => throw new NotSupportedException();
            public bool CanDeploy() => throw new NotSupportedException();
            public void Deploy() => throw new NotSupportedException();
            public bool CanShowSerializeOptions() => throw new NotSupportedException();
            public bool ShowSerializeOptions() => throw new NotSupportedException();
            public void OpenFromArgs(string[] args) => throw new NotSupportedException();
            public void NewModel() => throw new NotSupportedException();
            public bool CanNewModel() => throw new NotSupportedException();
            public void OpenFromFile() => throw new NotSupportedException();
            public void OpenFromFile(string filePath, bool skipWorkspaceDatabase) => throw new NotSupportedException();
            public bool CanOpenFromFile() => throw new NotSupportedException();
            public void OpenFromFolder() => throw new NotSupportedException();
            public bool CanOpenFromFolder() => throw new NotSupportedException();
            public void CloseModel() => throw new NotSupportedException();
            public void OpenFromDB() => throw new NotSupportedException();
            public bool CanOpenFromDb() => throw new NotSupportedException();
            public void Revert() => throw new NotSupportedException();
            public bool CanRevert() => throw new NotSupportedException();
            public bool SaveBeforeExternalFileOperation() => throw new NotSupportedException();
            public Task RunExternalFileOperationAsync(Func<Task> operation) => throw new NotSupportedException();
            public Task RunExternalFileOperationDiscardingEditsAsync(Func<Task> operation) => throw new NotSupportedException();
            public bool Save() => throw new NotSupportedException();
            public bool CanSave() => throw new NotSupportedException();
            public bool SaveAs() => throw new NotSupportedException();
            public bool CanSaveAs() => throw new NotSupportedException();
            public bool SaveAsFolder(bool useTmdl) => throw new NotSupportedException();
            public bool CanSaveAsFolder() => throw new NotSupportedException();
            public bool UnsavedModelCheck() => throw new NotSupportedException();
            public void UpdateSettings() => throw new NotSupportedException();
            public System.Collections.Generic.IDictionary<string, string> GetModelTelemetry(Server deploymentServer = null) => throw new NotSupportedException();
            public void SaveUserOptions() => throw new NotSupportedException();
        }

        [Fact]
        public void ErrorsAreGroupedByRootCauseAndFixingTheMeasureResolvesThem()
        {
            var handler = Load();
            var measures = handler.Model.Tables["Sales"].Measures;

            // hideAutoDateTime is false, so no errors are left out of the snapshot.
            var before = ModelDiagnostics.Take(handler, hideAutoDateTime: false);
            var groups = ModelDiagnostics.GroupByRootCause(before.Errors);

            // Each measure's error is its own root, which gives two root causes for two errors.
            Assert.Equal(2, before.RootCauseCount);
            // Groups come back in model order, and each holds exactly one root error that points
            // at the wrapper measure object.
            Assert.Equal(new object[] { measures["Broken"], measures["Missing"] }, groups.Select(g => g.RootErrors.Single().ModelObject).ToArray());
            // ObjectName uses the DAX form: quoted table, then bracketed measure.
            Assert.Equal("'Sales'[Missing]", groups[1].RootErrors.Single().ObjectName);
            Assert.Contains("Nope", groups[1].RootErrors.Single().Message.Message);

            measures["Broken"].Expression = "SUM(Sales[Amount])";
            // before was taken before the edit. Comparing it with a fresh Take must therefore show
            // Broken's error as gone and no new errors.
            var delta = ModelDiagnostics.Compare(before, ModelDiagnostics.Take(handler, hideAutoDateTime: false));

            Assert.Equal(measures["Broken"], Assert.Single(delta.Resolved).ModelObject);
            Assert.Empty(delta.Introduced);
            // ResolvedByRootCause groups the resolved errors the same way GroupByRootCause does,
            // giving one group for Broken.
            Assert.Equal(measures["Broken"], Assert.Single(delta.ResolvedByRootCause()).RootErrors.Single().ModelObject);
        }
    }

    /// <summary>
    /// Checks that ModelChangeIndexService records modified, added and deleted objects and clears
    /// them once the manager raises ModelSaved.
    /// </summary>
    public class ModelChangeIndexTests
    {
        /// <summary>
        /// Every action runs at once on the calling thread, so the index's updates are finished
        /// before each assert.
        /// </summary>
        private sealed class Ui : IUiService
        {
            public void Invoke(Action action) => action();
            public T Invoke<T>(Func<T> action) => action();
            public void InvokeAsync(Action action) => action();
            public bool Post(Action action) { action(); return true; }
            public bool IsClosing { get; set; }
        }

        [Fact]
        public void TheIndexFollowsEditsAdditionsAndDeletionsUntilTheModelIsSaved()
        {
            // Reuses the loader and manager from ModelMessagesTests, so the model starts with
            // measures Broken and Missing in Sales.
            var manager = new ModelMessagesTests.ModelManager { ModelHandler = ModelMessagesTests.Load() };
            var index = new ModelChangeIndexService(manager, new Ui());
            var sales = manager.ModelHandler.Model.Tables["Sales"];
            Assert.False(index.HasChanges);

            // Makes one change of each kind: an expression edit, a new measure and a deletion.
            sales.Measures["Missing"].Expression = "1";
            var added = Measure.CreateNew(sales, "New", "2");
            var deleted = sales.Measures["Broken"];
            deleted.Delete();

            // Changes are recorded per property name as well as per object.
            Assert.True(index.IsPropertyChanged(sales.Measures["Missing"], "Expression"));
            Assert.Equal(ModelDiff.Diff.Modified, index.ChangeKindOf(sales.Measures["Missing"]));
            Assert.Equal(ModelDiff.Diff.Added, index.ChangeKindOf(added));
            // The deleted measure is no longer in the table, but the index still knows Sales as
            // its former parent.
            Assert.Equal(sales, index.FormerParentOf(Assert.Single(index.DeletedObjects)));

            ((TabularModelHandler)manager.ModelHandler).Save(Path.Combine(Path.GetTempPath(), "idx-" + Guid.NewGuid().ToString("N") + ".bim"));
            // After writing the file, the test raises ModelSaved through Saved. At that point the
            // index must forget every change, deletions included.
            manager.Saved();
            Assert.False(index.HasChanges);
            Assert.Empty(index.DeletedObjects);
        }
    }
}
