namespace WelriTia.Shared.ModelDiff;

/// <summary>
/// Kinds of model objects met while comparing two model definitions. Plural members name collection
/// nodes and singular members name the items inside them.
/// </summary>
public enum BimTokenType
{
    Database,
    Model,
    Annotations,
    Annotation,
    ExtendedProperties,
    StringExtendedProperty,
    JsonExtendedProperty,
    DataSources,
    ProviderDataSource,
    StructuredDataSource,
    Tables,
    Table,
    CalculatedTable,
    CalculationGroupTable,
    Columns,
    DataColumn,
    CalculatedColumn,
    RowNumberColumn,
    CalculatedTableColumn,
    Partitions,
    Partition,
    PartitionSource,
    QueryPartitionSource,
    CalculatedPartitionSource,
    NonePartitionSource,
    MPartitionSource,
    EntityPartitionSource,
    PolicyRangePartitionSource,
    CalculationGroupPartitionSource,
    InferredPartitionSource,
    Measures,
    Measure,
    Kpi,
    Hierarchies,
    Hierarchy,
    Levels,
    Level,
    Calendars,
    Calendar,
    CalculationGroup,
    CalculationItems,
    CalculationItem,
    Relationships,
    Relationship,
    Cultures,
    Culture,
    Perspectives,
    Perspective,
    Roles,
    Role,
    TablePermissions,
    TablePermission,
    NamedExpressions,
    NamedExpression,
    Functions,
    Function
}

/// <summary>
/// Flags, so one value can combine Added, Deleted and Modified; None is zero and means no change.
/// </summary>
[Flags]
public enum Diff
{
    None = 0,
    Added = 1,
    Deleted = 2,
    Modified = 4,
}

/// <summary>
/// What happened to one object or property in a flat diff list.
/// </summary>
public enum DiffAction
{
    Added,
    Removed,
    Modified,
}
