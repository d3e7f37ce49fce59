using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.Shared.Models;
using WelriTia.Shared.Services;
using WelriTia.Shared.Snapshot;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Serialization;
using WelriTia.UI.Resources;
using Model = WelriTia.TOMWrapper.Model;
using ITabularModelHandlerFactory = WelriTia.TOMWrapper.ITabularModelHandlerFactory;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Owns the open model: creates it (new, from a .bim file, a JSON or TMDL folder, or a database on a
    /// server), saves it back where it came from or to a new place and format, reverts and closes it,
    /// asking first when unsaved changes would be lost. It forwards the handler's change notifications
    /// (one UpdateComplete per finished edit, undo or redo) and tracks whether the model is dirty.
    /// </summary>
    internal partial class ModelManagerService : IModelManagerService
    {
        private readonly ITabularModelHandlerFactory handlerFactory;
        private readonly IFileDialogService fileDialogService;
        private readonly IMessageDialogService messageDialogService;
        private readonly IUserOptionsService userOptionsService;
        private readonly IConnectionPromptService connectionPromptService;
        private readonly IPreferencesProvider preferencesProvider;
        private ITabularModelHandler handler;
        private bool isDirty;
        private SnapshotModel snapshotModel;
        private ModelProcessingService processingService;

        public ModelManagerService(ITabularModelHandlerFactory handlerFactory, IFileDialogService fileDialogService,
            IMessageDialogService messageDialogService, IUserOptionsService userOptionsService,
            IConnectionPromptService connectionPromptService, IPreferencesProvider preferencesProvider, IPpuWorkspaceCache ppuWorkspaceCache)
        {
            // The handlers it opens read what is known of Power BI workspaces through their static hook.
            TabularModelHandler.PpuWorkspaceCache = ppuWorkspaceCache;
            this.handlerFactory = handlerFactory;
            this.fileDialogService = fileDialogService;
            this.messageDialogService = messageDialogService;
            this.userOptionsService = userOptionsService;
            this.connectionPromptService = connectionPromptService;
            this.preferencesProvider = preferencesProvider;
        }

        #region State
        public ITabularModelHandler ModelHandler => handler;
        public bool IsModelLoaded => handler != null;
        public bool IsDbConnected => handler?.Database?.Server != null;
        public bool IsDirty => handler != null && isDirty;
        public bool IsReloadingModel { get; private set; }
        public int CompatibilityLevel => handler?.Database?.CompatibilityLevel ?? 0;
        public UserOptions UserOptions { get; private set; } = new UserOptions();
        public LocalInstance LocalInstance => null;
        public IModelGovernance ModelGovernance => null;
        public IModelProcessingService ProcessingService => processingService ??= new ModelProcessingService(this);
        public ModelSourceDetail ModelSourceDetail => UiPreferences.Current.ModelSourceDetail;

        /// <summary>The file or folder the model was loaded from or last saved to (null for a new or a server model).</summary>
        public string ModelPath { get; private set; }

        public ModelDiskMode ModelDiskMode =>
            handler == null || ModelPath == null ? ModelDiskMode.Unsaved
            : File.Exists(ModelPath) ? ModelDiskMode.BimFile
            : File.Exists(Path.Combine(ModelPath, "database.json")) ? ModelDiskMode.Folder
            : ModelDiskMode.TmdlFolder;

        /// <summary>A model from disk that also has a workspace database; this program opens models without one.</summary>
        public WorkspaceMode WorkspaceMode => WorkspaceMode.None;
        public bool IsWorkspaceMode => false;
        public string WorkspaceSource => null;
        public string ModelBaseDirectory => ModelPath == null ? null : File.Exists(ModelPath) ? Path.GetDirectoryName(ModelPath) : ModelPath;

        /// <summary>The model's snapshot, made when it is loaded or saved; an unsaved model has an empty one.</summary>
        public SnapshotModel SnapshotModel => snapshotModel ??= new SnapshotModel(new Microsoft.AnalysisServices.Tabular.Model());
        #endregion

        #region Events
        public event EventHandler<ModelLoadedEventArgs> ModelLoaded;
        public event EventHandler<EventArgs> ModelUnloaded;
        public event EventHandler<ITabularNamedObject> StructureChanged;
        public event EventHandler UpdateComplete;
        public event EventHandler<ObjectChangedEventArgs> ObjectChanged;
        public event EventHandler<ObjectDeletedEventArgs> ObjectDeleted;
        public event EventHandler ModelDirtyChanged;
        public event EventHandler<SemanticAnalysisCompletedEventArgs> SemanticAnalysisCompleted;
        public event EventHandler<CompatibilityLevelChangedEventArgs> CompatibilityLevelChanged;
        public event EventHandler ModelSaved;
        public event EventHandler ModelReverted;
        #endregion

        #region Titles
        public string GetModelTitle(bool useCompactPaths = false) => GetModelTitle(ModelSourceDetail, useCompactPaths);

        public string GetModelTitle(ModelSourceDetail detail, bool useCompactPaths = false)
        {
            var parts = GetModelTitleParts(detail, useCompactPaths);
            return parts.HasLocation ? parts.Name + " (" + parts.Location + ")" : parts.Name;
        }

        /// <summary>The model's name, and where it is: its file or folder, or its server.</summary>
        public ModelTitleParts GetModelTitleParts(ModelSourceDetail detail, bool useCompactPaths = false)
        {
            if (handler == null) return new ModelTitleParts(string.Empty, null);
            if (detail == ModelSourceDetail.Hidden) return new ModelTitleParts(handler.Database.Name, null);
            var location = IsDbConnected ? handler.Database.Server.Name : detail.ApplyToPath(ModelPath);
            return new ModelTitleParts(handler.Database.Name, location);
        }
        #endregion

        #region Loading
        private void SetHandler(ITabularModelHandler newHandler, string path)
        {
            UnloadHandler();
            handler = newHandler;
            ModelPath = path;
            isDirty = false;
            snapshotModel = null;
            UserOptions = LoadUserOptions();
            handler.UndoManager.UndoStateChanged += UndoManager_UndoStateChanged;
            if (handler is TabularModelHandler tabularHandler)
            {
                tabularHandler.ObjectChanged += Handler_ObjectChanged;
                tabularHandler.ObjectDeleted += Handler_ObjectDeleted;
                tabularHandler.ObjectAdded += Handler_ObjectAdded;
                // Telemetry masks the loaded model's names from here on.
                WelriTia.Shared.Services.SensitiveProcessor.SetSensitiveFromModel(tabularHandler.Database.Model);
            }
            ModelLoaded?.Invoke(this, new ModelLoadedEventArgs { ModelHandler = handler });
            ModelDirtyChanged?.Invoke(this, EventArgs.Empty);
            AnalyzeSemantics();
        }

        private UserOptions LoadUserOptions()
        {
            try
            {
                if (IsDbConnected) return userOptionsService.LoadForServerModel(handler.Database.Server.Name, handler.Database.Name) ?? new UserOptions();
                if (ModelPath != null) return userOptionsService.LoadForModelFile(ModelPath) ?? new UserOptions();
            }
            catch (Exception)
            {
                // Unreadable user options are replaced by defaults; the model itself is unaffected.
            }
            return new UserOptions();
        }

        private void UnloadHandler()
        {
            if (handler == null) return;
            handler.UndoManager.UndoStateChanged -= UndoManager_UndoStateChanged;
            if (handler is TabularModelHandler tabularHandler)
            {
                tabularHandler.ObjectChanged -= Handler_ObjectChanged;
                tabularHandler.ObjectDeleted -= Handler_ObjectDeleted;
                tabularHandler.ObjectAdded -= Handler_ObjectAdded;
            }
            var old = handler;
            handler = null;
            ModelPath = null;
            isDirty = false;
            ModelUnloaded?.Invoke(this, EventArgs.Empty);
            old.Dispose();
        }

        private void UndoManager_UndoStateChanged(object sender, EventArgs e)
        {
            // Clearing the undo stack (a load or a save) is no edit.
            if (handler.UndoManager.UndoSize == 0 && handler.UndoManager.RedoSize == 0) return;
            SetDirty(true);
            UpdateComplete?.Invoke(this, EventArgs.Empty);
            AnalyzeSemantics();
        }

        private void Handler_ObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            SetDirty(true);
            ObjectChanged?.Invoke(this, e);
            if (e.PropertyName == "Name" && e.TabularObject is ITabularNamedObject named) StructureChanged?.Invoke(this, named);
            AnalyzeSemanticsAfterEdit();
            if (e.PropertyName == nameof(Microsoft.AnalysisServices.Tabular.Database.CompatibilityLevel) && e.OldValue is int oldLevel && e.NewValue is int newLevel)
                CompatibilityLevelChanged?.Invoke(this, new CompatibilityLevelChangedEventArgs(oldLevel, newLevel));
        }

        private void Handler_ObjectAdded(object sender, ObjectAddedEventArgs e)
        {
            SetDirty(true);
            if (e.TabularObject is ITabularNamedObject named) StructureChanged?.Invoke(this, named);
        }

        private void Handler_ObjectDeleted(object sender, ObjectDeletedEventArgs e)
        {
            SetDirty(true);
            ObjectDeleted?.Invoke(this, e);
            if (e.TabularObject is ITabularNamedObject named) StructureChanged?.Invoke(this, named);
        }

        private void SetDirty(bool dirty)
        {
            if (isDirty == dirty) return;
            isDirty = dirty;
            ModelDirtyChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanNewModel() => true;

        /// <summary>A new model at the compatibility level the user picks (nothing happens when the user cancels).</summary>
        public void NewModel()
        {
            if (!UnsavedModelCheck()) return;
            var source = Program.DI<INewModelService>().NewModel();
            if (source == null) return;
            NewModel(source.CompatibilityLevel, source.PowerBI);
        }

        internal void NewModel(int compatibilityLevel, bool pbiDatasetModel)
        {
            SetHandler(handlerFactory.FromNewModel(compatibilityLevel, null, pbiDatasetModel), null);
            isDirty = true;
            ModelDirtyChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanOpenFromFile() => true;
        public bool CanOpenFromFolder() => true;
        public bool CanOpenFromDb() => true;

        public void OpenFromFile()
        {
            if (!UnsavedModelCheck()) return;
            var result = fileDialogService.OpenModelFile();
            if (result.Cancel) return;
            OpenFromFile(result.Path, true);
        }

        /// <summary>Opens a .bim file or a model folder; a failure is shown and leaves the open model as it was.</summary>
        public void OpenFromFile(string filePath, bool skipWorkspaceDatabase)
        {
            ITabularModelHandler loaded;
            try
            {
                loaded = handlerFactory.FromPath(filePath);
            }
            catch (Exception ex)
            {
                messageDialogService.ShowError(Strings.ErrorLoadingModelFromFile, ex.Message, ex, "OpenModel");
                return;
            }
            SetHandler(loaded, Directory.Exists(filePath) ? filePath : loaded.Source ?? filePath);
            Program.DI<IMruManager>()?.AddModel(ModelPath);
        }

        public void OpenFromFolder()
        {
            if (!UnsavedModelCheck()) return;
            var result = fileDialogService.OpenModelFolder();
            if (result.Cancel) return;
            OpenFromFile(result.Path, true);
        }

        /// <summary>The first command-line argument that names a model file or folder is opened.</summary>
        public void OpenFromArgs(string[] args)
        {
            var path = args?.FirstOrDefault(a => File.Exists(a) || Directory.Exists(a));
            if (path != null) OpenFromFile(path, true);
        }

        /// <summary>Asks for a server and a database and opens that database, connected: saving writes back to it.</summary>
        public void OpenFromDB()
        {
            if (!UnsavedModelCheck()) return;
            var settings = new TableImportSettings();
            if (!connectionPromptService.ShowConnectionPrompt(settings, new ConnectionPromptConfiguration { CustomTitle = Strings.LoadModelDB }))
                return;
            OpenFromDB(settings.Server, settings.Database);
        }

        internal void OpenFromDB(string server, string database)
        {
            ITabularModelHandler loaded;
            try
            {
                loaded = handlerFactory.FromServer(server, database);
            }
            catch (Exception ex)
            {
                messageDialogService.ShowError(Strings.ErrorLoadingDB, ex.Message, ex, "OpenModelFromDB", true);
                return;
            }
            SetHandler(loaded, null);
            Program.DI<IRecentServersManager>()?.Add(new Dialogs.ConnectionProfile(server, AuthenticationMode.Integrated, string.Empty, ModelAccessMode.ReadWrite, Dialogs.ConnectAsDialog.DefaultStatusBarColor));
        }

        /// <summary>Closes the model, after asking about unsaved changes.</summary>
        public void CloseModel()
        {
            if (!UnsavedModelCheck()) return;
            UnloadHandler();
        }

        public bool CanRevert() => handler != null && (ModelPath != null || IsDbConnected);

        /// <summary>Loads the model again from where it came from, dropping the unsaved changes.</summary>
        public void Revert()
        {
            if (!CanRevert()) return;
            IsReloadingModel = true;
            try
            {
                var reloaded = IsDbConnected
                    ? handlerFactory.FromServer(handler.Database.Server.ConnectionString, handler.Database.Name)
                    : handlerFactory.FromPath(ModelPath);
                SetHandler(reloaded, ModelPath);
            }
            finally
            {
                IsReloadingModel = false;
            }
            ModelReverted?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Saving
        public bool CanSave() => handler != null;
        public bool CanSaveAs() => handler != null;
        public bool CanSaveAsFolder() => handler != null;

        /// <summary>
        /// Saves where the model came from: back to its server, or to its file or folder in the same
        /// format. A model with no place yet is saved as a new file.
        /// </summary>
        public bool Save()
        {
            if (handler == null) return false;
            if (IsDbConnected) return Saved(() => ((TabularModelHandler)handler).SaveDB());
            switch (ModelDiskMode)
            {
                case ModelDiskMode.Unsaved: return SaveAs();
                case ModelDiskMode.BimFile: return SaveTo(ModelPath, SaveFormat.ModelSchemaOnly);
                case ModelDiskMode.Folder: return SaveTo(ModelPath, SaveFormat.WelriTiaFolder);
                default: return SaveTo(ModelPath, SaveFormat.TMDL);
            }
        }

        public bool SaveAs()
        {
            if (handler == null) return false;
            var result = fileDialogService.SaveAs(false, false);
            if (result.Cancel) return false;
            return SaveTo(result.Path, SaveFormat.ModelSchemaOnly);
        }

        public bool SaveAsFolder(bool useTmdl)
        {
            if (handler == null) return false;
            var result = fileDialogService.SaveAsFolder(false);
            if (result.Cancel) return false;
            return SaveTo(result.Path, useTmdl ? SaveFormat.TMDL : SaveFormat.WelriTiaFolder);
        }

        /// <summary>
        /// Writes the model to the path in the format; from then on the model is saved there (a server
        /// model becomes a model on disk).
        /// </summary>
        internal bool SaveTo(string path, SaveFormat format)
        {
            // The model is where it was saved to before ModelSaved is raised.
            if (!Saved(() =>
            {
                ((TabularModelHandler)handler).Save(path, format);
                if (IsDbConnected) handler.Database.Server.Disconnect();
                ModelPath = path;
            })) return false;
            Program.DI<IMruManager>()?.AddModel(path);
            return true;
        }

        private bool Saved(Action save)
        {
            try
            {
                save();
            }
            catch (Exception ex)
            {
                messageDialogService.ShowError(Strings.UnableToSaveMetadataTitle, ex.Message, ex, "SaveModel");
                return false;
            }
            snapshotModel = null;
            SetDirty(false);
            SaveUserOptions();
            ModelSaved?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public bool SaveBeforeExternalFileOperation()
        {
            if (handler == null || !IsDirty || ModelDiskMode == ModelDiskMode.Unsaved) return false;
            return Save();
        }

        public async Task RunExternalFileOperationAsync(Func<Task> operation)
        {
            SaveBeforeExternalFileOperation();
            await operation();
            ReloadAfterExternalChange();
        }

        public async Task RunExternalFileOperationDiscardingEditsAsync(Func<Task> operation)
        {
            await operation();
            ReloadAfterExternalChange();
        }

        private void ReloadAfterExternalChange()
        {
            if (handler == null || ModelPath == null) return;
            IsReloadingModel = true;
            try { SetHandler(handlerFactory.FromPath(ModelPath), ModelPath); }
            finally { IsReloadingModel = false; }
        }

        /// <summary>
        /// Asks whether to save a model with unsaved changes: Yes saves (a failed or cancelled save
        /// keeps the model), No drops the changes, Cancel keeps the model. True when the caller may go on.
        /// </summary>
        public bool UnsavedModelCheck()
        {
            if (!IsDirty) return DocumentsApproveModelChange();
            var answer = messageDialogService.ShowPrompt(Strings.UnsavedChangesTitle, string.Format(Strings.UnsavedChangesMessage, handler.Database.Name),
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            return answer switch
            {
                DialogResult.Yes => Save() && DocumentsApproveModelChange(),
                DialogResult.No => DocumentsApproveModelChange(),
                _ => false
            };
        }

        public void SaveUserOptions()
        {
            if (handler == null) return;
            try
            {
                if (IsDbConnected) userOptionsService.SaveForServerModel(handler.Database.Server.Name, handler.Database.Name, UserOptions);
                else if (ModelPath != null) userOptionsService.SaveForModel(ModelPath, UserOptions);
            }
            catch (Exception)
            {
                // The user options are a convenience: failing to write them never fails a save.
            }
        }
        #endregion

        #region Deployment and settings
        public bool CanDeploy() => handler != null;

        /// <summary>Deploys the open model (with its unsaved changes) through the deployment service.</summary>
        public void Deploy() => Program.DI<IDeploymentService>().Deploy(this);

        public bool CanShowSerializeOptions() => handler != null && (ModelDiskMode is ModelDiskMode.Folder or ModelDiskMode.TmdlFolder);

        public void UpdateSettings() { }

        public IDictionary<string, string> GetModelTelemetry(Server deploymentServer = null)
        {
            var properties = new Dictionary<string, string>();
            if (handler == null) return properties;
            properties["CompatibilityLevel"] = CompatibilityLevel.ToString();
            properties["ModelDiskMode"] = ModelDiskMode.ToString();
            properties["IsDbConnected"] = IsDbConnected.ToString();
            properties["Tables"] = handler.Model.Tables.Count.ToString();
            properties["Measures"] = handler.Model.AllMeasures.Count().ToString();
            return properties;
        }
        #endregion
    }
}
