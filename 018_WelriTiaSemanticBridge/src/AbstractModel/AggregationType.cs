namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// The aggregation a simple measure applies to its field.
/// </summary>
public enum AggregationType
{
    Sum,
    Count,
    DistinctCount,
    Min,
    Max,
    Average
}
