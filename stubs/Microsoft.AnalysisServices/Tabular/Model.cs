// Stand-in for Microsoft.AnalysisServices.Tabular (TOM): Model, Table and the objects a table
// holds (columns, measures, KPIs, hierarchies, levels, sets, calendars, calculation groups,
// refresh policies), with their collections.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AnalysisServices.Tabular
{
    public class Model : NamedMetadataObject
    {
        public Model()
        {
            Tables = new TableCollection(this);
            Relationships = new RelationshipCollection(this);
            DataSources = new DataSourceCollection(this);
            Perspectives = new PerspectiveCollection(this);
            Cultures = new CultureCollection(this);
            Roles = new ModelRoleCollection(this);
            Expressions = new NamedExpressionCollection(this);
            QueryGroups = new QueryGroupCollection(this);
            Functions = new FunctionCollection(this);
        }

        public override ObjectType ObjectType => ObjectType.Model;
        public new Database Database => Parent as Database;
        /// <summary>The server the model's database lives on (null for a model read from a file).</summary>
        public Server Server => Database?.Server;
        public string Description { get; set; }
        public string Culture { get; set; }
        public string Collation { get; set; }
        public ModeType DefaultMode { get; set; } = ModeType.Import;
        public DataViewType DefaultDataView { get; set; } = DataViewType.Full;
        public PowerBIDataSourceVersion DefaultPowerBIDataSourceVersion { get; set; }
        public bool DiscourageImplicitMeasures { get; set; }
        public bool ForceUniqueNames { get; set; }
        public bool DisableAutoExists { get; set; }
        public string SourceQueryCulture { get; set; }
        public string MAttributes { get; set; }
        public ValueFilterBehaviorType ValueFilterBehavior { get; set; }
        public DirectLakeBehavior DirectLakeBehavior { get; set; }
        public int MaxParallelismPerRefresh { get; set; }
        public int MaxParallelismPerQuery { get; set; }
        public DataAccessOptions DataAccessOptions { get; set; }

        public TableCollection Tables { get; }
        public RelationshipCollection Relationships { get; }
        public DataSourceCollection DataSources { get; }
        public NamedExpressionCollection Expressions { get; }
        public QueryGroupCollection QueryGroups { get; }
        public FunctionCollection Functions { get; }
        public PerspectiveCollection Perspectives { get; }
        public CultureCollection Cultures { get; }
        public ModelRoleCollection Roles { get; }

        /// <summary>Nothing in the stand-in answers engine queries about unsaved changes.</summary>
        public bool HasLocalChanges => false;

        /// <summary>Writes the database back to its server's store (the folder it came from).</summary>
        public ModelOperationResult SaveChanges()
        {
            var db = Database ?? throw new InvalidOperationException("The model belongs to no database.");
            db.Update();
            // The result is always empty in this stub, unlike TOM, whose result carries the XMLA
            // messages and object impact returned by the server.
            return new ModelOperationResult();
        }

        /// <summary>
        /// The options are ignored here, unlike TOM, which applies the given SaveFlags (such as
        /// ForceValidation) when it saves.
        /// </summary>
        public ModelOperationResult SaveChanges(SaveOptions options) => SaveChanges();

        /// <summary>The store holds metadata only: there is no data to refresh.</summary>
        public void RequestRefresh(RefreshType type) { }

        /// <summary>
        /// This does nothing in this stub, unlike TOM, which discards the model's uncommitted
        /// changes and restores its last saved state.
        /// </summary>
        public void UndoLocalChanges() { }

        public new Model Clone() => (Model)base.Clone();
    }

    /// <summary>The "dataAccessOptions" block of a model.</summary>
    public class DataAccessOptions
    {
        public bool FastCombine { get; set; }
        public bool LegacyRedirects { get; set; }
        public bool ReturnErrorValuesAsNull { get; set; }
    }

    public class SaveOptions
    {
        public SaveFlags SaveFlags { get; set; }
    }

    [Flags]
    public enum SaveFlags { Default = 0, ForceValidation = 1 }

    public class ModelOperationResult
    {
        public XmlaResultCollection XmlaResults { get; } = new XmlaResultCollection();
        public IList<ObjectImpact> Impact { get; } = new List<ObjectImpact>();
    }

    public class ObjectImpact { }

    public class Table : NamedMetadataObject
    {
        public Table()
        {
            Columns = new ColumnCollection(this);
            Measures = new MeasureCollection(this);
            Hierarchies = new HierarchyCollection(this);
            Partitions = new PartitionCollection(this);
            Sets = new SetCollection(this);
            Calendars = new CalendarCollection(this);
        }

        public override ObjectType ObjectType => ObjectType.Table;
        public string DataCategory { get; set; }
        public string Description { get; set; }
        public bool IsHidden { get; set; }
        public bool IsPrivate { get; set; }
        public bool ShowAsVariationsOnly { get; set; }
        public bool ExcludeFromModelRefresh { get; set; }
        public bool ExcludeFromAutomaticAggregations { get; set; }
        public bool SystemManaged { get; set; }
        public int AlternateSourcePrecedence { get; set; }
        [JsonName("lineageTag")] public override string LineageTag { get; set; }
        [JsonName("sourceLineageTag")] public override string SourceLineageTag { get; set; }

        public ColumnCollection Columns { get; }
        public PartitionCollection Partitions { get; }
        public MeasureCollection Measures { get; }
        public HierarchyCollection Hierarchies { get; }
        public SetCollection Sets { get; }
        public CalendarCollection Calendars { get; }
        public CalculationGroup CalculationGroup { get => calculationGroup; set => ChildObject.Set(this, ref calculationGroup, value); }
        public RefreshPolicy RefreshPolicy { get => refreshPolicy; set => ChildObject.Set(this, ref refreshPolicy, value); }
        public DetailRowsDefinition DefaultDetailRowsDefinition { get => detailRows; set => ChildObject.Set(this, ref detailRows, value); }

        private CalculationGroup calculationGroup;
        private RefreshPolicy refreshPolicy;
        private DetailRowsDefinition detailRows;

        /// <summary>
        /// The request is dropped in this stub, unlike TOM, which queues a refresh of the table to
        /// run on the next SaveChanges.
        /// </summary>
        public void RequestRefresh(RefreshType type) { }

        public new Table Clone() => (Table)base.Clone();
    }

    /// <summary>Helpers for single child objects (a table's calculation group, a measure's KPI...).</summary>
    internal static class ChildObject
    {
        public static void Set<T>(MetadataObject parent, ref T field, T value) where T : MetadataObject
        {
            if (ReferenceEquals(field, value)) return;
            if (field != null) { field.MarkRemoved(); field.Parent = null; }
            field = value;
            if (value != null) { value.Parent = parent; value.MarkRestored(); }
        }
    }

    public abstract partial class Column : NamedMetadataObject
    {
        private readonly ObjectRef<Column> sortByColumn = new ObjectRef<Column>();

        protected Column() { Variations = new VariationCollection(this); }

        public override ObjectType ObjectType => ObjectType.Column;
        [NoJson] public abstract ColumnType Type { get; }
        public Table Table => Parent as Table;
        public DataType DataType { get; set; } = DataType.Automatic;
        public string DataCategory { get; set; }
        public string Description { get; set; }
        public bool IsHidden { get; set; }
        public bool IsUnique { get; set; }
        public bool IsKey { get; set; }
        public bool IsNullable { get; set; } = true;
        public Alignment Alignment { get; set; } = Alignment.Default;
        public int TableDetailPosition { get; set; } = -1;
        public bool IsDefaultLabel { get; set; }
        public bool IsDefaultImage { get; set; }
        public AggregateFunction SummarizeBy { get; set; } = AggregateFunction.Default;
        public string FormatString { get; set; }
        public bool IsAvailableInMDX { get; set; } = true;
        public bool KeepUniqueRows { get; set; }
        public int DisplayOrdinal { get; set; }
        public string SourceProviderType { get; set; }
        public string DisplayFolder { get; set; }
        public EncodingHintType EncodingHint { get; set; }
        /// <summary>Whether and how the column's text is indexed for full-text search.</summary>
        public IndexingBehavior FullTextIndexingBehavior { get; set; }
        [JsonName("lineageTag")] public override string LineageTag { get; set; }
        [JsonName("sourceLineageTag")] public override string SourceLineageTag { get; set; }
        public bool IsNameInferred { get; set; }
        public bool IsDataTypeInferred { get; set; }
        public VariationCollection Variations { get; }
        public AlternateOf AlternateOf { get => alternateOf; set => ChildObject.Set(this, ref alternateOf, value); }
        private AlternateOf alternateOf;

        public Column SortByColumn
        {
            get => sortByColumn.Get(n => Table?.Columns.Find(n));
            set => sortByColumn.Set(value);
        }

        [JsonName("sortByColumn")] internal string SortByColumnName { get => sortByColumn.Name; set => sortByColumn.Name = value; }

        public new Column Clone() => (Column)base.Clone();
    }

    /// <summary>Where a calculated column's expression is evaluated.</summary>
    public enum ExpressionContext { Default = 0, UserContext = 1, Query = 2 }

    public enum EncodingHintType { Default = 0, Hash = 1, Value = 2 }

    public class DataColumn : Column
    {
        public override ColumnType Type => ColumnType.Data;
        public string SourceColumn { get; set; }
        public new DataColumn Clone() => (DataColumn)base.Clone();
    }

    public class CalculatedColumn : Column
    {
        public override ColumnType Type => ColumnType.Calculated;
        public string Expression { get; set; }
        public ExpressionContext ExpressionContext { get; set; }
        public new CalculatedColumn Clone() => (CalculatedColumn)base.Clone();
    }

    public class CalculatedTableColumn : Column
    {
        public override ColumnType Type => ColumnType.CalculatedTableColumn;
        public string SourceColumn { get; set; }
        public new CalculatedTableColumn Clone() => (CalculatedTableColumn)base.Clone();
    }

    public class RowNumberColumn : Column
    {
        public override ColumnType Type => ColumnType.RowNumber;
    }

    public class Measure : NamedMetadataObject
    {
        public override ObjectType ObjectType => ObjectType.Measure;
        public Table Table => Parent as Table;
        public string Description { get; set; }
        public string Expression { get; set; }
        public string FormatString { get; set; }
        public bool IsHidden { get; set; }
        public bool IsSimpleMeasure { get; set; }
        public string DisplayFolder { get; set; }
        public string DataCategory { get; set; }
        [JsonName("lineageTag")] public override string LineageTag { get; set; }
        [JsonName("sourceLineageTag")] public override string SourceLineageTag { get; set; }
        /// <summary>The engine infers a measure's type; the stand-in keeps what it is given.</summary>
        [NoJson] public DataType DataType { get; set; } = DataType.Unknown;
        [JsonName("kpi")] public KPI KPI { get => kpi; set => ChildObject.Set(this, ref kpi, value); }
        public DetailRowsDefinition DetailRowsDefinition { get => detailRows; set => ChildObject.Set(this, ref detailRows, value); }
        public FormatStringDefinition FormatStringDefinition { get => formatString; set => ChildObject.Set(this, ref formatString, value); }
        private KPI kpi;
        private DetailRowsDefinition detailRows;
        private FormatStringDefinition formatString;

        public new Measure Clone() => (Measure)base.Clone();
    }

    public class KPI : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.KPI;
        public Measure Measure => Parent as Measure;
        public string Description { get; set; }
        public string TargetDescription { get; set; }
        public string TargetExpression { get; set; }
        public string TargetFormatString { get; set; }
        public string StatusGraphic { get; set; }
        public string StatusDescription { get; set; }
        public string StatusExpression { get; set; }
        public string TrendGraphic { get; set; }
        public string TrendDescription { get; set; }
        public string TrendExpression { get; set; }
        public new KPI Clone() => (KPI)base.Clone();
    }

    public class DetailRowsDefinition : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.DetailRowsDefinition;
        public string Expression { get; set; }
    }

    public class FormatStringDefinition : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.FormatStringDefinition;
        public string Expression { get; set; }
        public new FormatStringDefinition Clone() => (FormatStringDefinition)base.Clone();
    }

    public enum HierarchyHideMembers { Default = 0, HideBlankMembers = 1 }

    public class Hierarchy : NamedMetadataObject
    {
        public Hierarchy() { Levels = new LevelCollection(this); }
        public override ObjectType ObjectType => ObjectType.Hierarchy;
        public Table Table => Parent as Table;
        public string Description { get; set; }
        public bool IsHidden { get; set; }
        public string DisplayFolder { get; set; }
        public HierarchyHideMembers HideMembers { get; set; }
        [JsonName("lineageTag")] public override string LineageTag { get; set; }
        [JsonName("sourceLineageTag")] public override string SourceLineageTag { get; set; }
        public LevelCollection Levels { get; }
        public new Hierarchy Clone() => (Hierarchy)base.Clone();
    }

    public class Level : NamedMetadataObject
    {
        private readonly ObjectRef<Column> column = new ObjectRef<Column>();
        public override ObjectType ObjectType => ObjectType.Level;
        public Hierarchy Hierarchy => Parent as Hierarchy;
        public int Ordinal { get; set; }
        public string Description { get; set; }
        [JsonName("lineageTag")] public override string LineageTag { get; set; }
        [JsonName("sourceLineageTag")] public override string SourceLineageTag { get; set; }
        public Column Column { get => column.Get(n => Hierarchy?.Table?.Columns.Find(n)); set => column.Set(value); }
        [JsonName("column")] internal string ColumnName { get => column.Name; set => column.Name = value; }
        public new Level Clone() => (Level)base.Clone();
    }

    public class Set : NamedMetadataObject
    {
        public override ObjectType ObjectType => ObjectType.Set;
        public Table Table => Parent as Table;
        public string Description { get; set; }
        public string Expression { get; set; }
        public bool IsDynamic { get; set; }
        public bool IsHidden { get; set; }
        public string DisplayFolder { get; set; }
        [JsonName("lineageTag")] public override string LineageTag { get; set; }
        public new Set Clone() => (Set)base.Clone();
    }

    public class Calendar : NamedMetadataObject
    {
        public Calendar() { CalendarColumnGroups = new CalendarColumnGroupCollection(this); }
        public override ObjectType ObjectType => ObjectType.Calendar;
        public Table Table => Parent as Table;
        public string Description { get; set; }
        [JsonName("lineageTag")] public override string LineageTag { get; set; }
        [JsonName("sourceLineageTag")] public override string SourceLineageTag { get; set; }
        public CalendarColumnGroupCollection CalendarColumnGroups { get; }
        public new Calendar Clone() => (Calendar)base.Clone();
    }

    /// <summary>Columns of a calendar's table tagged with one time unit.</summary>
    public class CalendarColumnGroup : MetadataObject
    {
        private readonly ObjectRef<Column> primaryColumn = new ObjectRef<Column>();
        public override ObjectType ObjectType => ObjectType.CalendarColumnGroup;
        public Calendar Calendar => Parent as Calendar;
        public TimeUnit TimeUnit { get; set; }
        public Column PrimaryColumn { get => primaryColumn.Get(n => Calendar?.Table?.Columns.Find(n)); set => primaryColumn.Set(value); }
        [JsonName("primaryColumn")] internal string PrimaryColumnName { get => primaryColumn.Name; set => primaryColumn.Name = value; }
        [JsonName("associatedColumns")] internal List<string> AssociatedColumnNames { get; set; } = new List<string>();
        public IEnumerable<Column> AssociatedColumns =>
            AssociatedColumnNames.Select(n => Calendar?.Table?.Columns.Find(n)).Where(c => c != null);
    }

    public class CalculationGroup : MetadataObject
    {
        public CalculationGroup() { CalculationItems = new CalculationItemCollection(this); }
        public override ObjectType ObjectType => ObjectType.CalculationGroup;
        public Table Table => Parent as Table;
        public string Description { get; set; }
        public int Precedence { get; set; }
        public CalculationItemCollection CalculationItems { get; }
        public CalculationGroupExpression MultipleOrEmptySelectionExpression { get => multiple; set => ChildObject.Set(this, ref multiple, value); }
        public CalculationGroupExpression NoSelectionExpression { get => noSelection; set => ChildObject.Set(this, ref noSelection, value); }
        private CalculationGroupExpression multiple;
        private CalculationGroupExpression noSelection;
        public new CalculationGroup Clone() => (CalculationGroup)base.Clone();
    }

    public class CalculationGroupExpression : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.CalculationExpression;
        public string Description { get; set; }
        public string Expression { get; set; }
        public FormatStringDefinition FormatStringDefinition { get => formatString; set => ChildObject.Set(this, ref formatString, value); }
        private FormatStringDefinition formatString;
    }

    public class CalculationItem : NamedMetadataObject
    {
        public override ObjectType ObjectType => ObjectType.CalculationItem;
        public CalculationGroup CalculationGroup => Parent as CalculationGroup;
        public string Description { get; set; }
        public string Expression { get; set; }
        public int Ordinal { get; set; } = -1;
        public FormatStringDefinition FormatStringDefinition { get => formatString; set => ChildObject.Set(this, ref formatString, value); }
        private FormatStringDefinition formatString;
        public new CalculationItem Clone() => (CalculationItem)base.Clone();
    }

    public class RefreshPolicy : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.RefreshPolicy;
        public Table Table => Parent as Table;
        public RefreshPolicyType PolicyType { get; set; }
        public RefreshPolicyMode Mode { get; set; }
        public RefreshGranularityType RollingWindowGranularity { get; set; }
        public int RollingWindowPeriods { get; set; }
        public RefreshGranularityType IncrementalGranularity { get; set; }
        public int IncrementalPeriods { get; set; }
        public int IncrementalPeriodsOffset { get; set; }
        public string PollingExpression { get; set; }
        public string SourceExpression { get; set; }
        public new RefreshPolicy Clone() => (RefreshPolicy)base.Clone();
    }

    public class Variation : NamedMetadataObject
    {
        private readonly ObjectRef<Relationship> relationship = new ObjectRef<Relationship>();
        private readonly ObjectRef<Hierarchy> defaultHierarchy = new ObjectRef<Hierarchy>();
        private readonly ObjectRef<Column> defaultColumn = new ObjectRef<Column>();
        public override ObjectType ObjectType => ObjectType.Variation;
        public Column Column => Parent as Column;
        public string Description { get; set; }
        public bool IsDefault { get; set; }
        public Relationship Relationship { get => relationship.Get(n => Model?.Relationships.Find(n)); set => relationship.Set(value); }
        [JsonName("relationship")] internal string RelationshipName { get => relationship.Name; set => relationship.Name = value; }
        public Hierarchy DefaultHierarchy { get => defaultHierarchy.Get(n => RelatedTable?.Hierarchies.Find(n)); set => defaultHierarchy.Set(value); }
        [JsonName("defaultHierarchy")] internal string DefaultHierarchyName { get => defaultHierarchy.Name; set => defaultHierarchy.Name = value; }
        public Column DefaultColumn { get => defaultColumn.Get(n => RelatedTable?.Columns.Find(n)); set => defaultColumn.Set(value); }
        [JsonName("defaultColumn")] internal string DefaultColumnName { get => defaultColumn.Name; set => defaultColumn.Name = value; }
        private Table RelatedTable => (Relationship as SingleColumnRelationship)?.ToTable;
    }

    public class AlternateOf : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.AlternateOf;
        public SummarizationType Summarization { get; set; }
        [JsonName("baseTable")] internal string BaseTableName { get; set; }
        [JsonName("baseColumn")] internal string BaseColumnName { get; set; }
        public Table BaseTable => BaseTableName == null ? null : Model?.Tables.Find(BaseTableName);
        public Column BaseColumn => BaseColumnName == null ? null : (Parent as Column)?.Table?.Columns.Find(BaseColumnName);
    }

    public sealed class TableCollection : NamedMetadataObjectCollection<Table, Model> { internal TableCollection(Model p) : base(p) { } }
    public sealed class ColumnCollection : NamedMetadataObjectCollection<Column, Table> { internal ColumnCollection(Table p) : base(p) { } }
    public sealed class MeasureCollection : NamedMetadataObjectCollection<Measure, Table> { internal MeasureCollection(Table p) : base(p) { } }
    public sealed class HierarchyCollection : NamedMetadataObjectCollection<Hierarchy, Table> { internal HierarchyCollection(Table p) : base(p) { } }
    public sealed class LevelCollection : NamedMetadataObjectCollection<Level, Hierarchy> { internal LevelCollection(Hierarchy p) : base(p) { } }
    public sealed class SetCollection : NamedMetadataObjectCollection<Set, Table> { internal SetCollection(Table p) : base(p) { } }
    public sealed class CalendarCollection : NamedMetadataObjectCollection<Calendar, Table> { internal CalendarCollection(Table p) : base(p) { } }
    public sealed class CalendarColumnGroupCollection : MetadataObjectCollection<CalendarColumnGroup, Calendar> { internal CalendarColumnGroupCollection(Calendar p) : base(p) { } }
    public sealed class CalculationItemCollection : NamedMetadataObjectCollection<CalculationItem, CalculationGroup> { internal CalculationItemCollection(CalculationGroup p) : base(p) { } }
    public sealed class VariationCollection : NamedMetadataObjectCollection<Variation, Column> { internal VariationCollection(Column p) : base(p) { } }
}
