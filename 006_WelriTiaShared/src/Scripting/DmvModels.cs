/*
 * Plain data holders for size and count statistics of tables, columns, relationships and
 * partitions. Every property except one is init-only, so values are set once through an object
 * initializer and stay fixed afterwards. Nothing here computes, derives or checks any value; each
 * field holds whatever its creator supplied.
 */
namespace WelriTia.Shared.Scripting
{
    /// <summary>
    /// Statistics for a single table.
    /// </summary>
    public class TableStats
    {
        /// <summary>
        /// Defaults to an empty string, so an object built without a name holds "" rather than
        /// null.
        /// </summary>
        public string Name { get; init; } = "";
        public long RowCount { get; init; }
        public long TableSize { get; init; }
        public long ColumnsDataSize { get; init; }
        public long ColumnsDictSize { get; init; }
        public long ColumnsHierSize { get; init; }
        public long RelationshipsSize { get; init; }
        public long UserHierarchiesSize { get; init; }
        public int ColumnCount { get; init; }
        public int MeasureCount { get; init; }
        public int PartitionCount { get; init; }
        public int SegmentCount { get; init; }
        public long RiViolationCount { get; init; }
        public bool IsHidden { get; init; }
        /// <summary>
        /// Stored as given; no code here ties this percentage to TableSize or to other tables.
        /// </summary>
        public double PercentOfDb { get; init; }
    }

    /// <summary>
    /// Statistics for a single column.
    /// </summary>
    public class ColumnStats
    {
        public string TableName { get; init; } = "";
        public string ColumnName { get; init; } = "";
        public string Encoding { get; init; } = "";
        public string DataType { get; init; } = "";
        public long Rows { get; init; }
        public long Cardinality { get; init; }
        public long TotalSize { get; init; }
        public long DataSize { get; init; }
        public long DictSize { get; init; }
        public long HierSize { get; init; }
        public int SegmentCount { get; init; }
        /// <summary>
        /// Temperature, LastAccessed, IsPageable and IsResident are nullable, so a missing value
        /// stays null instead of reading as 0, false or the minimum date.
        /// </summary>
        public double? Temperature { get; init; }
        public DateTime? LastAccessed { get; init; }
        public bool? IsPageable { get; init; }
        public bool? IsResident { get; init; }
        public bool IsHidden { get; init; }
        public double PercentOfDb { get; init; }
        /// <summary>
        /// Like PercentOfDb, this is supplied by the creator and not derived from TotalSize here.
        /// </summary>
        public double PercentOfTable { get; init; }
    }

    /// <summary>
    /// Statistics for a relationship between two columns.
    /// </summary>
    public class RelationshipStats
    {
        public string FromTable { get; init; } = "";
        public string FromColumn { get; init; } = "";
        public string ToTable { get; init; } = "";
        public string ToColumn { get; init; } = "";
        public string FromCardinalityType { get; init; } = "";
        public string ToCardinalityType { get; init; } = "";
        public string CrossFilterDirection { get; init; } = "";
        public long UsedSize { get; init; }
        public long FromCardinality { get; init; }
        public long ToCardinality { get; init; }
        public long FromRows { get; init; }
        public long ToRows { get; init; }
        public long MissingKeys { get; init; }
        public long InvalidRows { get; init; }
        /// <summary>
        /// The only member with a public setter, and it holds a mutable list, so violations can be
        /// appended or the list replaced after construction.
        /// </summary>
        public List<string> SampleViolations { get; set; } = new();
        public bool IsActive { get; init; }
        public bool RelyOnReferentialIntegrity { get; init; }
    }

    /// <summary>
    /// Statistics for a single partition.
    /// </summary>
    public class PartitionStats
    {
        public string TableName { get; init; } = "";
        public string PartitionName { get; init; } = "";
        public long RowCount { get; init; }
        public long DataSize { get; init; }
        public int SegmentCount { get; init; }
        /// <summary>
        /// These nullable fields mirror the ones on ColumnStats: null means no value was supplied.
        /// </summary>
        public bool? IsPageable { get; init; }
        public bool? IsResident { get; init; }
        public double? Temperature { get; init; }
        public DateTime? LastAccessed { get; init; }
    }

}
