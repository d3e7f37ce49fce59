namespace SydeLor;

/// <summary>
/// Which name a measure reference uses: the measure itself, or one of its KPI parts. Kept here until
/// Dax.Analyzer's MeasureRefNode carries its own ReferenceType; then this copy goes.
/// </summary>
public enum ReferenceType
{
    Default,
    Measure,
    Internal,
    Status,
    Trend,
    Goal,
}
