/*
 * The model wrapper builds one wrapper collection per TOM collection in its constructor.
 * WrapChildren then fills them by wrapping every TOM child. WrapperFactory decides which wrapper
 * class each TOM object gets, creates it through reflection, wraps its children, initializes it
 * and only then sets its collection. Database wraps the handler's TOM database: every property
 * change is written, added to the undo manager, recorded in the handler's change log and raised as
 * PropertyChanged.
 */
using System.ComponentModel;
using System.Reflection;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>The wrapper of the TOM model: the root of the object tree.</summary>
    public sealed class Model : TabularNamedObject, IDescriptionObject, IAnnotationObject
    {
        /// <summary>
        /// Hides the base property with a typed view. The setter writes through to the base, so
        /// both always refer to the same TOM object.
        /// </summary>
        internal new TOM.Model MetadataObject { get => base.MetadataObject as TOM.Model; set => base.MetadataObject = value; }

        /// <summary>
        /// The collections are created here empty. WrapChildren fills them later, after
        /// construction.
        /// </summary>
        internal Model(TOM.Model model, TabularModelHandler handler) : base(model, handler)
        {
            Tables = new WrapperCollection<Table, TOM.Table, TOM.Model>("Tables", this, () => MetadataObject.Tables);
            Relationships = new WrapperCollection<SingleColumnRelationship, TOM.Relationship, TOM.Model>("Relationships", this, () => MetadataObject.Relationships);
            Perspectives = new WrapperCollection<Perspective, TOM.Perspective, TOM.Model>("Perspectives", this, () => MetadataObject.Perspectives);
            Cultures = new WrapperCollection<Culture, TOM.Culture, TOM.Model>("Cultures", this, () => MetadataObject.Cultures);
            Roles = new WrapperCollection<ModelRole, TOM.ModelRole, TOM.Model>("Roles", this, () => MetadataObject.Roles);
            Expressions = new WrapperCollection<NamedExpression, TOM.NamedExpression, TOM.Model>("Expressions", this, () => MetadataObject.Expressions);
            DataSources = new WrapperCollection<DataSource, TOM.DataSource, TOM.Model>("DataSources", this, () => MetadataObject.DataSources);
            Functions = new WrapperCollection<Function, TOM.Function, TOM.Model>("Functions", this, () => MetadataObject.Functions);
            // Unlike the other collections, QueryGroups receives the TOM collection itself rather
            // than a function that reads it. It fills itself in CreateChildrenFromMetadata.
            QueryGroups = new QueryGroupCollection("QueryGroups", MetadataObject.QueryGroups, this);
            Groups = new LogicalGroups(this);
        }

        /// <summary>
        /// Comes from the handler rather than from this model's TOM object.
        /// </summary>
        [Browsable(false)] public Database Database => Handler.WrapperDatabase;

        public WrapperCollection<Table, TOM.Table, TOM.Model> Tables { get; }
        public WrapperCollection<SingleColumnRelationship, TOM.Relationship, TOM.Model> Relationships { get; }
        public WrapperCollection<Perspective, TOM.Perspective, TOM.Model> Perspectives { get; }
        public WrapperCollection<Culture, TOM.Culture, TOM.Model> Cultures { get; }
        public WrapperCollection<ModelRole, TOM.ModelRole, TOM.Model> Roles { get; }
        public WrapperCollection<NamedExpression, TOM.NamedExpression, TOM.Model> Expressions { get; }
        public WrapperCollection<DataSource, TOM.DataSource, TOM.Model> DataSources { get; }
        /// <summary>The user-defined DAX functions (from compatibility level 1702).</summary>
        public WrapperCollection<Function, TOM.Function, TOM.Model> Functions { get; }
        /// <summary>The Power Query folders of the model.</summary>
        public QueryGroupCollection QueryGroups { get; }
        /// <summary>
        /// Groups is created last, after all collections exist.
        /// </summary>
        [Browsable(false)] public LogicalGroups Groups { get; }
        /// <summary>The table groups of the tree, by name (the groups the tables name, gathered when first read).</summary>
        [Browsable(false)] public Dictionary<string, TableGroup> TableGroups
        {
            // Each read scans the tables and adds a group for any name not yet present. It returns
            // the same TableGroup instance for a name on later reads.
            get
            {
                // Keys ignore case, so tables named "Finance" and "finance" share the group
                // created for whichever comes first.
                foreach (var name in Tables.Select(t => t.TableGroup).Where(n => !string.IsNullOrEmpty(n)))
                    if (!tableGroups.ContainsKey(name)) tableGroups[name] = new TableGroup(this, name);
                return tableGroups;
            }
        }
        private readonly Dictionary<string, TableGroup> tableGroups = new Dictionary<string, TableGroup>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Flattens each table's calendars in table order. These properties are recomputed on every
        /// enumeration.
        /// </summary>
        [Browsable(false)] public IEnumerable<Calendar> AllCalendars => Tables.SelectMany(t => t.Calendars);

        [Browsable(false)] public IEnumerable<CalculationGroupTable> CalculationGroups => Tables.OfType<CalculationGroupTable>();
        [Browsable(false)] public IEnumerable<Partition> AllPartitions => Tables.SelectMany(t => t.Partitions);
        [Browsable(false)] public IEnumerable<Measure> AllMeasures => Tables.SelectMany(t => t.Measures);
        [Browsable(false)] public IEnumerable<Column> AllColumns => Tables.SelectMany(t => t.Columns);

        /// <summary>
        /// Each setter passes SetValue the property name, old value, new value and a write to the
        /// TOM model.
        /// </summary>
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value, v => MetadataObject.Description = v); }
        public ModeType DefaultMode { get => MetadataObject.DefaultMode; set => SetValue(nameof(DefaultMode), DefaultMode, value, v => MetadataObject.DefaultMode = v); }
        public bool DiscourageImplicitMeasures { get => MetadataObject.DiscourageImplicitMeasures; set => SetValue(nameof(DiscourageImplicitMeasures), DiscourageImplicitMeasures, value, v => MetadataObject.DiscourageImplicitMeasures = v); }
        public string Culture { get => MetadataObject.Culture; set => SetValue(nameof(Culture), Culture, value, v => MetadataObject.Culture = v); }

        /// <summary>
        /// The model is the root and can never be deleted.
        /// </summary>
        public override bool CanDelete(out string message) { message = LocalizableStrings.CannotDeleteObject; return false; }

        /// <summary>
        /// Called by WrapperFactory after construction. Each TOM child is wrapped into its matching
        /// collection, one collection after another.
        /// </summary>
        internal override void WrapChildren()
        {
            foreach (TOM.Table t in MetadataObject.Tables) WrapperFactory.Wrap(t, Tables);
            foreach (TOM.Relationship r in MetadataObject.Relationships) WrapperFactory.Wrap(r, Relationships);
            foreach (TOM.Perspective p in MetadataObject.Perspectives) WrapperFactory.Wrap(p, Perspectives);
            foreach (TOM.Culture c in MetadataObject.Cultures) WrapperFactory.Wrap(c, Cultures);
            foreach (TOM.ModelRole r in MetadataObject.Roles) WrapperFactory.Wrap(r, Roles);
            foreach (TOM.NamedExpression e in MetadataObject.Expressions) WrapperFactory.Wrap(e, Expressions);
            foreach (TOM.DataSource d in MetadataObject.DataSources) WrapperFactory.Wrap(d, DataSources);
            foreach (TOM.Function f in MetadataObject.Functions) WrapperFactory.Wrap(f, Functions);
            QueryGroups.CreateChildrenFromMetadata();
        }
    }

    /// <summary>The wrapper of the TOM database that holds the model.</summary>
    public sealed partial class Database : ITabularObject
    {
        private readonly TabularModelHandler handler;
        internal Database(TabularModelHandler handler) { this.handler = handler; }

        internal TOM.Database TOMDatabase => handler.Database;
        /// <summary>
        /// Setters go through Set, so they are undoable and raise PropertyChanged.
        /// </summary>
        public string Name { get => TOMDatabase.Name; set => Set(nameof(Name), Name, value, v => TOMDatabase.Name = v); }
        public string ID => TOMDatabase.ID;
        public int CompatibilityLevel { get => TOMDatabase.CompatibilityLevel; set => Set(nameof(CompatibilityLevel), CompatibilityLevel, value, v => TOMDatabase.CompatibilityLevel = v); }
        public Microsoft.AnalysisServices.CompatibilityMode CompatibilityMode { get => TOMDatabase.CompatibilityMode; set => Set(nameof(CompatibilityMode), CompatibilityMode, value, v => TOMDatabase.CompatibilityMode = v); }
        /// <summary>
        /// Null when the TOM database is not attached to a server.
        /// </summary>
        public string ServerName => TOMDatabase.Server?.Name;

        public ObjectType ObjectType => ObjectType.Database;
        public Model Model => handler.Model;
        public bool IsRemoved => false;
        public void ReapplyReferences() { }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setting an equal value does nothing: no write, no undo entry and no event. Setting
        /// CompatibilityLevel from 1600 to 1600 is skipped.
        /// </summary>
        private void Set<T>(string name, T oldValue, T newValue, Action<T> write)
        {
            if (EqualityComparer<T>.Default.Equals(oldValue, newValue)) return;
            // The TOM database is written first, then the undo action and change record store the
            // old and new values.
            write(newValue);
            handler.UndoManager.Add(new Undo.UndoDatabasePropertyAction(this, name, oldValue, newValue));
            // The record has no object. The property is identified by DatabaseProperty.Key(name).
            handler.RecordChange(new Undo.ModelChangeRecord(Undo.ModelChangeKind.PropertyChanged, null, Undo.DatabaseProperty.Key(name), oldValue, newValue, name));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public override string ToString() => Name;
    }

    /// <summary>Creates the wrapper of a TOM object (and of everything it holds) in its collection.</summary>
    internal static class WrapperFactory
    {
        /// <summary>
        /// The first matching arm wins, so order matters. A table with a calculation group maps to
        /// CalculationGroupTable even if its first partition is calculated. Only the first
        /// partition decides CalculatedTable. TOM types with no arm give null.
        /// </summary>
        private static Type WrapperType(TOM.MetadataObject tom) => tom switch
        {
            TOM.Table t when t.CalculationGroup != null => typeof(CalculationGroupTable),
            TOM.Table t when t.Partitions.Count > 0 && t.Partitions[0].SourceType == TOM.PartitionSourceType.Calculated => typeof(CalculatedTable),
            TOM.Table => typeof(Table),
            TOM.DataColumn => typeof(DataColumn),
            TOM.CalculatedTableColumn => typeof(CalculatedTableColumn),
            TOM.CalculatedColumn => typeof(CalculatedColumn),
            TOM.Measure => typeof(Measure),
            TOM.KPI => typeof(KPI),
            TOM.Hierarchy => typeof(Hierarchy),
            TOM.Level => typeof(Level),
            TOM.Partition p when p.Source is TOM.MPartitionSource => typeof(MPartition),
            TOM.Partition p when p.Source is TOM.EntityPartitionSource => typeof(EntityPartition),
            TOM.Partition => typeof(Partition),
            TOM.SingleColumnRelationship => typeof(SingleColumnRelationship),
            TOM.Perspective => typeof(Perspective),
            TOM.Culture => typeof(Culture),
            TOM.ModelRole => typeof(ModelRole),
            TOM.TablePermission => typeof(TablePermission),
            TOM.NamedExpression => typeof(NamedExpression),
            TOM.ProviderDataSource => typeof(ProviderDataSource),
            TOM.StructuredDataSource => typeof(StructuredDataSource),
            TOM.CalculationItem => typeof(CalculationItem),
            TOM.Function => typeof(Function),
            TOM.Set => typeof(Set),
            TOM.Calendar => typeof(Calendar),
            TOM.CalendarColumnGroup => typeof(TimeUnitColumnAssociation),
            TOM.QueryGroup => typeof(QueryGroup),
            TOM.DataCoverageDefinition => typeof(DataCoverageDefinition),
            _ => null,
        };

        /// <summary>A wrapper for the TOM object, without placing it in a collection.</summary>
        internal static TabularObject WrapLoose(TOM.MetadataObject tom, TabularModelHandler handler)
        {
            var type = WrapperType(tom);
            if (type == null) return null;
            // The constructors are non-public, so reflection is asked for them. Each wrapper must
            // have a (TOM object, handler) constructor.
            var obj = (TabularObject)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { tom, handler }, null);
            (obj as TabularNamedObject)?.WrapChildren();
            // Children are wrapped before DoInit runs on the parent.
            obj.DoInit();
            return obj;
        }

        internal static TabularObject Wrap(TOM.MetadataObject tom, ITabularObjectCollection collection)
        {
            // WrapLoose returns null for TOM types that have no wrapper, and Wrap passes that null
            // on.
            var obj = WrapLoose(tom, collection.Handler);
            // Collection is set only after children are wrapped and DoInit has run, so it is still
            // null during both. Wrap sets the property but does not call Add on the collection.
            if (obj != null) obj.Collection = collection;
            return obj;
        }
    }
}
