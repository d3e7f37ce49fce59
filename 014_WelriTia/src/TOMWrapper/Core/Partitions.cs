using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>A partition whose source is a Power Query (M) expression.</summary>
    public sealed class MPartition : Partition
    {
        private MPartition(TOM.Partition partition, TabularModelHandler handler) : base(partition, handler) { }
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
