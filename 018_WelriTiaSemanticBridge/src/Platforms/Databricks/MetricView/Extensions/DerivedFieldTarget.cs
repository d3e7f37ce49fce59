namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

// Target identified for a derived field refers to either the fact or one of the dimension tables
internal abstract record DerivedFieldTarget
{
    internal sealed record Fact : DerivedFieldTarget;

    /// <summary>
    /// DimensionName is the table qualifier shared by every reference.
    /// </summary>
    internal sealed record Dimension : DerivedFieldTarget
    {
        public required string DimensionName { get; init; }
    }
}
