// Stand-in for Dax.Metadata.Model and its parts (tables, columns, measures, hierarchies, partitions,
// calculation groups, relationships, roles): the statistics model of a tabular database that the
// VertiPaq Analyzer extractor fills and a VPAX file stores. Object references between parts
// (a column's table, a relationship's columns, a permission's table) are kept by name in JSON and
// joined again by Model.Restore.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Dax.Metadata
{
    public class Model
    {
        public DaxName ServerName { get; set; } = new DaxName();
        public DaxName ModelName { get; set; } = new DaxName();
        public int CompatibilityLevel { get; set; }
        public string CompatibilityMode { get; set; }
        public DateTime LastDataRefresh { get; set; }
        public DateTime ExtractionDate { get; set; }
        public string ExtractorApp { get; set; }
        public string ExtractorAppVersion { get; set; }
        public string ExtractorLib { get; set; }
        public string ExtractorLibVersion { get; set; }
        public ExtractorProperties ExtractorProperties { get; set; } = new ExtractorProperties();

        /// <summary>Set on an obfuscated model: the id of the dictionary that maps its names back.</summary>
        public string ObfuscatorDictionaryId { get; set; }

        public List<Table> Tables { get; set; } = new List<Table>();
        public List<Relationship> Relationships { get; set; } = new List<Relationship>();
        public List<Role> Roles { get; set; } = new List<Role>();

        /// <summary>Joins the parts again after the model was read from JSON: parents and named references.</summary>
        public void Restore()
        {
            foreach (var table in Tables)
            {
                table.Model = this;
                foreach (var column in table.Columns) column.Table = table;
                foreach (var measure in table.Measures) measure.Table = table;
                foreach (var hierarchy in table.UserHierarchies)
                {
                    hierarchy.Table = table;
                    foreach (var level in hierarchy.Levels) level.Hierarchy = hierarchy;
                }
                foreach (var partition in table.Partitions) partition.Table = table;
            }
            foreach (var relationship in Relationships)
            {
                relationship.FromColumn = FindColumn(relationship.FromTableName, relationship.FromColumnName);
                relationship.ToColumn = FindColumn(relationship.ToTableName, relationship.ToColumnName);
            }
            foreach (var role in Roles)
            {
                role.Model = this;
                foreach (var permission in role.TablePermissions)
                {
                    permission.Role = role;
                    permission.Table = Tables.FirstOrDefault(t => t.TableName.Name == permission.TableName);
                }
            }
        }

        private Column FindColumn(string tableName, string columnName) =>
            Tables.FirstOrDefault(t => t.TableName.Name == tableName)?.Columns.FirstOrDefault(c => c.ColumnName.Name == columnName);
    }

    /// <summary>The settings the statistics were extracted with.</summary>
    public class ExtractorProperties
    {
        public bool StatisticsEnabled { get; set; }
        public int ReferentialIntegrityViolationSamples { get; set; }
        public bool ReadStatisticsFromDirectQuery { get; set; }
        public DirectLakeExtractionMode DirectLakeExtractionMode { get; set; }
        public int StatisticsColumnBatchSize { get; set; }
    }

    public class Table
    {
        [JsonIgnore] public Model Model { get; set; }
        public DaxName TableName { get; set; } = new DaxName();
        /// <summary>"Table", "CalculatedTable" or "CalculationGroup".</summary>
        public string TableType { get; set; }
        public DaxExpression TableExpression { get; set; }
        public DaxNote Description { get; set; } = new DaxNote();
        public bool IsHidden { get; set; }
        public CalculationGroup CalculationGroup { get; set; }

        public long RowsCount { get; set; }
        public List<Column> Columns { get; set; } = new List<Column>();
        public List<Measure> Measures { get; set; } = new List<Measure>();
        public List<UserHierarchy> UserHierarchies { get; set; } = new List<UserHierarchy>();
        public List<Partition> Partitions { get; set; } = new List<Partition>();

        /// <summary>Bytes of the columns: data, dictionaries and hierarchies.</summary>
        [JsonIgnore] public long ColumnsTotalSize => Columns.Sum(c => c.TotalSize);
        [JsonIgnore] public long UserHierarchiesSize => UserHierarchies.Sum(h => h.UsedSize);
        [JsonIgnore] public long RelationshipsSize => Model?.Relationships.Where(r => r.FromColumn?.Table == this).Sum(r => r.UsedSize) ?? 0;
        [JsonIgnore] public long TableSize => ColumnsTotalSize + UserHierarchiesSize + RelationshipsSize;
    }

    public class Column
    {
        [JsonIgnore] public Table Table { get; set; }
        public DaxName ColumnName { get; set; } = new DaxName();
        /// <summary>"Data", "Calculated", "CalculatedTableColumn" or "RowNumber".</summary>
        public string ColumnType { get; set; }
        public string DataType { get; set; }
        public DaxExpression ColumnExpression { get; set; }
        public DaxNote Description { get; set; } = new DaxNote();
        public DaxNote DisplayFolder { get; set; } = new DaxNote();
        public DaxName SortByColumnName { get; set; }
        public string EncodingHint { get; set; }
        public string FormatString { get; set; }
        public bool IsAvailableInMDX { get; set; } = true;
        public bool IsHidden { get; set; }
        public bool IsKey { get; set; }
        public bool IsNullable { get; set; } = true;
        public bool IsUnique { get; set; }
        public bool KeepUniqueRows { get; set; }
        [JsonIgnore] public bool IsRowNumber => ColumnType == "RowNumber";

        public long ColumnCardinality { get; set; }
        public long DictionarySize { get; set; }
        public long DataSize { get; set; }
        public long HierarchiesSize { get; set; }
        [JsonIgnore] public long TotalSize => DictionarySize + DataSize + HierarchiesSize;
    }

    public class Measure
    {
        [JsonIgnore] public Table Table { get; set; }
        public DaxName MeasureName { get; set; } = new DaxName();
        public DaxExpression MeasureExpression { get; set; }
        public string FormatString { get; set; }
        public DaxNote DisplayFolder { get; set; } = new DaxNote();
        public DaxNote Description { get; set; } = new DaxNote();
        public bool IsHidden { get; set; }
        public DaxExpression KpiStatusExpression { get; set; }
        public DaxExpression KpiTargetExpression { get; set; }
        public string KpiTargetFormatString { get; set; }
        public DaxExpression KpiTrendExpression { get; set; }
        public DaxExpression DetailRowsExpression { get; set; }
    }

    public class UserHierarchy
    {
        [JsonIgnore] public Table Table { get; set; }
        public DaxName HierarchyName { get; set; } = new DaxName();
        public bool IsHidden { get; set; }
        public long UsedSize { get; set; }
        public List<UserHierarchyLevel> Levels { get; set; } = new List<UserHierarchyLevel>();
    }

    public class UserHierarchyLevel
    {
        [JsonIgnore] public UserHierarchy Hierarchy { get; set; }
        public DaxName ColumnName { get; set; } = new DaxName();
    }

    public class Partition
    {
        [JsonIgnore] public Table Table { get; set; }
        public DaxName PartitionName { get; set; } = new DaxName();
    }

    public class CalculationGroup
    {
        public int Precedence { get; set; }
        public List<CalculationItem> CalculationItems { get; set; } = new List<CalculationItem>();
    }

    public class CalculationItem
    {
        public DaxName ItemName { get; set; } = new DaxName();
        public DaxExpression ItemExpression { get; set; }
    }

    public class Relationship
    {
        public string Name { get; set; }
        [JsonIgnore] public Column FromColumn { get; set; }
        [JsonIgnore] public Column ToColumn { get; set; }
        // The columns are stored by name and found again by Model.Restore.
        public string FromTableName { get => FromColumn?.Table?.TableName.Name ?? fromTable; set => fromTable = value; }
        public string FromColumnName { get => FromColumn?.ColumnName.Name ?? fromColumn; set => fromColumn = value; }
        public string ToTableName { get => ToColumn?.Table?.TableName.Name ?? toTable; set => toTable = value; }
        public string ToColumnName { get => ToColumn?.ColumnName.Name ?? toColumn; set => toColumn = value; }
        public string FromCardinalityType { get; set; }
        public string ToCardinalityType { get; set; }
        public string CrossFilteringBehavior { get; set; }
        public string SecurityFilteringBehavior { get; set; }
        public string JoinOnDateBehavior { get; set; }
        public bool RelyOnReferentialIntegrity { get; set; }
        public bool IsActive { get; set; } = true;
        public long UsedSize { get; set; }

        private string fromTable, fromColumn, toTable, toColumn;
    }

    public class Role
    {
        [JsonIgnore] public Model Model { get; set; }
        public DaxName RoleName { get; set; } = new DaxName();
        public List<TablePermission> TablePermissions { get; set; } = new List<TablePermission>();
    }

    public class TablePermission
    {
        [JsonIgnore] public Role Role { get; set; }
        [JsonIgnore] public Table Table { get; set; }
        public string TableName { get => Table?.TableName.Name ?? tableName; set => tableName = value; }
        public DaxExpression FilterExpression { get; set; }

        private string tableName;
    }
}
