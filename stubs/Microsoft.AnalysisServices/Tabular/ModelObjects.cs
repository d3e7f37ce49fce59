// Stand-in for Microsoft.AnalysisServices.Tabular (TOM): partitions and their sources,
// relationships, data sources, shared expressions, query groups, functions (UDFs), perspectives,
// cultures and translations, roles and permissions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AnalysisServices.Tabular
{
    public class Partition : NamedMetadataObject
    {
        private readonly ObjectRef<QueryGroup> queryGroup = new ObjectRef<QueryGroup>();
        public override ObjectType ObjectType => ObjectType.Partition;
        public Table Table => Parent as Table;
        public string Description { get; set; }
        public ModeType Mode { get; set; } = ModeType.Default;
        public DataViewType DataView { get; set; } = DataViewType.Default;
        [NoJson] public DateTime RefreshedTime { get; set; }
        public PartitionSource Source { get => source; set => ChildObject.Set(this, ref source, value); }
        private PartitionSource source;
        public PartitionSourceType SourceType => Source?.Type ?? PartitionSourceType.None;
        public DataCoverageDefinition DataCoverageDefinition { get => coverage; set => ChildObject.Set(this, ref coverage, value); }
        private DataCoverageDefinition coverage;
        public QueryGroup QueryGroup { get => queryGroup.Get(n => Model?.QueryGroups.Find(n)); set => queryGroup.Set(value); }
        [JsonName("queryGroup")] internal string QueryGroupName { get => queryGroup.Name; set => queryGroup.Name = value; }
        /// <summary>
        /// The request is dropped in this stub, unlike TOM, which queues a refresh of the partition
        /// to run on the next SaveChanges.
        /// </summary>
        public void RequestRefresh(RefreshType type) { }
        public new Partition Clone() => (Partition)base.Clone();
    }

    public abstract class PartitionSource : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.Partition;
        [NoJson] public abstract PartitionSourceType Type { get; }
        public Partition Partition => Parent as Partition;
    }

    public class QueryPartitionSource : PartitionSource
    {
        private readonly ObjectRef<DataSource> dataSource = new ObjectRef<DataSource>();
        public override PartitionSourceType Type => PartitionSourceType.Query;
        public string Query { get; set; }
        public DataSource DataSource { get => dataSource.Get(n => Model?.DataSources.Find(n)); set => dataSource.Set(value); }
        [JsonName("dataSource")] internal string DataSourceName { get => dataSource.Name; set => dataSource.Name = value; }
    }

    public class MPartitionSource : PartitionSource
    {
        public override PartitionSourceType Type => PartitionSourceType.M;
        public string Expression { get; set; }
        public string Attributes { get; set; }
    }

    public class CalculatedPartitionSource : PartitionSource
    {
        public override PartitionSourceType Type => PartitionSourceType.Calculated;
        public string Expression { get; set; }
        public bool RetainDataTillForceCalculate { get; set; }
    }

    public class CalculationGroupSource : PartitionSource
    {
        public override PartitionSourceType Type => PartitionSourceType.CalculationGroup;
    }

    public class InferredPartitionSource : PartitionSource
    {
        public override PartitionSourceType Type => PartitionSourceType.Inferred;
    }

    public class EntityPartitionSource : PartitionSource
    {
        private readonly ObjectRef<NamedExpression> expressionSource = new ObjectRef<NamedExpression>();
        private readonly ObjectRef<DataSource> dataSource = new ObjectRef<DataSource>();
        public override PartitionSourceType Type => PartitionSourceType.Entity;
        public string EntityName { get; set; }
        public string SchemaName { get; set; }
        public NamedExpression ExpressionSource { get => expressionSource.Get(n => Model?.Expressions.Find(n)); set => expressionSource.Set(value); }
        [JsonName("expressionSource")] internal string ExpressionSourceName { get => expressionSource.Name; set => expressionSource.Name = value; }
        public DataSource DataSource { get => dataSource.Get(n => Model?.DataSources.Find(n)); set => dataSource.Set(value); }
        [JsonName("dataSource")] internal string DataSourceName { get => dataSource.Name; set => dataSource.Name = value; }
    }

    public class PolicyRangePartitionSource : PartitionSource
    {
        public override PartitionSourceType Type => PartitionSourceType.PolicyRange;
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public RefreshGranularityType Granularity { get; set; }
        public string RefreshBookmark { get; set; }
    }

    public class DataCoverageDefinition : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.DataCoverageDefinition;
        public Partition Partition => Parent as Partition;
        public string Description { get; set; }
        public string Expression { get; set; }
        public new DataCoverageDefinition Clone() => (DataCoverageDefinition)base.Clone();
    }

    public abstract class Relationship : NamedMetadataObject
    {
        public override ObjectType ObjectType => ObjectType.Relationship;
        [NoJson] public abstract RelationshipType Type { get; }
        public bool IsActive { get; set; } = true;
        public CrossFilteringBehavior CrossFilteringBehavior { get; set; } = CrossFilteringBehavior.OneDirection;
        public DateTimeRelationshipBehavior JoinOnDateBehavior { get; set; } = DateTimeRelationshipBehavior.DateAndTime;
        public bool RelyOnReferentialIntegrity { get; set; }
        public SecurityFilteringBehavior SecurityFilteringBehavior { get; set; } = SecurityFilteringBehavior.OneDirection;
        public abstract Table FromTable { get; }
        public abstract Table ToTable { get; }
        public new Relationship Clone() => (Relationship)base.Clone();
    }

    public class SingleColumnRelationship : Relationship
    {
        private readonly ObjectRef<Column> fromColumn = new ObjectRef<Column>();
        private readonly ObjectRef<Column> toColumn = new ObjectRef<Column>();
        private string fromTableName, toTableName;

        public override RelationshipType Type => RelationshipType.SingleColumn;

        [JsonName("fromTable")] internal string FromTableName { get => FromColumn?.Table?.Name ?? fromTableName; set => fromTableName = value; }
        [JsonName("fromColumn")] internal string FromColumnName { get => fromColumn.Name; set => fromColumn.Name = value; }
        public RelationshipEndCardinality FromCardinality { get; set; } = RelationshipEndCardinality.Many;
        [JsonName("toTable")] internal string ToTableName { get => ToColumn?.Table?.Name ?? toTableName; set => toTableName = value; }
        [JsonName("toColumn")] internal string ToColumnName { get => toColumn.Name; set => toColumn.Name = value; }
        public RelationshipEndCardinality ToCardinality { get; set; } = RelationshipEndCardinality.One;

        public Column FromColumn
        {
            get => fromColumn.Get(n => Model?.Tables.Find(fromTableName)?.Columns.Find(n));
            set { fromColumn.Set(value); fromTableName = value?.Table?.Name; }
        }

        public Column ToColumn
        {
            get => toColumn.Get(n => Model?.Tables.Find(toTableName)?.Columns.Find(n));
            set { toColumn.Set(value); toTableName = value?.Table?.Name; }
        }

        public override Table FromTable => FromColumn?.Table;
        public override Table ToTable => ToColumn?.Table;
        public new SingleColumnRelationship Clone() => (SingleColumnRelationship)base.Clone();
    }

    public abstract class DataSource : NamedMetadataObject
    {
        public override ObjectType ObjectType => ObjectType.DataSource;
        [NoJson] public abstract DataSourceType Type { get; }
        public string Description { get; set; }
        public int MaxConnections { get; set; } = -1;
        public new DataSource Clone() => (DataSource)base.Clone();
    }

    public class ProviderDataSource : DataSource
    {
        public override DataSourceType Type => DataSourceType.Provider;
        public string ConnectionString { get; set; }
        public ImpersonationMode ImpersonationMode { get; set; } = ImpersonationMode.Default;
        public string Account { get; set; }
        public string Password { get; set; }
        public string Provider { get; set; }
        public int Timeout { get; set; }
        public DatasourceIsolation Isolation { get; set; }
        public string Options { get; set; }
        public string Credential { get; set; }
    }

    public class StructuredDataSource : DataSource
    {
        public override DataSourceType Type => DataSourceType.Structured;
        [JsonName("connectionDetails"), JsonRaw] internal string ConnectionDetailsJson { get => ConnectionDetails?.ToString(); set => ConnectionDetails = value == null ? null : new ConnectionDetails(value); }
        [NoJson] public ConnectionDetails ConnectionDetails { get; set; }
        [JsonName("credential"), JsonRaw] internal string CredentialJson { get => Credential?.ToString(); set => Credential = value == null ? null : new Credential(value); }
        [NoJson] public Credential Credential { get; set; }
        [JsonName("options"), JsonRaw] internal string OptionsJson { get; set; }
        public string ContextExpression { get; set; }
    }

    /// <summary>A structured data source's connection block, kept as its JSON.</summary>
    public class ConnectionDetails
    {
        private Newtonsoft.Json.Linq.JObject json;
        public ConnectionDetails() { json = new Newtonsoft.Json.Linq.JObject(); }
        public ConnectionDetails(string json) { this.json = Newtonsoft.Json.Linq.JObject.Parse(json); }
        public string Protocol { get => (string)json["protocol"]; set => json["protocol"] = value; }
        public string Kind => (string)json["address"]?["kind"];
        public string Server => (string)json["address"]?["server"];
        public string Path => (string)json["address"]?["path"];
        public string Url => (string)json["address"]?["url"];
        public string Database => (string)json["address"]?["database"];
        public string GetAddressValue(string key) => (string)json["address"]?[key];
        public void SetAddressValue(string key, string value)
        {
            if (json["address"] is not Newtonsoft.Json.Linq.JObject address) json["address"] = address = new Newtonsoft.Json.Linq.JObject();
            address[key] = value;
        }
        public override string ToString() => json.ToString(Newtonsoft.Json.Formatting.None);
        public void ParseJson(string json) => this.json = Newtonsoft.Json.Linq.JObject.Parse(json);
        public string ToJson() => ToString();
    }

    /// <summary>A structured data source's credential block, kept as its JSON.</summary>
    public class Credential
    {
        private Newtonsoft.Json.Linq.JObject json;
        public Credential() { json = new Newtonsoft.Json.Linq.JObject(); }
        public Credential(string json) { this.json = Newtonsoft.Json.Linq.JObject.Parse(json); }
        public string AuthenticationKind { get => (string)json["AuthenticationKind"]; set => json["AuthenticationKind"] = value; }
        public string Username { get => (string)json["Username"]; set => json["Username"] = value; }
        public string Password { get => (string)json["Password"]; set => json["Password"] = value; }
        public string this[string key] { get => (string)json[key]; set => json[key] = value; }
        public override string ToString() => json.ToString(Newtonsoft.Json.Formatting.None);
        public void ParseJson(string json) => this.json = Newtonsoft.Json.Linq.JObject.Parse(json);
        public string ToJson() => ToString();
    }

    /// <summary>A structured data source's options block, kept as its JSON.</summary>
    public class DataSourceOptions
    {
        private Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
        public string this[string key] { get => (string)json[key]; set => json[key] = value; }
        public void ParseJson(string json) => this.json = Newtonsoft.Json.Linq.JObject.Parse(json);
        public string ToJson() => json.ToString(Newtonsoft.Json.Formatting.None);
        public override string ToString() => ToJson();
    }

    public class NamedExpression : NamedMetadataObject
    {
        private readonly ObjectRef<QueryGroup> queryGroup = new ObjectRef<QueryGroup>();
        public override ObjectType ObjectType => ObjectType.Expression;
        public string Description { get; set; }
        public ExpressionKind Kind { get; set; }
        public string Expression { get; set; }
        public string MAttributes { get; set; }
        public string RemoteParameterName { get; set; }
        [JsonName("lineageTag")] public override string LineageTag { get; set; }
        [JsonName("sourceLineageTag")] public override string SourceLineageTag { get; set; }
        public QueryGroup QueryGroup { get => queryGroup.Get(n => Model?.QueryGroups.Find(n)); set => queryGroup.Set(value); }
        [JsonName("queryGroup")] internal string QueryGroupName { get => queryGroup.Name; set => queryGroup.Name = value; }

        /// <summary>The column whose values an M parameter takes (a parameter bound to a column); null for other expressions.</summary>
        public Column ParameterValuesColumn
        {
            get => parameterValuesColumn.Get(n => Model?.Tables.Find(parameterValuesTableName)?.Columns.Find(n));
            set { parameterValuesColumn.Set(value); parameterValuesTableName = value?.Table?.Name; }
        }
        private readonly ObjectRef<Column> parameterValuesColumn = new ObjectRef<Column>();
        private string parameterValuesTableName;
        [JsonName("parameterValuesTable")] internal string ParameterValuesTableName { get => ParameterValuesColumn?.Table?.Name ?? parameterValuesTableName; set => parameterValuesTableName = value; }
        [JsonName("parameterValuesColumn")] internal string ParameterValuesColumnName { get => parameterValuesColumn.Name; set => parameterValuesColumn.Name = value; }
        public new NamedExpression Clone() => (NamedExpression)base.Clone();
    }

    /// <summary>A Power Query folder: its Name is its Folder path.</summary>
    public class QueryGroup : NamedMetadataObject
    {
        public override ObjectType ObjectType => ObjectType.QueryGroup;
        public string Folder { get; set; }
        [NoJson] public override string Name { get => Folder; set => Folder = value; }
        public string Description { get; set; }
        public new QueryGroup Clone() => (QueryGroup)base.Clone();
    }

    /// <summary>A DAX user-defined function (compatibility level 1702 and later).</summary>
    public class Function : NamedMetadataObject
    {
        public override ObjectType ObjectType => ObjectType.Function;
        public string Description { get; set; }
        public string Expression { get; set; }
        public bool IsHidden { get; set; }
        [JsonName("lineageTag")] public override string LineageTag { get; set; }
        [JsonName("sourceLineageTag")] public override string SourceLineageTag { get; set; }
        public new Function Clone() => (Function)base.Clone();
    }

    public class Perspective : NamedMetadataObject
    {
        public Perspective() { PerspectiveTables = new PerspectiveTableCollection(this); }
        public override ObjectType ObjectType => ObjectType.Perspective;
        public string Description { get; set; }
        [JsonName("tables")] public PerspectiveTableCollection PerspectiveTables { get; }
        public new Perspective Clone() => (Perspective)base.Clone();
    }

    /// <summary>A table in a perspective: its Name is the table's name.</summary>
    public class PerspectiveTable : NamedMetadataObject
    {
        private readonly ObjectRef<Table> table = new ObjectRef<Table>();
        public PerspectiveTable()
        {
            PerspectiveColumns = new PerspectiveColumnCollection(this);
            PerspectiveMeasures = new PerspectiveMeasureCollection(this);
            PerspectiveHierarchies = new PerspectiveHierarchyCollection(this);
        }
        public override ObjectType ObjectType => ObjectType.PerspectiveTable;
        public Perspective Perspective => Parent as Perspective;
        public override string Name { get => table.Name; set => table.Name = value; }
        [NoJson] public Table Table { get => table.Get(n => Model?.Tables.Find(n)); set => table.Set(value); }
        public bool IncludeAll { get; set; }
        [JsonName("columns")] public PerspectiveColumnCollection PerspectiveColumns { get; }
        [JsonName("measures")] public PerspectiveMeasureCollection PerspectiveMeasures { get; }
        [JsonName("hierarchies")] public PerspectiveHierarchyCollection PerspectiveHierarchies { get; }
    }

    public class PerspectiveColumn : NamedMetadataObject
    {
        private readonly ObjectRef<Column> column = new ObjectRef<Column>();
        public override ObjectType ObjectType => ObjectType.PerspectiveColumn;
        public PerspectiveTable PerspectiveTable => Parent as PerspectiveTable;
        public override string Name { get => column.Name; set => column.Name = value; }
        [NoJson] public Column Column { get => column.Get(n => PerspectiveTable?.Table?.Columns.Find(n)); set => column.Set(value); }
    }

    public class PerspectiveMeasure : NamedMetadataObject
    {
        private readonly ObjectRef<Measure> measure = new ObjectRef<Measure>();
        public override ObjectType ObjectType => ObjectType.PerspectiveMeasure;
        public PerspectiveTable PerspectiveTable => Parent as PerspectiveTable;
        public override string Name { get => measure.Name; set => measure.Name = value; }
        [NoJson] public Measure Measure { get => measure.Get(n => PerspectiveTable?.Table?.Measures.Find(n)); set => measure.Set(value); }
    }

    public class PerspectiveHierarchy : NamedMetadataObject
    {
        private readonly ObjectRef<Hierarchy> hierarchy = new ObjectRef<Hierarchy>();
        public override ObjectType ObjectType => ObjectType.PerspectiveHierarchy;
        public PerspectiveTable PerspectiveTable => Parent as PerspectiveTable;
        public override string Name { get => hierarchy.Name; set => hierarchy.Name = value; }
        [NoJson] public Hierarchy Hierarchy { get => hierarchy.Get(n => PerspectiveTable?.Table?.Hierarchies.Find(n)); set => hierarchy.Set(value); }
    }

    public class Culture : NamedMetadataObject
    {
        public Culture() { ObjectTranslations = new ObjectTranslationCollection(this); }
        public override ObjectType ObjectType => ObjectType.Culture;
        [NoJson] public ObjectTranslationCollection ObjectTranslations { get; }
        public LinguisticMetadata LinguisticMetadata { get => linguistic; set => ChildObject.Set(this, ref linguistic, value); }
        private LinguisticMetadata linguistic;
        public new Culture Clone() => (Culture)base.Clone();

        /// <summary>The "translations" block, read before the culture could see the model.</summary>
        internal Newtonsoft.Json.Linq.JObject PendingTranslations { get; set; }
    }

    public enum ContentType { Xml = 0, Json = 1 }

    public class LinguisticMetadata : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.LinguisticMetadata;
        [JsonRaw] public string Content { get; set; }
        public ContentType ContentType { get; set; }
    }

    public class ObjectTranslation : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.ObjectTranslation;
        public MetadataObject Object { get; set; }
        public TranslatedProperty Property { get; set; }
        public string Value { get; set; }
    }

    public sealed class ObjectTranslationCollection : MetadataObjectCollection<ObjectTranslation, Culture>
    {
        internal ObjectTranslationCollection(Culture p) : base(p) { }

        private void ResolvePending()
        {
            var culture = Parent;
            if (culture.PendingTranslations != null && culture.Model != null)
            {
                var pending = culture.PendingTranslations;
                culture.PendingTranslations = null;
                JsonSerializer.ReadTranslations(culture, pending);
            }
        }

        public ObjectTranslation this[MetadataObject obj, TranslatedProperty property]
        {
            get
            {
                ResolvePending();
                return this.FirstOrDefault(t => ReferenceEquals(t.Object, obj) && t.Property == property);
            }
        }

        /// <summary>Sets, changes or (with a null or empty value) removes one translation.</summary>
        public void SetTranslation(MetadataObject obj, TranslatedProperty property, string value)
        {
            var existing = this[obj, property];
            if (string.IsNullOrEmpty(value)) { if (existing != null) Remove(existing); return; }
            if (existing != null) existing.Value = value;
            else Add(new ObjectTranslation { Object = obj, Property = property, Value = value });
        }

        internal IEnumerable<ObjectTranslation> Resolved { get { ResolvePending(); return this; } }
    }

    public class ModelRole : NamedMetadataObject
    {
        public ModelRole()
        {
            Members = new ModelRoleMemberCollection(this);
            TablePermissions = new TablePermissionCollection(this);
        }
        public override ObjectType ObjectType => ObjectType.Role;
        public string Description { get; set; }
        public ModelPermission ModelPermission { get; set; } = ModelPermission.None;
        public ModelRoleMemberCollection Members { get; }
        public TablePermissionCollection TablePermissions { get; }
        public new ModelRole Clone() => (ModelRole)base.Clone();
    }

    public abstract class ModelRoleMember : NamedMetadataObject
    {
        public override ObjectType ObjectType => ObjectType.RoleMembership;
        [NoJson] public override string Name { get => MemberName; set => MemberName = value; }
        public string MemberName { get; set; }
        public string MemberID { get; set; }
        public string IdentityProvider { get; set; }
    }

    public class WindowsModelRoleMember : ModelRoleMember { }

    public class ExternalModelRoleMember : ModelRoleMember
    {
        public RoleMemberType MemberType { get; set; }
    }

    public enum RoleMemberType { Auto = 0, User = 1, Group = 2 }

    /// <summary>A role's filter on one table: its Name is the table's name.</summary>
    public class TablePermission : NamedMetadataObject
    {
        private readonly ObjectRef<Table> table = new ObjectRef<Table>();
        public TablePermission() { ColumnPermissions = new ColumnPermissionCollection(this); }
        public override ObjectType ObjectType => ObjectType.TablePermission;
        public ModelRole Role => Parent as ModelRole;
        public override string Name { get => table.Name; set => table.Name = value; }
        [NoJson] public Table Table { get => table.Get(n => Model?.Tables.Find(n)); set => table.Set(value); }
        public string FilterExpression { get; set; }
        public MetadataPermission MetadataPermission { get; set; }
        public ColumnPermissionCollection ColumnPermissions { get; }
        public new TablePermission Clone() => (TablePermission)base.Clone();
    }

    public class ColumnPermission : NamedMetadataObject
    {
        private readonly ObjectRef<Column> column = new ObjectRef<Column>();
        public override ObjectType ObjectType => ObjectType.ColumnPermission;
        public TablePermission TablePermission => Parent as TablePermission;
        public override string Name { get => column.Name; set => column.Name = value; }
        [NoJson] public Column Column { get => column.Get(n => TablePermission?.Table?.Columns.Find(n)); set => column.Set(value); }
        public MetadataPermission MetadataPermission { get; set; }
    }

    public sealed class PartitionCollection : NamedMetadataObjectCollection<Partition, Table> { internal PartitionCollection(Table p) : base(p) { } }
    public sealed class RelationshipCollection : NamedMetadataObjectCollection<Relationship, Model>
    {
        internal RelationshipCollection(Model p) : base(p) { }
        public override void Add(Relationship item)
        {
            if (item.Name == null) item.Name = Guid.NewGuid().ToString();
            base.Add(item);
        }
    }
    public sealed class DataSourceCollection : NamedMetadataObjectCollection<DataSource, Model> { internal DataSourceCollection(Model p) : base(p) { } }
    public sealed class NamedExpressionCollection : NamedMetadataObjectCollection<NamedExpression, Model> { internal NamedExpressionCollection(Model p) : base(p) { } }
    public sealed class QueryGroupCollection : NamedMetadataObjectCollection<QueryGroup, Model> { internal QueryGroupCollection(Model p) : base(p) { } }
    public sealed class FunctionCollection : NamedMetadataObjectCollection<Function, Model> { internal FunctionCollection(Model p) : base(p) { } }
    public sealed class PerspectiveCollection : NamedMetadataObjectCollection<Perspective, Model> { internal PerspectiveCollection(Model p) : base(p) { } }
    public sealed class PerspectiveTableCollection : NamedMetadataObjectCollection<PerspectiveTable, Perspective> { internal PerspectiveTableCollection(Perspective p) : base(p) { } }
    public sealed class PerspectiveColumnCollection : NamedMetadataObjectCollection<PerspectiveColumn, PerspectiveTable> { internal PerspectiveColumnCollection(PerspectiveTable p) : base(p) { } }
    public sealed class PerspectiveMeasureCollection : NamedMetadataObjectCollection<PerspectiveMeasure, PerspectiveTable> { internal PerspectiveMeasureCollection(PerspectiveTable p) : base(p) { } }
    public sealed class PerspectiveHierarchyCollection : NamedMetadataObjectCollection<PerspectiveHierarchy, PerspectiveTable> { internal PerspectiveHierarchyCollection(PerspectiveTable p) : base(p) { } }
    public sealed class CultureCollection : NamedMetadataObjectCollection<Culture, Model> { internal CultureCollection(Model p) : base(p) { } }
    public sealed class ModelRoleCollection : NamedMetadataObjectCollection<ModelRole, Model> { internal ModelRoleCollection(Model p) : base(p) { } }
    public sealed class ModelRoleMemberCollection : NamedMetadataObjectCollection<ModelRoleMember, ModelRole> { internal ModelRoleMemberCollection(ModelRole p) : base(p) { } }
    public sealed class TablePermissionCollection : NamedMetadataObjectCollection<TablePermission, ModelRole> { internal TablePermissionCollection(ModelRole p) : base(p) { } }
    public sealed class ColumnPermissionCollection : NamedMetadataObjectCollection<ColumnPermission, TablePermission> { internal ColumnPermissionCollection(TablePermission p) : base(p) { } }
}
