using System;
using System.Threading.Tasks;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.Shared.Models;
using WelriTia.TOMWrapper;
using WelriTia.Utils;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Owns the open model's lifecycle: new, open, save, revert, close and deploy. Most actions
    /// have a matching Can* query to check before calling them.
    /// </summary>
    internal interface IModelManagerService : IModelHandlerProvider, ISnapshotModelProvider
    {
        bool IsDbConnected { get; }
        bool IsDirty { get; }
        bool IsReloadingModel { get; }
        string GetModelTitle(bool useCompactPaths = false);
        ModelSourceDetail ModelSourceDetail { get; }
        ModelTitleParts GetModelTitleParts(ModelSourceDetail detail, bool useCompactPaths = false);
        string GetModelTitle(ModelSourceDetail detail, bool useCompactPaths = false);
        ModelDiskMode ModelDiskMode { get; }
        WorkspaceMode WorkspaceMode { get; }
        IModelGovernance ModelGovernance { get; }
        bool IsWorkspaceMode { get; }
        int CompatibilityLevel { get; }
        string WorkspaceSource { get; }
        string ModelBaseDirectory { get; }
        IModelProcessingService ProcessingService { get; }
        UserOptions UserOptions { get; }
        LocalInstance LocalInstance { get; }
        bool CanDeploy();
        void Deploy();
        bool CanShowSerializeOptions();
        bool ShowSerializeOptions();
        void OpenFromArgs(string[] args);
        void NewModel();
        bool CanNewModel();
        void OpenFromFile();
        void OpenFromFile(string filePath, bool skipWorkspaceDatabase);
        bool CanOpenFromFile();
        void OpenFromFolder();
        bool CanOpenFromFolder();
        void CloseModel();
        void OpenFromDB();
        bool CanOpenFromDb();
        void Revert();
        bool CanRevert();
        /// <summary>
        /// Saves the model before handing its disk layout to an external tool.
        /// Returns true only if a save actually happened.
        /// </summary>
        bool SaveBeforeExternalFileOperation();

        /// <summary>
        /// Runs <paramref name="operation"/> (an external, file-replacing operation).
        /// </summary>
        Task RunExternalFileOperationAsync(Func<Task> operation);

        /// <summary>
        /// Like <see cref="RunExternalFileOperationAsync"/>, but also discards any in-memory model edits.
        /// </summary>
        Task RunExternalFileOperationDiscardingEditsAsync(Func<Task> operation);
        bool Save();
        bool CanSave();
        bool SaveAs();
        bool CanSaveAs();
        bool SaveAsFolder(bool useTmdl);
        bool CanSaveAsFolder();

        bool UnsavedModelCheck();

        /// <summary>
        /// The event argument is the affected object itself rather than an EventArgs type.
        /// </summary>
        event EventHandler<ITabularNamedObject> StructureChanged;
        event EventHandler UpdateComplete;
        event EventHandler<ObjectChangedEventArgs> ObjectChanged;
        event EventHandler<ObjectDeletedEventArgs> ObjectDeleted;
        /// <summary>
        /// The event carries no data, so handlers read IsDirty to get the new state.
        /// </summary>
        event EventHandler ModelDirtyChanged;
        event EventHandler<SemanticAnalysisCompletedEventArgs> SemanticAnalysisCompleted;
        /// <summary>
        /// CompatibilityLevel can change while a model stays open, and this event reports the
        /// change.
        /// </summary>
        event EventHandler<CompatibilityLevelChangedEventArgs> CompatibilityLevelChanged;
        event EventHandler ModelSaved;
        event EventHandler ModelReverted;

        void UpdateSettings();

        /// <summary>
        /// Bundles together common model telemetry properties into a dictionary for inclusion in telemetry events.
        /// </summary>
        System.Collections.Generic.IDictionary<string, string> GetModelTelemetry(Server deploymentServer = null);

        /// <summary>
        /// Saves any changes to user options.
        /// </summary>
        void SaveUserOptions();
    }
}
