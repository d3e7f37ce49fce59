using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>A partition whose source is a Power Query (M) expression.</summary>
    public sealed class MPartition : Partition
    {
        private MPartition(TOM.Partition partition, TabularModelHandler handler) : base(partition, handler) { }
    }

    /// <summary>A Direct Lake partition: an entity of the lakehouse or warehouse that a shared expression reaches.</summary>
    public sealed class EntityPartition : Partition
    {
        private EntityPartition(TOM.Partition partition, TabularModelHandler handler) : base(partition, handler) { }
        private TOM.EntityPartitionSource EntitySource => (TOM.EntityPartitionSource)MetadataObject.Source;

        /// <summary>The shared expression that reaches the lakehouse or warehouse.</summary>
        public NamedExpression ExpressionSource
        {
            get => EntitySource.ExpressionSource is { } e ? Handler.GetWrapperObject(e) as NamedExpression : null;
            set => SetValue(nameof(ExpressionSource), ExpressionSource, value, v => EntitySource.ExpressionSource = v?.MetadataObject);
        }
        public string EntityName { get => EntitySource.EntityName; set => SetValue(nameof(EntityName), EntityName, value, v => EntitySource.EntityName = v); }
        public string SchemaName { get => EntitySource.SchemaName; set => SetValue(nameof(SchemaName), SchemaName, value, v => EntitySource.SchemaName = v); }
    }

    /// <summary>A table's incremental refresh policy; its expressions are kept on the table.</summary>
    public sealed class RefreshPolicy
    {
        internal RefreshPolicy(Table table) { Table = table; }
        public Table Table { get; }
        public string SourceExpression { get => Table.SourceExpression; set => Table.SourceExpression = value; }
        public string PollingExpression { get => Table.PollingExpression; set => Table.PollingExpression = value; }
    }
}
