/*
 * Parses partition override JSON into an optional OriginalObject naming database, table and
 * partition, and an optional Source that replaces the partition's source. The source is either a
 * query source, holding a data source reference and query text, or an M expression source; which
 * one is built depends on the keys present. As elsewhere, setters raise Changed flags so only
 * values the JSON supplied are marked for application.
 */
using System.ComponentModel;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json.Linq;

namespace WelriTia.Shared.AdvancedRefresh
{
    [Localizable(false)]
    internal class PartitionOverride
    {
        public PartitionObject OriginalObject { get; set; }

        public PartitionSourceOverride Source { get; set; }

        internal static PartitionOverride FromJson(JObject jPartition)
        {
            var partitionOverride = new PartitionOverride();
            // The three names are read independently, so any of them may be null while
            // OriginalObject still exists.
            if (jPartition["originalObject"] is JObject jOriginalObject)
            {
                var database = jOriginalObject["database"]?.Value<string>();
                var table = jOriginalObject["table"]?.Value<string>();
                var partition = jOriginalObject["partition"]?.Value<string>();
                partitionOverride.OriginalObject = new PartitionObject() { Database = database, Table = table, Partition = partition };
            }
            if (jPartition["source"] is JObject jSource)
            {
                // A query or dataSource key takes precedence over expression, so an object with
                // both dataSource and expression becomes a query source and the expression is
                // dropped; with none of the three keys Source stays null.
                if (jSource["query"] != null || jSource["dataSource"] != null)
                    partitionOverride.Source = QueryPartitionSourceOverride.FromJson(jSource);
                else if (jSource["expression"] != null)
                    partitionOverride.Source = MPartitionSourceOverride.FromJson(jSource);
            }

            return partitionOverride;
        }
    }

    /// <summary>
    /// Empty base so Source can hold either source kind; callers test the runtime type.
    /// </summary>
    internal class PartitionSourceOverride
    {
    }

    [Localizable(false)]
    internal class QueryPartitionSourceOverride : PartitionSourceOverride
    {
        private DataSourceObject _dataSource;
        public DataSourceObject DataSource { get => _dataSource; set { _dataSource = value; DataSourceChanged = true; } }
        public bool DataSourceChanged { get; set; }

        private string _query;
        public string Query { get => _query; set { _query = value; QueryChanged = true; } }
        public bool QueryChanged { get; set; }

        internal static QueryPartitionSourceOverride FromJson(JObject jPartitionSource)
        {
            var partitionSource = new QueryPartitionSourceOverride();
            // DataSourceChanged is set only when dataSource is a string or, as the converter
            // writes it, a data source reference object.
            if (jPartitionSource["dataSource"] is JValue jDataSource &&
                jDataSource.Value is string dataSource)
            {
                // A bare string names the data source without a database.
                partitionSource.DataSource = new DataSourceObject()
                {
                    Database = null,
                    DataSource = dataSource
                };
            }
            else if (jPartitionSource["dataSource"] is JObject jDataSourceReference)
            {
                // In object form both names may be absent and stay null, yet the setter still
                // marks DataSourceChanged.
                partitionSource.DataSource = new DataSourceObject()
                {
                    Database = jDataSourceReference["database"]?.Value<string>(),
                    DataSource = jDataSourceReference["dataSource"]?.Value<string>()
                };
            }
            // Query is read independently of dataSource, so either may be changed alone.
            if (jPartitionSource["query"] is JValue jQuery &&
                jQuery.Value is string query)
            {
                partitionSource.Query = query;
            }

            return partitionSource;
        }
    }

    [Localizable(false)]
    internal class MPartitionSourceOverride : PartitionSourceOverride
    {
        private string _expression;
        public string Expression { get => _expression; set { _expression = value; ExpressionChanged = true; } }
        public bool ExpressionChanged { get; set; }

        /// <summary>
        /// Only a string expression is taken; any other value leaves ExpressionChanged false.
        /// </summary>
        internal static MPartitionSourceOverride FromJson(JObject jPartitionSource)
        {
            var partitionSource = new MPartitionSourceOverride();
            if (jPartitionSource["expression"] is JValue jExpression &&
                jExpression.Value is string expression)
            {
                partitionSource.Expression = expression;
            }

            return partitionSource;
        }
    }
}
