// Stand-in for Microsoft.AnalysisServices.Tabular (TOM): the enumerations of the object model.
// The JSON serializer writes their members camelCased, as the TMSL in .bim files does.
namespace Microsoft.AnalysisServices.Tabular
{
    public enum ObjectType
    {
        Null = 0, Model = 1, DataSource = 2, Table = 3, Column = 4, AttributeHierarchy = 5, Partition = 6,
        Relationship = 7, Measure = 8, Hierarchy = 9, Level = 10, Annotation = 11, KPI = 12, Culture = 13,
        ObjectTranslation = 14, LinguisticMetadata = 15, Perspective = 29, PerspectiveTable = 30,
        PerspectiveColumn = 31, PerspectiveHierarchy = 32, PerspectiveMeasure = 33, Role = 34,
        RoleMembership = 35, TablePermission = 36, Variation = 37, Set = 38, PerspectiveSet = 39,
        ExtendedProperty = 40, Expression = 41, ColumnPermission = 42, DetailRowsDefinition = 43,
        RelatedColumnDetails = 44, GroupByColumn = 45, CalculationGroup = 46, CalculationItem = 47,
        AlternateOf = 48, RefreshPolicy = 49, FormatStringDefinition = 50, QueryGroup = 51,
        AnalyticsAIMetadata = 52, ChangedProperty = 53, ExcludedArtifact = 54, DataCoverageDefinition = 55,
        CalculationExpression = 56, Calendar = 57, TimeUnitColumnAssociation = 58, CalendarColumnGroup = 59,
        Function = 60, BindingInfo = 61, Database = 1000, Server = 1001,
    }

    public enum ObjectState
    {
        Ready = 1, NoData = 3, CalculationNeeded = 4, SemanticError = 5, EvaluationError = 6,
        DependencyError = 7, Incomplete = 8, SyntaxError = 9, ForceCalculationNeeded = 10,
    }

    public enum DataType
    {
        Automatic = 1, String = 2, Int64 = 6, Double = 8, DateTime = 9, Decimal = 10, Boolean = 11,
        Binary = 17, Unknown = 19, Variant = 20,
    }

    public enum ColumnType { Data = 1, Calculated = 2, RowNumber = 3, CalculatedTableColumn = 4 }

    public enum PartitionSourceType
    {
        Query = 1, Calculated = 2, None = 3, M = 4, Entity = 5, PolicyRange = 6, CalculationGroup = 7,
        Inferred = 8, Parquet = 9,
    }

    public enum ModeType { Import = 0, DirectQuery = 1, Default = 2, Push = 3, Dual = 4, DirectLake = 5 }

    public enum DataViewType { Full = 0, Sample = 1, Default = 3 }

    public enum CrossFilteringBehavior { OneDirection = 1, BothDirections = 2, Automatic = 3 }

    public enum SecurityFilteringBehavior { OneDirection = 1, BothDirections = 2, None = 3 }

    public enum RelationshipEndCardinality { None = 0, One = 1, Many = 2 }

    public enum DateTimeRelationshipBehavior { DateAndTime = 1, DatePartOnly = 2 }

    public enum RelationshipType { SingleColumn = 1 }

    public enum ModelPermission { None = 1, Read = 2, ReadRefresh = 3, Refresh = 4, Administrator = 5 }

    public enum MetadataPermission { Default = 0, None = 1, Read = 2 }

    public enum TranslatedProperty { Caption = 1, Description = 2, DisplayFolder = 3 }

    public enum ExtendedPropertyType { String = 0, Json = 1 }

    public enum DataSourceType { Provider = 1, Structured = 2 }

    public enum ImpersonationMode
    {
        Default = 1, ImpersonateAccount = 2, ImpersonateAnonymous = 3, ImpersonateCurrentUser = 4,
        ImpersonateServiceAccount = 5, ImpersonateUnattendedAccount = 6,
    }

    public enum DatasourceIsolation { ReadCommitted = 0, Snapshot = 1 }

    public enum AggregateFunction { Default = 1, None = 2, Sum = 3, Min = 4, Max = 5, Count = 6, Average = 7, DistinctCount = 8 }

    public enum Alignment { Default = 1, Left = 2, Right = 3, Center = 4 }

    public enum RefreshType { Full = 1, ClearValues = 2, Calculate = 3, DataOnly = 4, Automatic = 5, Add = 7, Defragment = 8 }

    public enum RefreshPolicyType { Basic = 0 }

    public enum RefreshPolicyMode { Import = 0, Hybrid = 1 }

    public enum RefreshGranularityType { Invalid = -1, Day = 0, Month = 1, Quarter = 2, Year = 3 }

    public enum PowerBIDataSourceVersion { PowerBI_V1 = 0, PowerBI_V2 = 1, PowerBI_V3 = 2 }

    public enum DirectLakeBehavior { Automatic = 0, DirectLakeOnly = 1, DirectQueryOnly = 2 }

    public enum ValueFilterBehaviorType { Automatic = 0, Independent = 1, Coalesced = 2 }

    public enum SummarizationType { Sum = 0, Count = 1, Min = 2, Max = 3, GroupBy = 4 }

    public enum EvaluationBehavior { Automatic = 1, Static = 2, Dynamic = 3 }

    public enum ExpressionKind { M = 0, Dax = 1 }

    public enum ContextExpressionType { None = 0 }

    public enum FunctionHiddenState { Visible = 0, Hidden = 1 }

    /// <summary>How a column's text is indexed for full-text search.</summary>
    public enum IndexingBehavior { NotIndexed = 0, IndexedSyntactic = 1, IndexedSemantic = 2 }

    public enum TimeUnit
    {
        Unknown = 0, Year = 1, Semester = 2, SemesterOfYear = 3, Quarter = 4, QuarterOfYear = 5,
        QuarterOfSemester = 6, Month = 7, MonthOfYear = 8, MonthOfSemester = 9, MonthOfQuarter = 10,
        Week = 11, WeekOfYear = 12, WeekOfSemester = 13, WeekOfQuarter = 14, WeekOfMonth = 15,
        Date = 16, DayOfYear = 17, DayOfSemester = 18, DayOfQuarter = 19, DayOfMonth = 20, DayOfWeek = 21,
    }
}
