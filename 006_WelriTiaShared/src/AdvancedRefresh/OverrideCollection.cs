/*
 * Groups the data source, column, expression and partition overrides of one override set together
 * with an optional Scope, and builds them from JSON. FromJson reads the scope first, then hands
 * each array element to the matching override type's parser; arrays that are missing or not arrays
 * leave their lists empty.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelriTia.Shared.AdvancedRefresh
{
    [Localizable(false)]
    internal class OverrideCollection
    {
        /// <summary>
        /// Each list starts empty so FromJson and IsEmpty can use them without null checks.
        /// </summary>
        public List<DataSourceOverride> DataSources { get; set; } = new List<DataSourceOverride>();
        public List<DataColumnOverride> Columns { get; set; } = new List<DataColumnOverride>();
        public List<NamedExpressionOverride> Expressions { get; set; } = new List<NamedExpressionOverride>();
        public List<PartitionOverride> Partitions { get; set; } = new List<PartitionOverride>();

        /// <summary>
        /// Excluded from JSON; true only when all four lists are empty, regardless of Scope.
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty => DataSources.Count == 0 && Columns.Count == 0 && Expressions.Count == 0 && Partitions.Count == 0;

        public TableObject Scope { get; set; }

        internal static OverrideCollection FromJson(JObject jOverrideCollection)
        {
            var overrideCollection = new OverrideCollection();
            // Scope needs table as a string; partition wins over column, so {table:"Sales",
            // partition:"P1", column:"Amount"} gives a PartitionObject, and without table the
            // scope stays null even when database is present.
            if (jOverrideCollection["scope"] is JObject jScope)
            {
                var database = jScope["database"]?.Value<string>();
                if (jScope["table"] is JValue jTable && jTable.Value is string table)
                {
                    if (jScope["partition"] is JValue jPartition && jPartition.Value is string partition)
                    {
                        overrideCollection.Scope = new PartitionObject() { Database = database, Table = table, Partition = partition };
                    }
                    else if (jScope["column"] is JValue jColumn && jColumn.Value is string column)
                    {
                        overrideCollection.Scope = new ColumnObject() { Database = database, Table = table, Column = column };
                    }
                    else
                    {
                        overrideCollection.Scope = new TableObject() { Database = database, Table = table };
                    }
                }
            }
            if (jOverrideCollection["dataSources"] is JArray jDataSources)
            {
                // The foreach casts each element to JObject, so a non-object entry in the array
                // throws InvalidCastException.
                foreach (JObject jDataSource in jDataSources)
                {
                    // Any property named in ProviderDataSourceOverride.PropertyNames routes the
                    // element to the provider parser; everything else, including an empty object,
                    // becomes a structured override.
                    if (jDataSource.Properties().Any(p => ProviderDataSourceOverride.PropertyNames.Contains(p.Name)))
                        overrideCollection.DataSources.Add(ProviderDataSourceOverride.FromJson(jDataSource));
                    else
                        overrideCollection.DataSources.Add(StructuredDataSourceOverride.FromJson(jDataSource));
                }
            }
            if (jOverrideCollection["partitions"] is JArray jPartitions)
            {
                foreach (JObject jPartition in jPartitions)
                    overrideCollection.Partitions.Add(PartitionOverride.FromJson(jPartition));
            }
            if (jOverrideCollection["columns"] is JArray jColumns)
            {
                foreach (JObject jColumn in jColumns)
                    overrideCollection.Columns.Add(DataColumnOverride.FromJson(jColumn));
            }
            if (jOverrideCollection["expressions"] is JArray jExpressions)
            {
                foreach (JObject jExpression in jExpressions)
                    overrideCollection.Expressions.Add(NamedExpressionOverride.FromJson(jExpression));
            }
            return overrideCollection;
        }
    }
}
