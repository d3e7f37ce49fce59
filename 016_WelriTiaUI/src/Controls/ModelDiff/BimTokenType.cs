/*
 * Names the kinds of node found in a tabular model definition, from the database root down to
 * functions. NodeDiffInfo.Type holds one of these, or null, to classify a compared token.
 */
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelriTia.UI.Controls.ModelDiff;

enum BimTokenType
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
    /// <summary>
    /// Collection kinds sit next to their element kinds, such as Tables before Table and its
    /// specialized table kinds.
    /// </summary>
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
