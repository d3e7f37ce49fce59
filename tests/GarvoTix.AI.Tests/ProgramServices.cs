/*
 * Minimal implementations of the application service interfaces that the AI tool tests hand to the
 * code under test. TestModelManager wraps a model handler, which its Open method creates by
 * reflection through the wrapper's internal factory. Its events accept and drop subscribers, a few
 * members answer from the handler or with fixed values, and the rest throw NotSupportedException.
 * The UI dispatcher runs each action inline on the calling thread and counts the calls. The
 * document provider records each opened script or query so tests can inspect what the tools
 * produced.
 */
using Microsoft.AnalysisServices.Tabular;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Mcp;
using WelriTia.Shared.Models;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.Shared.Snapshot;
using WelriTia.TOMWrapper;
using WelriTia.Utils;

namespace GarvoTix.AI.Tests;

// The program's start (016) does not build yet: these stand in for the services it registers
// around the loaded module, with only what the tools reach.

/// <summary>The open model: a handler built by the wrapper's own factory.</summary>
internal sealed class TestModelManager(ITabularModelHandler handler) : IModelManagerService
{
    /// <summary>A handler from the wrapper's factory (FromNewModel, FromServer, ...), which is internal to the wrapper.</summary>
    public static ITabularModelHandler Open(string method, params object?[] arguments)
    {
        // GetType with the full type name reaches the factory even though it is internal. If the
        // name does not resolve, the ! lets the failure surface as a NullReferenceException on the
        // next line.
        var factory = typeof(ITabularModelHandler).Assembly.GetType("WelriTia.TOMWrapper.TabularModelHandlerFactory")!;
        // CreateInstance with nonPublic true allows a non-public constructor. GetMethod finds only
        // a public method of that name and throws AmbiguousMatchException if it is overloaded. The
        // arguments must match its parameters, and an exception thrown by the factory arrives
        // wrapped in TargetInvocationException.
        return (ITabularModelHandler)factory.GetMethod(method)!.Invoke(Activator.CreateInstance(factory, true), arguments)!;
    }

    public ITabularModelHandler ModelHandler => handler;
    public bool IsModelLoaded => true;
    public bool IsReloadingModel => false;
    /// <summary>
    /// The null-conditional makes a handler without a database report false instead of throwing.
    /// </summary>
    public bool IsDbConnected => handler.Database?.Server != null;
    public UserOptions UserOptions { get; } = new();
    /// <summary>
    /// Empty add and remove accessors let callers subscribe and unsubscribe, while no event is ever
    /// raised.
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
    /// Because No is a property, each access builds a new exception for the throw.
    /// </summary>
    private static Exception No => new NotSupportedException("not used by the tools");
    public SnapshotModel SnapshotModel => throw No;
    public bool IsDirty => throw No;
    /// <summary>
    /// Of the two title overloads, only the one without a source detail answers, with the model's
    /// name; useCompactPaths is ignored.
    /// </summary>
    public string GetModelTitle(bool useCompactPaths = false) => handler.Model.Name;
    public ModelSourceDetail ModelSourceDetail => throw No;
    public ModelTitleParts GetModelTitleParts(ModelSourceDetail detail, bool useCompactPaths = false) => throw No;
    public string GetModelTitle(ModelSourceDetail detail, bool useCompactPaths = false) => throw No;
    public ModelDiskMode ModelDiskMode => throw No;
    public WorkspaceMode WorkspaceMode => throw No;
    public IModelGovernance ModelGovernance => throw No;
    public bool IsWorkspaceMode => false;
    public int CompatibilityLevel => handler.Database.CompatibilityLevel;
    /// <summary>
    /// Both paths return null despite their non-nullable type, so a caller that uses them must
    /// handle null.
    /// </summary>
    public string WorkspaceSource => null!;
    public string ModelBaseDirectory => null!;
    public IModelProcessingService ProcessingService => throw No;
    public LocalInstance LocalInstance => throw No;
    /// <summary>
    /// Each Can check returns false, matching the paired action, which throws.
    /// </summary>
    public bool CanDeploy() => false;
    public void Deploy() => throw No;
    public bool CanShowSerializeOptions() => false;
    public bool ShowSerializeOptions() => throw No;
    public void OpenFromArgs(string[] args) => throw No;
    public void NewModel() => throw No;
    public bool CanNewModel() => false;
    public void OpenFromFile() => throw No;
    public void OpenFromFile(string filePath, bool skipWorkspaceDatabase) => throw No;
    public bool CanOpenFromFile() => false;
    public void OpenFromFolder() => throw No;
    public bool CanOpenFromFolder() => false;
    public void CloseModel() => throw No;
    public void OpenFromDB() => throw No;
    public bool CanOpenFromDb() => false;
    public void Revert() => throw No;
    public bool CanRevert() => false;
    public bool SaveBeforeExternalFileOperation() => throw No;
    public Task RunExternalFileOperationAsync(Func<Task> operation) => throw No;
    public Task RunExternalFileOperationDiscardingEditsAsync(Func<Task> operation) => throw No;
    public bool Save() => throw No;
    public bool CanSave() => false;
    public bool SaveAs() => throw No;
    public bool CanSaveAs() => false;
    public bool SaveAsFolder(bool useTmdl) => throw No;
    public bool CanSaveAsFolder() => false;
    /// <summary>
    /// Returns true without checking anything.
    /// </summary>
    public bool UnsavedModelCheck() => true;
    public void UpdateSettings() { }
    /// <summary>
    /// Returns a new empty dictionary on each call and ignores the server argument.
    /// </summary>
    public IDictionary<string, string> GetModelTelemetry(Server deploymentServer = null) => new Dictionary<string, string>();
    public void SaveUserOptions() { }
}

internal sealed class TestPreferences : IPreferencesProvider
{
    public Preferences Current { get; } = new();
}

internal sealed class TestProductInfo : IProductInfoProvider
{
    public string ProductName => "GarvoTix";
    public string ProductVersion => "3.0.0";
}

internal sealed class TestPolicyEnforcement : IPolicyEnforcement
{
    public bool AiBlockedByUnlicensedPolicy => false;
    public bool ScriptsBlockedByUnlicensedPolicy => false;
    public string BlockedMessage => "";
    public event EventHandler Changed { add { } remove { } }
}

internal sealed class TestSelection(ITabularNamedObject[] selected) : ISelectionProvider
{
    /// <summary>
    /// A new Selection is built over the same array on every read.
    /// </summary>
    public Selection Selection => new(selected);
}

/// <summary>The UI thread: runs each call and counts it.</summary>
internal sealed class TestUiDispatcher : IMcpUiDispatcher
{
    /// <summary>
    /// Public field that tests read. It rises by one for each InvokeAsync or InvokeBusyAsync call.
    /// </summary>
    public int Calls;
    /// <summary>
    /// The action runs synchronously on the caller's thread and the token is ignored. Because the
    /// method is not async, an exception from action propagates from the call itself rather than as
    /// a faulted task.
    /// </summary>
    public Task<T> InvokeAsync<T>(Func<T> action, CancellationToken cancellationToken = default) { Calls++; return Task.FromResult(action()); }
    /// <summary>
    /// Returns the action's own task, so the count rises when the call starts, not when the task
    /// completes.
    /// </summary>
    public Task<T> InvokeAsync<T>(Func<Task<T>> action, CancellationToken cancellationToken = default) { Calls++; return action(); }
    public Task<T> InvokeBusyAsync<T>(Func<Task<T>> action, CancellationToken cancellationToken = default) { Calls++; return action(); }
}

/// <summary>The document tabs: opened documents are kept with their text.</summary>
internal sealed class TestDocuments : IDocumentAccessProvider
{
    /// <summary>
    /// Entries keep the kind (csharp or dax), the title and the text, in the order the documents
    /// were opened.
    /// </summary>
    public readonly List<(string Kind, string Title, string Content)> Opened = [];
    /// <summary>
    /// Open documents are always reported as none. Updates always fail and content reads give null,
    /// whatever id is passed.
    /// </summary>
    public Task<IReadOnlyList<OpenDocumentInfo>> GetOpenDocumentsAsync(bool includeContent = false) => Task.FromResult<IReadOnlyList<OpenDocumentInfo>>([]);
    public Task<bool> UpdateDocumentContentAsync(int documentId, string content) => Task.FromResult(false);
    public Task<string> GetDocumentContentAsync(int documentId) => Task.FromResult<string>(null!);
    public Task<IReadOnlyList<OpenDocumentMessage>> GetDocumentMessagesAsync(int documentId) => Task.FromResult<IReadOnlyList<OpenDocumentMessage>>([]);
    /// <summary>
    /// The returned id is the list count after adding, and both kinds share it: a script opened
    /// first gets 1, and a query opened next gets 2.
    /// </summary>
    public Task<int?> OpenCSharpScriptDocumentAsync(string title, string content) { Opened.Add(("csharp", title, content)); return Task.FromResult<int?>(Opened.Count); }
    public Task<int?> OpenDaxQueryDocumentAsync(string title, string content) { Opened.Add(("dax", title, content)); return Task.FromResult<int?>(Opened.Count); }
}

internal sealed class TestMacros : IMacroProvider
{
    public IReadOnlyList<MacroJson> GetMacros() => [];
}
