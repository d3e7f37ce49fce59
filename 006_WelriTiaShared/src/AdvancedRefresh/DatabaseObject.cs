/*
 * Name holders that identify model objects by database plus table, column, partition, data source
 * or expression. The ShouldSerialize methods follow the Json.NET convention, so an empty Database
 * or Table is left out of serialized output.
 */
namespace WelriTia.Shared.AdvancedRefresh
{
    internal abstract class DatabaseObject
    {
        public string Database { get; set; }

        public bool ShouldSerializeDatabase()
        {
            return !string.IsNullOrEmpty(Database);
        }
    }

    internal class NamedExpressionObject : DatabaseObject
    {
        public string Expression { get; set; }
    }

    internal class DataSourceObject : DatabaseObject
    {
        public string DataSource { get; set; }
    }
    
    internal class TableObject : DatabaseObject
    {
        public string Table { get; set; }
    }

    internal class ColumnObject : TableObject
    {
        public string Column { get; set; }

        /// <summary>
        /// Declared on ColumnObject and PartitionObject but not TableObject, so a plain TableObject
        /// always writes its Table.
        /// </summary>
        public bool ShouldSerializeTable()
        {
            return !string.IsNullOrEmpty(Table);
        }
    }

    internal class PartitionObject : TableObject
    {
        public string Partition { get; set; }

        public bool ShouldSerializeTable()
        {
            return !string.IsNullOrEmpty(Table);
        }
    }
}
