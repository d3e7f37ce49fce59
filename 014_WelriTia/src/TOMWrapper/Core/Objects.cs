/*
 * Wraps the Tabular Object Model's metadata objects (columns, measures, KPIs, hierarchies, levels,
 * partitions, relationships, perspectives, roles, table permissions, named expressions and data
 * sources) in classes whose public properties read straight from the TOM object and write through
 * SetValue. Each wrapper keeps its TOM object in MetadataObject, re-typed per class with a `new`
 * property, and SetValue receives the property name, the old value, the new value and a lambda
 * that performs the actual TOM write. References between objects are stored as TOM objects and
 * mapped back to wrappers through the handler's GetWrapperObject. Static CreateNew methods build
 * the TOM object, pick a free name in the parent collection and add the wrapper to it, while
 * WrapChildren wraps owned sub-objects either into a collection or loose. Composite edits bracket
 * their writes with Handler.BeginUpdate and EndUpdate, and [Browsable(false)] keeps derived and
 * navigation members out of property views.
 */
using System.ComponentModel;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    public abstract partial class Column : TabularNamedObject, IHideableObject, IDescriptionObject, IAnnotationObject, IDaxObject, ITabularTableObject, ILineageTagObject, IFormattableObject
    {
        /// <summary>
        /// Re-types the base class's metadata object as a TOM column; the as-cast gives null when
        /// the stored object is of another kind, and the setter stores whatever it is given on the
        /// base.
        /// </summary>
        internal new TOM.Column MetadataObject { get => base.MetadataObject as TOM.Column; set => base.MetadataObject = value; }
        /// <summary>Whether the server can query the object (Ready) or why not.</summary>
        [Browsable(false)] public TOM.ObjectState State => MetadataObject.State;
        /// <summary>
        /// Protected on an abstract class, so column wrappers are built through subclasses such as
        /// the two below.
        /// </summary>
        protected Column(TOM.Column column, TabularModelHandler handler) : base(column, handler) { }
        /// <summary>The relationships that start or end at this column.</summary>
        [Browsable(false)] public IEnumerable<SingleColumnRelationship> UsedInRelationships => Model.Relationships.Where(r => r.FromColumn == this || r.ToColumn == this);

        /// <summary>
        /// Asks the handler for the wrapper of the TOM column's parent table; the as-cast yields
        /// null when no Table wrapper comes back, and DaxObjectFullName and DaxTableName below
        /// dereference this result without a null check.
        /// </summary>
        [Browsable(false)] public Table Table => Handler.GetWrapperObject(MetadataObject.Table) as Table;
        /// <summary>
        /// Every writable property here follows this shape: the getter reads TOM directly, and the
        /// setter hands SetValue the property name, the current value, the new value and a lambda
        /// that writes into the TOM object, so the write itself happens inside SetValue.
        /// </summary>
        public bool IsHidden { get => MetadataObject.IsHidden; set => SetValue(nameof(IsHidden), IsHidden, value, v => MetadataObject.IsHidden = v); }
        /// <summary>
        /// Derived from IsHidden and hidden from property views; it has no storage of its own and
        /// can't be set.
        /// </summary>
        [Browsable(false)] public bool IsVisible => !IsHidden;
        public bool IsKey { get => MetadataObject.IsKey; set => SetValue(nameof(IsKey), IsKey, value, v => MetadataObject.IsKey = v); }
        public DataType DataType { get => MetadataObject.DataType; set => SetValue(nameof(DataType), DataType, value, v => MetadataObject.DataType = v); }
        /// <summary>
        /// Read-only: the wrapper offers no way to change whether TOM treats the data type as
        /// inferred.
        /// </summary>
        [Browsable(false)] public bool IsDataTypeInferred => MetadataObject.IsDataTypeInferred;
        /// <summary>
        /// Carriage returns are stripped before the value reaches SetValue, so "a\r\nb" is stored
        /// as "a\nb", and a text that differs from the current one only by \r arrives as the same
        /// text.
        /// </summary>
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value?.Replace("\r", ""), v => MetadataObject.Description = v); }
        public string DisplayFolder { get => MetadataObject.DisplayFolder; set => SetValue(nameof(DisplayFolder), DisplayFolder, value, v => MetadataObject.DisplayFolder = v); }
        public string FormatString { get => MetadataObject.FormatString; set => SetValue(nameof(FormatString), FormatString, value, v => MetadataObject.FormatString = v); }
        public string DataCategory { get => MetadataObject.DataCategory; set => SetValue(nameof(DataCategory), DataCategory, value, v => MetadataObject.DataCategory = v); }
        public TOM.AggregateFunction SummarizeBy { get => MetadataObject.SummarizeBy; set => SetValue(nameof(SummarizeBy), SummarizeBy, value, v => MetadataObject.SummarizeBy = v); }
        public bool IsNullable { get => MetadataObject.IsNullable; set => SetValue(nameof(IsNullable), IsNullable, value, v => MetadataObject.IsNullable = v); }
        public string LineageTag { get => MetadataObject.LineageTag; set => SetValue(nameof(LineageTag), LineageTag, value, v => MetadataObject.LineageTag = v); }
        public string SourceLineageTag { get => MetadataObject.SourceLineageTag; set => SetValue(nameof(SourceLineageTag), SourceLineageTag, value, v => MetadataObject.SourceLineageTag = v); }
        /// <summary>
        /// The sort-by column is held in TOM as a column reference, not a name.
        /// </summary>
        public Column SortByColumn
        {
            // Maps the stored TOM column back to its wrapper; null when none is set or no Column
            // wrapper is found.
            get => Handler.GetWrapperObject(MetadataObject.SortByColumn) as Column;
            // Unwraps with ?. so assigning null clears the sort-by column in TOM.
            set => SetValue(nameof(SortByColumn), SortByColumn, value, v => MetadataObject.SortByColumn = v?.MetadataObject);
        }

        /// <summary>
        /// Brackets the name for DAX and doubles any closing bracket inside it: the name
        /// Sales]Total becomes [Sales]]Total].
        /// </summary>
        [Browsable(false)] public string DaxObjectName => "[" + Name.Replace("]", "]]") + "]";
        /// <summary>
        /// Concatenates the table's DAX name with the bracketed column name; Table must be non-null
        /// here.
        /// </summary>
        [Browsable(false)] public string DaxObjectFullName => Table.DaxObjectName + DaxObjectName;
        [Browsable(false)] public string DaxTableName => Table.DaxObjectName;
        /// <summary>
        /// Backing field for ReferencedBy: created on first read and then reused for the life of
        /// this wrapper.
        /// </summary>
        private Utils.ReferencedByList referencedBy;
        [Browsable(false)] public Utils.ReferencedByList ReferencedBy => referencedBy ??= new Utils.ReferencedByList(this);

        /// <summary>
        /// Backing field for InPerspective, made lazily; the indexer holds this column and reads
        /// membership from TOM on each access, so it keeps no results of its own.
        /// </summary>
        private PerspectiveIndexer inPerspective;
        [Browsable(false)] public PerspectiveIndexer InPerspective => inPerspective ??= new PerspectiveIndexer(this);

        /// <summary>A column used by a relationship, a hierarchy level or a sort-by can't be deleted.</summary>
        public override bool CanDelete(out string message)
        {
            // The message is reset first, so a later non-null value can only come from one of the
            // checks below.
            message = null;
            // The checks run in order and stop at the first hit: a column that is both in a
            // relationship and in a hierarchy level reports only the relationship message.
            // Hierarchies are searched only in the column's own table.
            if (Model.Relationships.Any(r => r.FromColumn == this || r.ToColumn == this)) message = LocalizableStrings.ColumnUsedInRelationship;
            else if (Table.Hierarchies.Any(h => h.Levels.Any(l => l.Column == this))) message = LocalizableStrings.ColumnUsedInHierarchy;
            // A null message means no check matched, which is the only case that returns true.
            return message == null;
        }
    }

    /// <summary>
    /// Concrete column wrapper that adds SourceColumn and, unlike the calculated-table column,
    /// offers a CreateNew.
    /// </summary>
    public sealed class DataColumn : Column
    {
        internal new TOM.DataColumn MetadataObject { get => base.MetadataObject as TOM.DataColumn; set => base.MetadataObject = value; }
        /// <summary>
        /// Private, so within this file new data columns come only from CreateNew.
        /// </summary>
        private DataColumn(TOM.DataColumn column, TabularModelHandler handler) : base(column, handler) { }
        public string SourceColumn { get => MetadataObject.SourceColumn; set => SetValue(nameof(SourceColumn), SourceColumn, value, v => MetadataObject.SourceColumn = v); }

        public static DataColumn CreateNew(Table parent, string name = null)
        {
            // Falls back to "New Column" when name is null, empty or whitespace, then lets
            // GetNewName pick a name that is free among the table's columns; every new column
            // starts with the String data type.
            var tom = new TOM.DataColumn { Name = parent.Columns.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Column" : name), DataType = TOM.DataType.String };
            // A lineage tag, a fresh GUID string, is set only when the handler's compatibility
            // level is 1540 or more; below that it stays unset.
            if (parent.Handler.CompatibilityLevel >= 1540) tom.LineageTag = Guid.NewGuid().ToString();
            // The wrapper is made before it joins the table; the Add on the next line is what
            // places the column in the table's collection.
            var column = new DataColumn(tom, parent.Handler);
            parent.Columns.Add(column);
            return column;
        }
    }

    /// <summary>
    /// Column wrapper of a calculated table, with its own SourceColumn and no CreateNew.
    /// </summary>
    public sealed class CalculatedTableColumn : Column
    {
        internal new TOM.CalculatedTableColumn MetadataObject { get => base.MetadataObject as TOM.CalculatedTableColumn; set => base.MetadataObject = value; }
        private CalculatedTableColumn(TOM.CalculatedTableColumn column, TabularModelHandler handler) : base(column, handler) { }
        public string SourceColumn { get => MetadataObject.SourceColumn; set => SetValue(nameof(SourceColumn), SourceColumn, value, v => MetadataObject.SourceColumn = v); }
        /// <summary>
        /// Always refuses deletion with a fixed message, replacing Column's relationship and
        /// hierarchy checks entirely.
        /// </summary>
        public override bool CanDelete(out string message) { message = LocalizableStrings.CannotDeleteCalculatedTableColumn; return false; }
    }

    /// <summary>Whether an object shows in each perspective (kept in TOM's perspective tables).</summary>
    public sealed class PerspectiveIndexer
    {
        /// <summary>
        /// The object whose membership this indexer reads and writes; it may be a column, measure,
        /// hierarchy or table.
        /// </summary>
        private readonly TabularNamedObject obj;
        internal PerspectiveIndexer(TabularNamedObject obj) { this.obj = obj; }

        /// <summary>
        /// Resolves the table that holds the object: the parent table for a column, measure or
        /// hierarchy, the object itself for a table, and null for anything else.
        /// </summary>
        private Table Table => (obj as Column)?.Table ?? (obj as Measure)?.Table ?? (obj as Hierarchy)?.Table ?? obj as Table;

        public bool this[string perspective]
        {
            get
            {
                // Looks up the perspective, then that perspective's entry for the owning table,
                // both by name; a missing perspective or a table with no entry gives null.
                var pt = obj.Handler.Database.Model.Perspectives.Find(perspective)?.PerspectiveTables.Find(Table.Name);
                // So an unknown perspective name, or a table not in the perspective, reads as not
                // included.
                if (pt == null) return false;
                // A column, measure or hierarchy counts as included when its name is listed under
                // the table's entry; a table counts as included as soon as its entry exists, even
                // with no members listed.
                return obj switch
                {
                    Column c => pt.PerspectiveColumns.Contains(c.Name),
                    Measure m => pt.PerspectiveMeasures.Contains(m.Name),
                    Hierarchy h => pt.PerspectiveHierarchies.Contains(h.Name),
                    _ => true,
                };
            }
            set
            {
                // Reads the current state first; when it already matches the new value, nothing is
                // written and no undo action is recorded.
                var old = this[perspective];
                if (old == value) return;
                var p = obj.Handler.Database.Model.Perspectives[perspective];
                var pt = p.PerspectiveTables.Find(Table.Name);
                // Creates the table's entry when it is missing; so including a column in a
                // perspective whose table had no entry also makes the table itself read as
                // included from then on.
                if (pt == null) p.PerspectiveTables.Add(pt = new TOM.PerspectiveTable { Name = Table.Name });
                switch (obj)
                {
                    // Membership is stored by name: adding writes a new entry named after the
                    // column, removing deletes the entry with the column's name.
                    case Column c: if (value) pt.PerspectiveColumns.Add(new TOM.PerspectiveColumn { Name = c.Name }); else pt.PerspectiveColumns.Remove(c.Name); break;
                    case Measure m: if (value) pt.PerspectiveMeasures.Add(new TOM.PerspectiveMeasure { Name = m.Name }); else pt.PerspectiveMeasures.Remove(m.Name); break;
                    case Hierarchy h: if (value) pt.PerspectiveHierarchies.Add(new TOM.PerspectiveHierarchy { Name = h.Name }); else pt.PerspectiveHierarchies.Remove(h.Name); break;
                    // For a table, true needs nothing beyond the entry made above; false removes
                    // the whole table entry, and with it every column, measure and hierarchy
                    // listed under it.
                    default: if (!value) p.PerspectiveTables.Remove(pt); break;
                }
                // Records one undo action per actual change, with the old and new value and the
                // perspective name as path; the property name InPerspective is used for every
                // object kind.
                obj.Handler.UndoManager.Add(new Undo.UndoPathPropertyChangedAction(obj, nameof(Column.InPerspective), old, value, perspective));
            }
        }

        public void CopyFrom(PerspectiveIndexer other)
        {
            // Walks each perspective of this object's model and copies the other object's
            // membership into it; where both already agree the setter returns early, so only the
            // differences add undo actions.
            foreach (var p in obj.Handler.Database.Model.Perspectives) this[p.Name] = other[p.Name];
        }
    }

    public sealed partial class Measure : TabularNamedObject, IHideableObject, IDescriptionObject, IAnnotationObject, IExpressionObject, IDaxObject, IDaxDependantObject, ITabularTableObject, ILineageTagObject, IFormattableObject
    {
        internal new TOM.Measure MetadataObject { get => base.MetadataObject as TOM.Measure; set => base.MetadataObject = value; }
        private Measure(TOM.Measure measure, TabularModelHandler handler) : base(measure, handler) { }

        [Browsable(false)] public Table Table => Handler.GetWrapperObject(MetadataObject.Table) as Table;
        /// <summary>
        /// Like Description, the expression has its \r removed before SetValue, so text set here
        /// has \n line ends.
        /// </summary>
        public string Expression { get => MetadataObject.Expression; set => SetValue(nameof(Expression), Expression, value?.Replace("\r", ""), v => MetadataObject.Expression = v); }
        public string FormatString { get => MetadataObject.FormatString; set => SetValue(nameof(FormatString), FormatString, value, v => MetadataObject.FormatString = v); }
        /// <summary>The data type of the measure's result, as the engine or the semantic analysis infers it.</summary>
        public DataType DataType => MetadataObject.DataType;
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value?.Replace("\r", ""), v => MetadataObject.Description = v); }
        public string DisplayFolder { get => MetadataObject.DisplayFolder; set => SetValue(nameof(DisplayFolder), DisplayFolder, value, v => MetadataObject.DisplayFolder = v); }
        public bool IsHidden { get => MetadataObject.IsHidden; set => SetValue(nameof(IsHidden), IsHidden, value, v => MetadataObject.IsHidden = v); }
        [Browsable(false)] public bool IsVisible => !IsHidden;
        public string LineageTag { get => MetadataObject.LineageTag; set => SetValue(nameof(LineageTag), LineageTag, value, v => MetadataObject.LineageTag = v); }
        public string SourceLineageTag { get => MetadataObject.SourceLineageTag; set => SetValue(nameof(SourceLineageTag), SourceLineageTag, value, v => MetadataObject.SourceLineageTag = v); }
        /// <summary>
        /// The KPI is a single owned object, not a member of a collection.
        /// </summary>
        public KPI KPI
        {
            // Maps the measure's TOM KPI back to its wrapper; null when the measure has none.
            get => Handler.GetWrapperObject(MetadataObject.KPI) as KPI;
            // The setter writes the KPI's TOM object into the measure, or clears it when given
            // null.
            set => SetValue(nameof(KPI), KPI, value, v => MetadataObject.KPI = v?.MetadataObject);
        }

        /// <summary>
        /// Same escaping as for columns: any ] inside the name is doubled within the brackets.
        /// </summary>
        [Browsable(false)] public string DaxObjectName => "[" + Name.Replace("]", "]]") + "]";
        [Browsable(false)] public string DaxObjectFullName => Table.DaxObjectName + DaxObjectName;
        [Browsable(false)] public string DaxTableName => Table.DaxObjectName;
        private Utils.ReferencedByList referencedBy;
        [Browsable(false)] public Utils.ReferencedByList ReferencedBy => referencedBy ??= new Utils.ReferencedByList(this);
        /// <summary>
        /// Backing field for DependsOn, created on first read and then kept like ReferencedBy.
        /// </summary>
        private Utils.DependsOnList dependsOn;
        [Browsable(false)] public Utils.DependsOnList DependsOn => dependsOn ??= new Utils.DependsOnList(this);
        private PerspectiveIndexer inPerspective;
        [Browsable(false)] public PerspectiveIndexer InPerspective => inPerspective ??= new PerspectiveIndexer(this);

        internal override void WrapChildren()
        {
            // The KPI has no collection to join, so it is wrapped loose; the KPI getter later
            // finds its wrapper through GetWrapperObject.
            if (MetadataObject.KPI != null) WrapperFactory.WrapLoose(MetadataObject.KPI, Handler);
        }

        public static Measure CreateNew(Table parent, string name = null, string expression = null)
        {
            // Name defaults to "New Measure" when blank and is made unique among the table's
            // measures; the expression may stay null.
            var tom = new TOM.Measure { Name = parent.Measures.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Measure" : name), Expression = expression };
            // Same lineage-tag rule as for data columns: only at compatibility level 1540 or more.
            if (parent.Handler.CompatibilityLevel >= 1540) tom.LineageTag = Guid.NewGuid().ToString();
            var measure = new Measure(tom, parent.Handler);
            parent.Measures.Add(measure);
            return measure;
        }

        /// <summary>
        /// A measure exposes one expression property; GetExpression and SetExpression ignore which
        /// property is passed and always use Expression.
        /// </summary>
        IEnumerable<ExpressionProperty> IExpressionObject.GetExpressionProperties() { yield return ExpressionProperty.Expression; }
        string IExpressionObject.GetExpression(ExpressionProperty p) => Expression;
        void IExpressionObject.SetExpression(ExpressionProperty p, string expression) => Expression = expression;
        ExpressionProperty? IExpressionObject.DefaultExpressionProperty => ExpressionProperty.Expression;
    }

    /// <summary>The KPI of a measure: an owned sub-object; it goes by its measure's name.</summary>
    public sealed class KPI : TabularObject, IDescriptionObject, IDaxDependantObject, IDaxObject
    {
        internal new TOM.KPI MetadataObject { get => base.MetadataObject as TOM.KPI; set => base.MetadataObject = value; }
        private KPI(TOM.KPI kpi, TabularModelHandler handler) : base(kpi, handler) { }
        /// <summary>
        /// The KPI reaches its measure through TOM's back reference; the DAX names below
        /// dereference it without a null check.
        /// </summary>
        [Browsable(false)] public Measure Measure => Handler.GetWrapperObject(MetadataObject.Measure) as Measure;
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value, v => MetadataObject.Description = v); }
        public string TargetExpression { get => MetadataObject.TargetExpression; set => SetValue(nameof(TargetExpression), TargetExpression, value, v => MetadataObject.TargetExpression = v); }
        public string StatusExpression { get => MetadataObject.StatusExpression; set => SetValue(nameof(StatusExpression), StatusExpression, value, v => MetadataObject.StatusExpression = v); }
        public string TrendExpression { get => MetadataObject.TrendExpression; set => SetValue(nameof(TrendExpression), TrendExpression, value, v => MetadataObject.TrendExpression = v); }
        public string StatusDescription { get => MetadataObject.StatusDescription; set => SetValue(nameof(StatusDescription), StatusDescription, value, v => MetadataObject.StatusDescription = v); }
        public string StatusGraphic { get => MetadataObject.StatusGraphic; set => SetValue(nameof(StatusGraphic), StatusGraphic, value, v => MetadataObject.StatusGraphic = v); }
        public string TargetDescription { get => MetadataObject.TargetDescription; set => SetValue(nameof(TargetDescription), TargetDescription, value, v => MetadataObject.TargetDescription = v); }
        public string TargetFormatString { get => MetadataObject.TargetFormatString; set => SetValue(nameof(TargetFormatString), TargetFormatString, value, v => MetadataObject.TargetFormatString = v); }
        public string TrendDescription { get => MetadataObject.TrendDescription; set => SetValue(nameof(TrendDescription), TrendDescription, value, v => MetadataObject.TrendDescription = v); }
        public string TrendGraphic { get => MetadataObject.TrendGraphic; set => SetValue(nameof(TrendGraphic), TrendGraphic, value, v => MetadataObject.TrendGraphic = v); }
        /// <summary>
        /// Builds an empty TOM KPI, wraps it, then assigns it through Measure.KPI, whose setter
        /// writes the TOM object into the measure; any KPI the measure had is replaced.
        /// </summary>
        public static KPI CreateNew(Measure measure) { var kpi = new KPI(new TOM.KPI(), measure.Handler); measure.KPI = kpi; return kpi; }

        /// <summary>
        /// The KPI is addressed in DAX by its measure's names.
        /// </summary>
        [Browsable(false)] public string DaxObjectName => Measure.DaxObjectName;
        [Browsable(false)] public string DaxObjectFullName => Measure.DaxObjectFullName;
        [Browsable(false)] public string DaxTableName => Measure.DaxTableName;
        private Utils.ReferencedByList referencedBy;
        [Browsable(false)] public Utils.ReferencedByList ReferencedBy => referencedBy ??= new Utils.ReferencedByList(this);
        private Utils.DependsOnList dependsOn;
        [Browsable(false)] public Utils.DependsOnList DependsOn => dependsOn ??= new Utils.DependsOnList(this);

        /// <summary>
        /// The name comes from the measure and can't be changed: the setter does nothing, and a KPI
        /// with no measure has a null name.
        /// </summary>
        string INamedObject.Name { get => Measure?.Name; set { } }
        /// <summary>
        /// -1, as the KPI has no position in any collection.
        /// </summary>
        int ITabularNamedObject.MetadataIndex => -1;
        bool ITabularNamedObject.CanDelete() => true;
        /// <summary>
        /// Deletion is always allowed and gives no message.
        /// </summary>
        bool ITabularNamedObject.CanDelete(out string message) { message = null; return true; }
        bool ITabularNamedObject.CanEditName() => false;
        /// <summary>
        /// Deleting clears the measure's KPI property through its setter rather than removing
        /// anything from a collection.
        /// </summary>
        void ITabularNamedObject.Delete() => Measure.KPI = null;
        /// <summary>
        /// There are no references to clear when a KPI goes.
        /// </summary>
        void ITabularNamedObject.RemoveReferences() { }

        /// <summary>
        /// Three expression properties, in the order status, target, trend.
        /// </summary>
        IEnumerable<ExpressionProperty> IExpressionObject.GetExpressionProperties() => new[] { ExpressionProperty.StatusExpression, ExpressionProperty.TargetExpression, ExpressionProperty.TrendExpression };
        /// <summary>
        /// The property is validated first; any property that is neither status nor target falls
        /// through to the trend expression.
        /// </summary>
        string IExpressionObject.GetExpression(ExpressionProperty p) { p.Validate(this); return p switch { ExpressionProperty.StatusExpression => StatusExpression, ExpressionProperty.TargetExpression => TargetExpression, _ => TrendExpression }; }
        void IExpressionObject.SetExpression(ExpressionProperty p, string expression)
        {
            p.Validate(this);
            // Same mapping as GetExpression: anything that is neither status nor target sets the
            // trend expression.
            switch (p)
            {
                case ExpressionProperty.StatusExpression: StatusExpression = expression; break;
                case ExpressionProperty.TargetExpression: TargetExpression = expression; break;
                default: TrendExpression = expression; break;
            }
        }
        /// <summary>
        /// A KPI has no default expression property, unlike the measure.
        /// </summary>
        ExpressionProperty? IExpressionObject.DefaultExpressionProperty => null;
    }

    public sealed partial class Hierarchy : TabularNamedObject, IHideableObject, IDescriptionObject, IAnnotationObject, ITabularTableObject
    {
        internal new TOM.Hierarchy MetadataObject { get => base.MetadataObject as TOM.Hierarchy; set => base.MetadataObject = value; }
        private Hierarchy(TOM.Hierarchy hierarchy, TabularModelHandler handler) : base(hierarchy, handler)
        {
            // Built in the constructor from a function that reads the hierarchy's TOM Levels when
            // called; level wrappers join it through WrapChildren and Level.CreateNew.
            Levels = new WrapperCollection<Level, TOM.Level, TOM.Hierarchy>("Levels", this, () => MetadataObject.Levels);
        }

        [Browsable(false)] public Table Table => Handler.GetWrapperObject(MetadataObject.Table) as Table;
        public WrapperCollection<Level, TOM.Level, TOM.Hierarchy> Levels { get; }
        public bool IsHidden { get => MetadataObject.IsHidden; set => SetValue(nameof(IsHidden), IsHidden, value, v => MetadataObject.IsHidden = v); }
        [Browsable(false)] public bool IsVisible => !IsHidden;
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value, v => MetadataObject.Description = v); }
        public string DisplayFolder { get => MetadataObject.DisplayFolder; set => SetValue(nameof(DisplayFolder), DisplayFolder, value, v => MetadataObject.DisplayFolder = v); }

        internal override void WrapChildren()
        {
            // Wraps each TOM level into the Levels collection, whereas the KPI and coverage
            // definition are wrapped loose.
            foreach (TOM.Level l in MetadataObject.Levels) WrapperFactory.Wrap(l, Levels);
        }

        public static Hierarchy CreateNew(Table parent, string name = null)
        {
            // Default name "New Hierarchy" when blank, made unique among the table's hierarchies;
            // the new hierarchy has no levels.
            var h = new Hierarchy(new TOM.Hierarchy { Name = parent.Hierarchies.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Hierarchy" : name) }, parent.Handler);
            parent.Hierarchies.Add(h);
            return h;
        }

        /// <summary>Adds a level for the column, last in the ordinal order.</summary>
        public Level AddLevel(Column column, string levelName = null)
        {
            // The level creation runs inside one update named "Add level".
            Handler.BeginUpdate("Add level");
            // Only a null levelName falls back to the column's name; an empty or whitespace name
            // passes on, and Level.CreateNew turns it into "New Level". The column is dereferenced
            // here, so it must not be null.
            var level = Level.CreateNew(this, levelName ?? column.Name, column);
            Handler.EndUpdate();
            return level;
        }

        /// <summary>Places the level before the level with ordinal <paramref name="before"/>, renumbering all levels 0..n-1.</summary>
        public void FixLevelOrder(Level level, int before)
        {
            // Takes every level except the one being moved, sorted by its current ordinal.
            var levels = Levels.Where(l => l != level).OrderBy(l => l.Ordinal).ToList();
            // Finds the first remaining level whose ordinal is at least before; -1 when every
            // remaining ordinal is lower.
            var at = levels.FindIndex(l => l.Ordinal >= before);
            // Inserts the moved level there, or at the end when none qualified. Example: levels A0
            // B1 C2 D3 with FixLevelOrder(D, 1): the rest is A0 B1 C2, the first ordinal of at
            // least 1 is B at index 1, giving A D B C.
            levels.Insert(at < 0 ? levels.Count : at, level);
            Handler.BeginUpdate("Level order");
            // Ordinals are then rewritten as 0..n-1 in list order inside one update, so the
            // example ends as A0 D1 B2 C3, whatever gaps the old ordinals had.
            for (int i = 0; i < levels.Count; i++) levels[i].Ordinal = i;
            Handler.EndUpdate();
        }
    }

    public sealed class Level : TabularNamedObject, IDescriptionObject, IAnnotationObject
    {
        internal new TOM.Level MetadataObject { get => base.MetadataObject as TOM.Level; set => base.MetadataObject = value; }
        private Level(TOM.Level level, TabularModelHandler handler) : base(level, handler) { }

        [Browsable(false)] public Hierarchy Hierarchy => Handler.GetWrapperObject(MetadataObject.Hierarchy) as Hierarchy;
        /// <summary>
        /// Writes the ordinal as given; ordering across the levels is kept by CreateNew and
        /// FixLevelOrder.
        /// </summary>
        public int Ordinal { get => MetadataObject.Ordinal; set => SetValue(nameof(Ordinal), Ordinal, value, v => MetadataObject.Ordinal = v); }
        /// <summary>
        /// The level points at a TOM column; null clears it.
        /// </summary>
        public Column Column { get => Handler.GetWrapperObject(MetadataObject.Column) as Column; set => SetValue(nameof(Column), Column, value, v => MetadataObject.Column = v?.MetadataObject); }
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value, v => MetadataObject.Description = v); }

        public static Level CreateNew(Hierarchy parent, string name = null, Column column = null)
        {
            // The new ordinal is one past the highest existing ordinal, not the level count: with
            // ordinals 0, 1 and 4 the new level gets 5, and in an empty hierarchy it gets 0.
            var tom = new TOM.Level
            {
                Name = parent.Levels.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Level" : name),
                Ordinal = parent.Levels.Count == 0 ? 0 : parent.Levels.Max(l => l.Ordinal) + 1,
                Column = column?.MetadataObject,
            };
            var level = new Level(tom, parent.Handler);
            // Adding to the hierarchy's Levels places the level in the model.
            parent.Levels.Add(level);
            return level;
        }
    }

    public partial class Partition : TabularNamedObject, IDescriptionObject, IAnnotationObject, IExpressionObject
    {
        internal new TOM.Partition MetadataObject { get => base.MetadataObject as TOM.Partition; set => base.MetadataObject = value; }
        /// <summary>Whether the server can query the object (Ready) or why not.</summary>
        [Browsable(false)] public TOM.ObjectState State => MetadataObject.State;
        /// <summary>
        /// private protected: only subclasses inside this assembly can build partitions.
        /// </summary>
        private protected Partition(TOM.Partition partition, TabularModelHandler handler) : base(partition, handler) { }

        [Browsable(false)] public Table Table => Handler.GetWrapperObject(MetadataObject.Table) as Table;
        public ModeType Mode { get => MetadataObject.Mode; set => SetValue(nameof(Mode), Mode, value, v => MetadataObject.Mode = v); }
        /// <summary>
        /// Read-only; it decides which of the expression branches below applies.
        /// </summary>
        public TOM.PartitionSourceType SourceType => MetadataObject.SourceType;
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value, v => MetadataObject.Description = v); }

        /// <summary>The query, M or DAX expression of the partition's source.</summary>
        public string Expression
        {
            // Each source kind keeps its text in a different place: the query for query sources,
            // the expression for M and calculated sources; any other source gives null.
            get => MetadataObject.Source switch
            {
                TOM.QueryPartitionSource q => q.Query,
                TOM.MPartitionSource m => m.Expression,
                TOM.CalculatedPartitionSource c => c.Expression,
                _ => null,
            };
            // The \r is stripped first; the write goes to whichever of the three source kinds the
            // partition has, and for any other source the lambda writes nothing.
            set => SetValue(nameof(Expression), Expression, value?.Replace("\r", ""), v =>
            {
                switch (MetadataObject.Source)
                {
                    case TOM.QueryPartitionSource q: q.Query = v; break;
                    case TOM.MPartitionSource m: m.Expression = v; break;
                    case TOM.CalculatedPartitionSource c: c.Expression = v; break;
                }
            });
        }

        /// <summary>The SQL query of a query (legacy) partition; null for other partitions.</summary>
        [Browsable(false)] public string Query => (MetadataObject.Source as TOM.QueryPartitionSource)?.Query;

        /// <summary>The data source a query (legacy) partition reads from; null for other partitions.</summary>
        public DataSource DataSource
        {
            // The property pattern matches only a query source whose DataSource is non-null and
            // binds it to ds; every other case returns null.
            get => MetadataObject.Source is TOM.QueryPartitionSource { DataSource: { } ds } ? Handler.GetWrapperObject(ds) as DataSource : null;
            // When the source is not a query source the write is skipped, so the value is dropped.
            set => SetValue(nameof(DataSource), DataSource, value, v => { if (MetadataObject.Source is TOM.QueryPartitionSource q) q.DataSource = v?.MetadataObject; });
        }

        /// <summary>
        /// One expression property; GetExpression and SetExpression ignore the property passed and
        /// use Expression.
        /// </summary>
        IEnumerable<ExpressionProperty> IExpressionObject.GetExpressionProperties() { yield return ExpressionProperty.Expression; }
        string IExpressionObject.GetExpression(ExpressionProperty p) => Expression;
        void IExpressionObject.SetExpression(ExpressionProperty p, string expression) => Expression = expression;
        ExpressionProperty? IExpressionObject.DefaultExpressionProperty => ExpressionProperty.Expression;

        /// <summary>The Power Query folder of the partition (M partitions).</summary>
        public QueryGroup QueryGroup
        {
            get => Handler.GetWrapperObject(MetadataObject.QueryGroup) as QueryGroup;
            set => SetValue(nameof(QueryGroup), QueryGroup, value, v => MetadataObject.QueryGroup = v?.MetadataObject);
        }

        /// <summary>The DAX filter that tells which rows the partition holds (DirectQuery partitions of hybrid tables).</summary>
        public DataCoverageDefinition DataCoverageDefinition
        {
            // Maps the TOM definition back to its wrapper, which WrapChildren creates loose.
            get => Handler.GetWrapperObject(MetadataObject.DataCoverageDefinition) as DataCoverageDefinition;
            set => SetValue(nameof(DataCoverageDefinition), DataCoverageDefinition, value, v => MetadataObject.DataCoverageDefinition = v?.MetadataObject);
        }

        /// <summary>The expression of the data coverage definition: setting one creates the definition, clearing it removes it.</summary>
        [Browsable(false)]
        public string DataCoverageDefinitionExpression
        {
            // Null when the partition has no definition.
            get => DataCoverageDefinition?.Expression;
            set
            {
                // Null or empty clears the definition; a whitespace-only value counts as non-empty
                // and is written as an expression.
                if (string.IsNullOrEmpty(value)) { RemoveDataCoverageDefinition(); return; }
                // The creation and the expression write happen in one update.
                Handler.BeginUpdate("Data coverage definition");
                (DataCoverageDefinition ?? AddDataCoverageDefinition()).Expression = value;
                Handler.EndUpdate();
            }
        }

        /// <summary>Gives the partition a data coverage definition (one undo step with what follows in the same update).</summary>
        public DataCoverageDefinition AddDataCoverageDefinition()
        {
            // Returns the existing definition, so repeated calls create at most one.
            if (DataCoverageDefinition != null) return DataCoverageDefinition;
            var dcd = DataCoverageDefinition.CreateNew(this);
            // The new definition is attached through the DataCoverageDefinition setter; no update
            // is opened here, so callers bracket it themselves, as the expression setter above
            // does.
            DataCoverageDefinition = dcd;
            return dcd;
        }

        public void RemoveDataCoverageDefinition()
        {
            // Does nothing, and raises no change notice, when there is no definition.
            if (DataCoverageDefinition == null) return;
            // The old expression is read before clearing, as the definition is gone afterwards.
            var old = DataCoverageDefinition.Expression;
            Handler.BeginUpdate("Delete data coverage definition");
            DataCoverageDefinition = null;
            Handler.EndUpdate();
            // The change notice is raised after the update closes, carrying the old expression and
            // null.
            RaiseDataCoverageDefinitionExpressionChanged(old, null);
        }

        /// <summary>The coverage expression changed: the partition's views show it as the partition's expression.</summary>
        internal void RaiseDataCoverageDefinitionExpressionChanged(object oldValue, object newValue) =>
            OnPropertyChanged(nameof(DataCoverageDefinitionExpression), oldValue, newValue);

        internal override void WrapChildren()
        {
            // A partition has at most one coverage definition, so it is wrapped loose rather than
            // into a collection.
            if (MetadataObject.DataCoverageDefinition != null) WrapperFactory.WrapLoose(MetadataObject.DataCoverageDefinition, Handler);
        }

        /// <summary>A table keeps at least one partition.</summary>
        public override bool CanDelete(out string message)
        {
            // One or zero partitions in the table blocks deletion of this one.
            message = Table.Partitions.Count <= 1 ? LocalizableStrings.TableMustHaveAtLeastOnePartition : null;
            return message == null;
        }
    }

    public sealed class SingleColumnRelationship : TabularNamedObject, IAnnotationObject
    {
        internal new TOM.SingleColumnRelationship MetadataObject { get => base.MetadataObject as TOM.SingleColumnRelationship; set => base.MetadataObject = value; }
        /// <summary>Whether the server can query the object (Ready) or why not.</summary>
        [Browsable(false)] public TOM.ObjectState State => MetadataObject.State;
        private SingleColumnRelationship(TOM.SingleColumnRelationship r, TabularModelHandler handler) : base(r, handler) { }

        /// <summary>
        /// Both ends are stored as TOM columns; FromTable and ToTable derive from them and are null
        /// when a column is unset.
        /// </summary>
        public Column FromColumn { get => Handler.GetWrapperObject(MetadataObject.FromColumn) as Column; set => SetValue(nameof(FromColumn), FromColumn, value, v => MetadataObject.FromColumn = v?.MetadataObject); }
        public Column ToColumn { get => Handler.GetWrapperObject(MetadataObject.ToColumn) as Column; set => SetValue(nameof(ToColumn), ToColumn, value, v => MetadataObject.ToColumn = v?.MetadataObject); }
        [Browsable(false)] public Table FromTable => FromColumn?.Table;
        [Browsable(false)] public Table ToTable => ToColumn?.Table;
        public RelationshipEndCardinality FromCardinality { get => MetadataObject.FromCardinality; set => SetValue(nameof(FromCardinality), FromCardinality, value, v => MetadataObject.FromCardinality = v); }
        public RelationshipEndCardinality ToCardinality { get => MetadataObject.ToCardinality; set => SetValue(nameof(ToCardinality), ToCardinality, value, v => MetadataObject.ToCardinality = v); }
        public bool IsActive { get => MetadataObject.IsActive; set => SetValue(nameof(IsActive), IsActive, value, v => MetadataObject.IsActive = v); }
        public CrossFilteringBehavior CrossFilteringBehavior { get => MetadataObject.CrossFilteringBehavior; set => SetValue(nameof(CrossFilteringBehavior), CrossFilteringBehavior, value, v => MetadataObject.CrossFilteringBehavior = v); }

        public static SingleColumnRelationship CreateNew(Model parent, Column fromColumn, Column toColumn)
        {
            // The name is a fresh GUID string, so no name search is needed; both columns must be
            // non-null, as their TOM objects are read directly.
            var r = new SingleColumnRelationship(new TOM.SingleColumnRelationship { Name = Guid.NewGuid().ToString(), FromColumn = fromColumn.MetadataObject, ToColumn = toColumn.MetadataObject }, parent.Handler);
            parent.Relationships.Add(r);
            return r;
        }

        /// <summary>
        /// With both ends set this prints the table and column DAX names on each side of "--&gt;";
        /// an unset end leaves its side empty.
        /// </summary>
        public override string ToString() => $"{FromTable?.DaxObjectName}{FromColumn?.DaxObjectName} --> {ToTable?.DaxObjectName}{ToColumn?.DaxObjectName}";
    }

    public sealed class Perspective : TabularNamedObject, IDescriptionObject, IAnnotationObject
    {
        internal new TOM.Perspective MetadataObject { get => base.MetadataObject as TOM.Perspective; set => base.MetadataObject = value; }
        private Perspective(TOM.Perspective p, TabularModelHandler handler) : base(p, handler) { }
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value, v => MetadataObject.Description = v); }
        public static Perspective CreateNew(Model parent, string name = null)
        {
            // Default name "New Perspective" when blank, made unique among the model's
            // perspectives.
            var p = new Perspective(new TOM.Perspective { Name = parent.Perspectives.GetNewName(string.IsNullOrWhiteSpace(name) ? "New Perspective" : name) }, parent.Handler);
            parent.Perspectives.Add(p);
            return p;
        }
    }

    public sealed class Culture : TabularNamedObject, IAnnotationObject
    {
        internal new TOM.Culture MetadataObject { get => base.MetadataObject as TOM.Culture; set => base.MetadataObject = value; }
        private Culture(TOM.Culture c, TabularModelHandler handler) : base(c, handler) { }
    }

    public sealed class ModelRole : TabularNamedObject, IDescriptionObject, IAnnotationObject
    {
        internal new TOM.ModelRole MetadataObject { get => base.MetadataObject as TOM.ModelRole; set => base.MetadataObject = value; }
        private ModelRole(TOM.ModelRole r, TabularModelHandler handler) : base(r, handler)
        {
            // Same pattern as Hierarchy.Levels: a function that reads the role's TOM collection
            // when called.
            TablePermissions = new WrapperCollection<TablePermission, TOM.TablePermission, TOM.ModelRole>("TablePermissions", this, () => MetadataObject.TablePermissions);
        }
        public WrapperCollection<TablePermission, TOM.TablePermission, TOM.ModelRole> TablePermissions { get; }
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value, v => MetadataObject.Description = v); }
        public TOM.ModelPermission ModelPermission { get => MetadataObject.ModelPermission; set => SetValue(nameof(ModelPermission), ModelPermission, value, v => MetadataObject.ModelPermission = v); }

        /// <summary>
        /// Backing field of RowLevelSecurity, created on first read with this role and a null
        /// second argument, then kept.
        /// </summary>
        private RowLevelSecurityIndexer rowLevelSecurity;
        /// <summary>The role's row filters, by table.</summary>
        public RowLevelSecurityIndexer RowLevelSecurity => rowLevelSecurity ??= new RowLevelSecurityIndexer(this, null);

        /// <summary>The role's permission on the table, created (with no filter) when the role has none.</summary>
        public TablePermission AddOrGetTablePermission(Table table)
        {
            // Looks for an existing permission whose Table wrapper equals the given one, so a
            // second call for the same table returns the same permission.
            var permission = TablePermissions.FirstOrDefault(tp => tp.Table == table);
            if (permission != null) return permission;
            // A new permission is named after the table and points at its TOM table; its filter
            // expression stays unset.
            var tom = new TOM.TablePermission { Name = table.Name, Table = table.MetadataObject };
            // Wrapped loose first, then added to TablePermissions on the next line.
            permission = (TablePermission)WrapperFactory.WrapLoose(tom, Handler);
            TablePermissions.Add(permission);
            return permission;
        }
        internal override void WrapChildren()
        {
            // Wraps each TOM table permission into the role's collection.
            foreach (TOM.TablePermission tp in MetadataObject.TablePermissions) WrapperFactory.Wrap(tp, TablePermissions);
        }
    }

    public sealed partial class TablePermission : TabularNamedObject, IDaxDependantObject, IAnnotationObject
    {
        private Utils.DependsOnList dependsOn;
        /// <summary>
        /// Created on first read and then kept.
        /// </summary>
        [Browsable(false)] public Utils.DependsOnList DependsOn => dependsOn ??= new Utils.DependsOnList(this);
        internal new TOM.TablePermission MetadataObject { get => base.MetadataObject as TOM.TablePermission; set => base.MetadataObject = value; }
        private TablePermission(TOM.TablePermission tp, TabularModelHandler handler) : base(tp, handler) { }
        [Browsable(false)] public Table Table => Handler.GetWrapperObject(MetadataObject.Table) as Table;
        [Browsable(false)] public ModelRole Role => Handler.GetWrapperObject(MetadataObject.Role) as ModelRole;
        /// <summary>
        /// The filter has its \r removed before SetValue, like the other DAX texts.
        /// </summary>
        public string FilterExpression { get => MetadataObject.FilterExpression; set => SetValue(nameof(FilterExpression), FilterExpression, value?.Replace("\r", ""), v => MetadataObject.FilterExpression = v); }
        /// <summary>
        /// The filter is exposed as the single expression property, whichever property is passed.
        /// </summary>
        IEnumerable<ExpressionProperty> IExpressionObject.GetExpressionProperties() { yield return ExpressionProperty.Expression; }
        string IExpressionObject.GetExpression(ExpressionProperty p) => FilterExpression;
        void IExpressionObject.SetExpression(ExpressionProperty p, string expression) => FilterExpression = expression;
        ExpressionProperty? IExpressionObject.DefaultExpressionProperty => ExpressionProperty.Expression;
    }

    public sealed class NamedExpression : TabularNamedObject, IExpressionObject, IDescriptionObject, IAnnotationObject
    {
        internal new TOM.NamedExpression MetadataObject { get => base.MetadataObject as TOM.NamedExpression; set => base.MetadataObject = value; }
        private NamedExpression(TOM.NamedExpression e, TabularModelHandler handler) : base(e, handler) { }
        public string Expression { get => MetadataObject.Expression; set => SetValue(nameof(Expression), Expression, value?.Replace("\r", ""), v => MetadataObject.Expression = v); }
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value, v => MetadataObject.Description = v); }
        public TOM.ExpressionKind Kind { get => MetadataObject.Kind; set => SetValue(nameof(Kind), Kind, value, v => MetadataObject.Kind = v); }
        /// <summary>The Power Query folder of the expression.</summary>
        public QueryGroup QueryGroup
        {
            get => Handler.GetWrapperObject(MetadataObject.QueryGroup) as QueryGroup;
            set => SetValue(nameof(QueryGroup), QueryGroup, value, v => MetadataObject.QueryGroup = v?.MetadataObject);
        }
        IEnumerable<ExpressionProperty> IExpressionObject.GetExpressionProperties() { yield return ExpressionProperty.Expression; }
        string IExpressionObject.GetExpression(ExpressionProperty p) => Expression;
        void IExpressionObject.SetExpression(ExpressionProperty p, string expression) => Expression = expression;
        ExpressionProperty? IExpressionObject.DefaultExpressionProperty => ExpressionProperty.Expression;
    }

    public abstract class DataSource : TabularNamedObject, IDescriptionObject, IAnnotationObject
    {
        internal new TOM.DataSource MetadataObject { get => base.MetadataObject as TOM.DataSource; set => base.MetadataObject = value; }
        protected DataSource(TOM.DataSource ds, TabularModelHandler handler) : base(ds, handler) { }
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value, v => MetadataObject.Description = v); }
        /// <summary>
        /// Read-only; the kind of data source can't be changed through the wrapper.
        /// </summary>
        public TOM.DataSourceType Type => MetadataObject.Type;
    }

    public sealed class ProviderDataSource : DataSource
    {
        internal new TOM.ProviderDataSource MetadataObject { get => base.MetadataObject as TOM.ProviderDataSource; set => base.MetadataObject = value; }
        private ProviderDataSource(TOM.ProviderDataSource ds, TabularModelHandler handler) : base(ds, handler) { }
        public string ConnectionString { get => MetadataObject.ConnectionString; set => SetValue(nameof(ConnectionString), ConnectionString, value, v => MetadataObject.ConnectionString = v); }
        public string Provider { get => MetadataObject.Provider; set => SetValue(nameof(Provider), Provider, value, v => MetadataObject.Provider = v); }
        public TOM.ImpersonationMode ImpersonationMode { get => MetadataObject.ImpersonationMode; set => SetValue(nameof(ImpersonationMode), ImpersonationMode, value, v => MetadataObject.ImpersonationMode = v); }
        public string Account { get => MetadataObject.Account; set => SetValue(nameof(Account), Account, value, v => MetadataObject.Account = v); }
        public string Password { get => MetadataObject.Password; set => SetValue(nameof(Password), Password, value, v => MetadataObject.Password = v); }
    }

    public sealed class StructuredDataSource : DataSource
    {
        internal new TOM.StructuredDataSource MetadataObject { get => base.MetadataObject as TOM.StructuredDataSource; set => base.MetadataObject = value; }
        private StructuredDataSource(TOM.StructuredDataSource ds, TabularModelHandler handler) : base(ds, handler) { }
        public string ContextExpression { get => MetadataObject.ContextExpression; set => SetValue(nameof(ContextExpression), ContextExpression, value, v => MetadataObject.ContextExpression = v); }
        /// <summary>
        /// Reading gives null when there are no connection details, while writing creates them
        /// first.
        /// </summary>
        public string Protocol { get => MetadataObject.ConnectionDetails?.Protocol; set => SetValue(nameof(Protocol), Protocol, value, v => (MetadataObject.ConnectionDetails ??= new TOM.ConnectionDetails()).Protocol = v); }
        /// <summary>
        /// Same rule for the credential: created on write, null on read when absent.
        /// </summary>
        public string AuthenticationKind { get => MetadataObject.Credential?.AuthenticationKind; set => SetValue(nameof(AuthenticationKind), AuthenticationKind, value, v => (MetadataObject.Credential ??= new TOM.Credential()).AuthenticationKind = v); }

        // The parts of the source's address (read from its connection details; empty where the address has none).
        private string Address(string key) => MetadataObject.ConnectionDetails?.GetAddressValue(key);
        /// <summary>
        /// Each address part is read by key through Address, which uses ?. and so never creates
        /// connection details.
        /// </summary>
        public string Server => Address("server");
        public string Database => Address("database");
        public string Url => Address("url");
        public string Path => Address("path");
        /// <summary>
        /// The only address part with a setter: the write creates connection details if needed and
        /// stores the value under the connectionString key.
        /// </summary>
        public string ConnectionString { get => Address("connectionString"); set => SetValue(nameof(ConnectionString), ConnectionString, value, v => (MetadataObject.ConnectionDetails ??= new TOM.ConnectionDetails()).SetAddressValue("connectionString", v)); }
        /// <summary>The credential block (created when first read), with its values by key.</summary>
        public TOM.Credential Credential => MetadataObject.Credential ??= new TOM.Credential();
        /// <summary>
        /// Reading goes through MetadataObject.Credential with ?. and creates nothing, while
        /// writing goes through Credential, which creates the block on demand.
        /// </summary>
        public string Username { get => MetadataObject.Credential?.Username; set => SetValue(nameof(Username), Username, value, v => Credential.Username = v); }
        public string Password { get => MetadataObject.Credential?.Password; set => SetValue(nameof(Password), Password, value, v => Credential.Password = v); }
        /// <summary>
        /// Read and written by key in the credential, with the same split: the getter creates
        /// nothing, the setter creates the block if missing.
        /// </summary>
        public string PrivacySetting { get => MetadataObject.Credential?["PrivacySetting"]; set => SetValue(nameof(PrivacySetting), PrivacySetting, value, v => Credential["PrivacySetting"] = v); }
        /// <summary>
        /// From here on, read-only address parts, each under its own key; AddressModel reads the
        /// model key.
        /// </summary>
        public string Account => Address("account");
        public string Domain => Address("domain");
        public string EmailAddress => Address("emailAddress");
        public string AddressModel => Address("model");
        public string Object => Address("object");
        public string Property => Address("property");
        public string Resource => Address("resource");
        public string Schema => Address("schema");
        public string View => Address("view");
        public string ContentType => Address("contentType");
        public string Query => Address("query");
    }
}
