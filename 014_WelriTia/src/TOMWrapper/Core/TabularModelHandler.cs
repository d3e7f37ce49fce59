using WelriTia.TOMWrapper.Undo;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    public partial interface ITabularModelHandler : IDisposable
    {
        TOM.Database Database { get; }
        Model Model { get; }
        /// <summary>A new session on the model's server (for queries); impersonated when settings are given.</summary>
        IServerSession NewServerSession(ImpersonationSettings impersonation = null);
        UndoManager UndoManager { get; }
        TabularTree Tree { get; }
        PowerBIGovernance PowerBIGovernance { get; }
        long Version { get; }
        string Source { get; }
        /// <summary>The ID the database had when loaded (the one to find it by on its server).</summary>
        string OriginalDatabaseId { get; }
        bool HasSerializeOptions { get; }
        Serialization.SerializeOptions SerializeOptions { get; set; }
        TabularObject GetWrapperObject(TOM.MetadataObject obj);
        /// <summary>The composite edits of the model (move, insert).</summary>
        ModelActions Actions { get; }
        void BeginUpdate(string undoName);
        void BeginUpdate(string undoName, Undo.UndoGroup group);
        void EndUpdate(bool undoable = true, bool rollback = false, bool cascade = false);
    }

    internal interface ITabularModelHandlerFactory
    {
        ITabularModelHandler FromServer(string serverNameOrConnectionString, string databaseName, TabularModelHandlerSettings settings = null);
        ITabularModelHandler FromNewModel(int compatibilityLevel = 1200, TabularModelHandlerSettings settings = null, bool pbiDatasetModel = false, string name = null);
        ITabularModelHandler FromDatabase(TOM.Database database, TabularModelHandlerSettings settings = null);
        ITabularModelHandler FromPath(string path, TabularModelHandlerSettings settings = null);
    }

    /// <summary>
    /// The object tree the UI shows: it is told of changed, inserted and removed nodes (a tree
    /// without a view ignores them); updates are batched while a lock is held.
    /// </summary>
    public class TabularTree
    {
        public TabularTree(TabularModelHandler handler) { Handler = handler; }
        protected TabularModelHandler Handler { get; }
        public int UpdateLocks { get; internal set; }
        public virtual void OnNodesChanged(ITabularObject nodeItem) { }
        public virtual void OnNodesInserted(ITabularObject parent, params ITabularObject[] children) { }
        public virtual void OnNodesRemoved(ITabularObject parent, params ITabularObject[] children) { }
        /// <summary>An object's membership of a perspective changed.</summary>
        public virtual void OnPerspectiveValueChanged(ITabularObject obj) => OnNodesChanged(obj);
    }

    /// <summary>What may be created in a model that Power BI Desktop edits.</summary>
    public sealed class PowerBIGovernance : PowerBI.IPowerBIGovernance
    {
        private readonly TabularModelHandler handler;
        internal PowerBIGovernance(TabularModelHandler handler) { this.handler = handler; }

        /// <summary>Outside Power BI Desktop anything may be created; inside, only DAX objects, unless unrestricted.</summary>
        public bool PbiDesktopFullyUnrestricted { get; set; }

        public bool AllowCreate(Type type)
        {
            if (!handler.IsPbiDesktop() || PbiDesktopFullyUnrestricted) return true;
            return type == typeof(Measure) || type == typeof(CalculatedTable)
                || type == typeof(CalculationGroupTable) || type == typeof(CalculationItem) || type == typeof(Hierarchy) || type == typeof(Level);
        }

        /// <summary>What may be created may be deleted (moving a measure to another table is both).</summary>
        public bool AllowDelete(Type type) => AllowCreate(type);

        /// <summary>A property may be edited where an object of its kind may be created (the type does not tell a calculated table from another).</summary>
        public bool AllowEditProperty(ObjectType objectType, string propertyName) =>
            !handler.IsPbiDesktop() || PbiDesktopFullyUnrestricted || objectType is ObjectType.Measure or ObjectType.Table
                or ObjectType.CalculationGroupTable or ObjectType.CalculationItem or ObjectType.Hierarchy or ObjectType.Level;
    }

    /// <summary>
    /// Holds one TOM database (from a .bim file, a new model or a server) and the wrappers of its
    /// objects; batches changes into undo steps and saves the model back.
    /// </summary>
    public sealed partial class TabularModelHandler : ITabularModelHandler
    {
        internal static TabularModelHandler Singleton { get; private set; }

        public TOM.Database Database { get; private set; }
        public Model Model { get; private set; }
        internal Database WrapperDatabase { get; private set; }
        public UndoManager UndoManager { get; }
        public TabularTree Tree { get; }
        public PowerBIGovernance PowerBIGovernance { get; }
        internal SemanticAnalysisCascader SemanticAnalysisCascader => cascader ??= new SemanticAnalysisCascader(this);
        private SemanticAnalysisCascader cascader;
        public ModelActions Actions => actions ??= new ModelActions(this);
        private ModelActions actions;
        internal DaxDependencies DaxDependencies => daxDependencies ??= new DaxDependencies(this);
        private DaxDependencies daxDependencies;
        internal TabularModelHandlerSettings Settings { get; }
        internal Dictionary<TOM.MetadataObject, TabularObject> WrapperLookup { get; } = new Dictionary<TOM.MetadataObject, TabularObject>();

        /// <summary>-1 when the model is not connected to a server.</summary>
        public long Version { get; internal set; } = -1;
        /// <summary>The file the model was loaded from (null for a new or a server model).</summary>
        public string Source { get; private set; }
        public bool HasSerializeOptions => serializeOptions != null;
        private Serialization.SerializeOptions serializeOptions;
        public Serialization.SerializeOptions SerializeOptions { get => serializeOptions ?? Serialization.SerializeOptions.Default; set => serializeOptions = value; }

        public int CompatibilityLevel => Database.CompatibilityLevel;

        public event EventHandler<ObjectChangedEventArgs> ObjectChanged;
        public event EventHandler<ObjectAddedEventArgs> ObjectAdded;
        public event EventHandler<ObjectDeletedEventArgs> ObjectDeleted;

        private TabularModelHandler(TabularModelHandlerSettings settings)
        {
            Settings = settings ?? TabularModelHandlerSettings.Default;
            UndoManager = new UndoManager(this);
            PowerBIGovernance = new PowerBIGovernance(this);
            Tree = new NullTree(this);
            Singleton = this;
        }

        /// <summary>Loads a model from a .bim file, a folder of JSON files (database.json) or a TMDL folder.</summary>
        internal TabularModelHandler(string path, TabularModelHandlerSettings settings = null) : this(settings)
        {
            var file = FindModelFile(path);
            if (file == null) throw new FileNotFoundException("No model file found.", path);
            Source = file;
            Load(ReadModel(file));
        }

        internal TabularModelHandler(int compatibilityLevel, TabularModelHandlerSettings settings = null, bool pbiDatasetModel = false, string name = null) : this(settings)
        {
            var db = new TOM.Database(name ?? "SemanticModel")
            {
                CompatibilityLevel = compatibilityLevel,
                CompatibilityMode = pbiDatasetModel ? Microsoft.AnalysisServices.CompatibilityMode.PowerBI : Microsoft.AnalysisServices.CompatibilityMode.AnalysisServices,
                Model = new TOM.Model(),
            };
            if (pbiDatasetModel) db.Model.DefaultPowerBIDataSourceVersion = TOM.PowerBIDataSourceVersion.PowerBI_V3;
            Load(db);
        }

        internal TabularModelHandler(TOM.Database database, TabularModelHandlerSettings settings = null) : this(settings)
        {
            Load(database);
            if (database.Server != null) Version = 0;
        }

        /// <summary>Connects to a server and opens one of its databases (by name or ID).</summary>
        internal TabularModelHandler(string serverNameOrConnectionString, string databaseName, TabularModelHandlerSettings settings = null) : this(settings)
        {
            var server = new TOM.Server();
            server.Connect(serverNameOrConnectionString.Contains("=") ? serverNameOrConnectionString : "Data Source=" + serverNameOrConnectionString);
            var db = server.Databases.FindByName(databaseName) ?? server.Databases.Find(databaseName) ?? throw new DatabaseNotFoundException();
            Load(db);
            Version = 0;
        }

        private void Load(TOM.Database database)
        {
            Database = database;
            database.Model ??= new TOM.Model();
            WrapperLookup.Clear();
            WrapperDatabase = new Database(this);
            Model = new Model(database.Model, this);
            Model.WrapChildren();
            UndoManager.Clear();
            changes.Clear();
            InvalidateSemantics();
        }

        public TabularObject GetWrapperObject(TOM.MetadataObject obj) => obj != null && WrapperLookup.TryGetValue(obj, out var w) ? w : null;

        #region Updates
        public void BeginUpdate(string undoName)
        {
            Tree.UpdateLocks++;
            UndoManager.BeginBatch(undoName);
        }

        /// <summary>Closes an update; with rollback, the changes of the outermost update are undone.</summary>
        public void EndUpdate(bool undoable = true, bool rollback = false, bool cascade = false)
        {
            if (Tree.UpdateLocks > 0) Tree.UpdateLocks--;
            UndoManager.EndBatch(rollback);
        }

        internal void RaiseEditObjectExpression(ITabularObject obj, ExpressionProperty property) { }
        internal void UpdateObject(ITabularObject obj) { }
        #endregion

        #region Change records (since the last load or save: what Revert and HasUnsavedChanges read)
        private readonly List<ModelChangeRecord> changes = new List<ModelChangeRecord>();
        internal IReadOnlyList<ModelChangeRecord> Changes => changes;
        internal void RecordChange(ModelChangeRecord record) => changes.Add(record);

        internal void DoObjectChanged(TabularObject obj, string propertyName, object oldValue, object newValue)
        {
            InvalidateSemantics();
            changes.Add(new ModelChangeRecord(ModelChangeKind.PropertyChanged, obj, propertyName, oldValue, newValue, propertyName));
            ObjectChanged?.Invoke(this, new ObjectChangedEventArgs(obj, propertyName, oldValue, newValue));
        }

        internal void DoObjectAdded(TabularObject obj, ITabularObjectCollection collection)
        {
            InvalidateSemantics();
            changes.Add(new ModelChangeRecord(ModelChangeKind.Added, obj, null, null, null, "Add", new ObjectSnapshot(obj, collection, collection.IndexOf(obj))));
            ObjectAdded?.Invoke(this, new ObjectAddedEventArgs(obj));
        }

        internal void DoObjectDeleted(TabularObject obj, ITabularObjectCollection collection, ObjectSnapshot snapshot)
        {
            InvalidateSemantics();
            changes.Add(new ModelChangeRecord(ModelChangeKind.Removed, obj, null, null, null, "Delete", snapshot));
            ObjectDeleted?.Invoke(this, new ObjectDeletedEventArgs(obj));
        }
        #endregion

        #region Saving
        /// <summary>Writes the model to a .bim file.</summary>
        public void Save(string path) => Save(path, Serialization.SaveFormat.ModelSchemaOnly);

        /// <summary>Writes the changes back to the connected database on its server.</summary>
        public void SaveDB()
        {
            if (Database.Server == null) throw new InvalidOperationException("The model is not connected to a server.");
            try
            {
                var result = Database.Model.SaveChanges();
                if (result.XmlaResults.ContainsErrors) throw new SaveDatabaseException(string.Join(Environment.NewLine, result.XmlaResults.SelectMany(r => r.Messages).Select(m => m.Description)), null);
            }
            catch (Exception ex) when (ex is not SaveDatabaseException)
            {
                throw new SaveDatabaseException(ex.Message, ex);
            }
            Version++;
            changes.Clear();
        }
        #endregion

        public void Dispose()
        {
            Database?.Server?.Disconnect();
            if (Singleton == this) Singleton = null;
        }
    }
}
