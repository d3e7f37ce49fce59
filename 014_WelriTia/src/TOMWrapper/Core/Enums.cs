// The wrapper's own enumerations. TOM's enumerations that the wrapper passes through unchanged
// (ModeType, DataType, RefreshType, RelationshipEndCardinality...) are named by the global
// aliases below, so the files of this assembly that import no TOM namespace still see them.
global using ModeType = Microsoft.AnalysisServices.Tabular.ModeType;
global using RelationshipEndCardinality = Microsoft.AnalysisServices.Tabular.RelationshipEndCardinality;
global using RefreshType = Microsoft.AnalysisServices.Tabular.RefreshType;
global using DataType = Microsoft.AnalysisServices.Tabular.DataType;
global using ObjectState = Microsoft.AnalysisServices.Tabular.ObjectState;
global using ExtendedPropertyType = Microsoft.AnalysisServices.Tabular.ExtendedPropertyType;
global using IFixupSettings = Dax.Analyzer.IFixupSettings;
global using CrossFilteringBehavior = Microsoft.AnalysisServices.Tabular.CrossFilteringBehavior;

namespace WelriTia.TOMWrapper
{
    /// <summary>The kinds of wrapper objects: TOM's object types (same values) plus the wrapper's own.</summary>
    public enum ObjectType
    {
        Folder = -1, Group = -2, TableGroup = -3, Namespace = -4, CalendarCollection = -5, PartitionCollection = -6, CalculationItemCollection = -7,
        Model = 1, DataSource = 2, Table = 3, Column = 4, Partition = 6, Relationship = 7, Measure = 8, Hierarchy = 9, Level = 10,
        Annotation = 11, KPI = 12, Culture = 13, Perspective = 29, Role = 34, TablePermission = 36, Variation = 37, Set = 38,
        ExtendedProperty = 40, Expression = 41, CalculationGroup = 46, CalculationItem = 47, AlternateOf = 48, QueryGroup = 51,
        DataCoverageDefinition = 55, Calendar = 57, Function = 60, Database = 1000, CalculationGroupTable = 1001,
    }

    /// <summary>The expression properties of objects; below 100 DAX, above M or SQL.</summary>
    public enum ExpressionProperty
    {
        Expression = 0, DetailRowsExpression = 1, TargetExpression = 2, StatusExpression = 3, TrendExpression = 4,
        FormatStringExpression = 5, MultipleOrEmptySelectionExpression = 6, MultipleOrEmptySelectionFormatStringExpression = 7,
        NoSelectionExpression = 8, NoSelectionFormatStringExpression = 9, DataCoverageDefinitionExpression = 10,
        MExpression = 100, SourceExpression = 101, MSourceExpression = 102, MPollingExpression = 103, PollingExpression = 104,
        Query = 105, SqlExpression = 106, MQueryDataProvider = 107,
    }

    /// <summary>The language of an expression property. M and Sql are the short names of MExpression and SqlExpression.</summary>
    public enum ExpressionPropertyType { None, Dax, MExpression, SqlExpression, M = MExpression, Sql = SqlExpression }

    public enum SemanticEngineFeatureOverride { Default, Always, Never }

    public enum AsEngineVersionOverride { Default, SSAS2016, SSAS2017, SSAS2019, SSAS2022 }

    public enum ProgressEventType { Begin, Current, End, Error, Rows }

    public enum UndoAddRemoveActionType { Add, Remove }

    internal enum CheckMoveObjectsResult { OK, NotAllowed }

    public static class ObjectTypeExtension
    {
        /// <summary>Tables of every kind (calculated and calculation group tables too).</summary>
        public static bool IsTable(this ObjectType objectType) => objectType is ObjectType.Table or ObjectType.CalculationGroupTable;

        /// <summary>The type's name with spaces before inner capitals ("Calculation Item").</summary>
        public static string GetTypeName(this ObjectType objectType) =>
            System.Text.RegularExpressions.Regex.Replace(objectType.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
    }
}

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// The fields of the basic (simplified) property view: a plain property or a composite editor, named
    /// by the object it edits and what it sets. A composite field's name (its caption key) is the short
    /// form that BasicPropertySet gives it.
    /// </summary>
    public enum BasicFieldKind
    {
        Property, Model, Table, Column, Measure, Hierarchy, Partition, Relationship, TablePermission, Calendar,
        Measure_HomeTable, Column_KeyColumn, Partition_StorageMode, Relationship_Cardinality, RelationshipFrom,
        Relationship_FromColumn, Relationship_ToColumn, Hierarchy_Levels, CalculationGroup_Items,
        CalculationGroup, CalculationGroup_Precedence, FormatStringDefinition, PartitionQuery, TablePermission_Table,
        TablePermission_RowLevelSecurity, Calendar_ColumnMappings, Model_CompatibilityLevel, Model_CompatibilityMode,
        Model_Cultures, Perspectives, OpenTranslationEditor, Table_AddCalculatedTable, Table_ConvertToSQLTable,
    }
}
