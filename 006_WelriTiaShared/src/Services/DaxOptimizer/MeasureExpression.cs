namespace WelriTia.Shared.Services.DaxOptimizer;

using Dax.Optimizer.Contracts;

/// <summary>
/// Type of measure expression: the measure's own expression or one of its KPI expressions.
/// </summary>
/// <seealso cref="Measure.MeasureExpression" />
/// <seealso cref="MeasureExpressionExtensions" />
internal enum MeasureExpression
{
    /// <summary>
    /// Normal expression.
    /// </summary>
    Expression,

    /// <summary>
    /// Status expression of a Kpi.
    /// </summary>
    KpiStatus,

    /// <summary>
    /// Target expression of a Kpi.
    /// </summary>
    KpiTarget,

    /// <summary>
    /// Trend expression of a Kpi.
    /// </summary>
    KpiTrend,
}

/// <summary>
/// MeasureExpressionExtensions class.
/// </summary>
internal static class MeasureExpressionExtensions
{
    /// <summary>
    /// GetFullName.
    /// </summary>
    public static string GetFullName(this MeasureExpression expression, string measureName)
        => expression switch
        {
            MeasureExpression.KpiStatus => measureName + " (KPI Status)",
            MeasureExpression.KpiTarget => measureName + " (KPI Target)",
            MeasureExpression.KpiTrend => measureName + " (KPI Trend)",
            _ => measureName,
        };

    /// <summary>
    /// Convert to ObjectType.
    /// </summary>
    public static ObjectType ToObjectType(this MeasureExpression expression)
        => expression switch
        {
            MeasureExpression.KpiTrend => ObjectType.KpiTrendExpression,
            MeasureExpression.KpiTarget => ObjectType.KpiTargetExpression,
            MeasureExpression.KpiStatus => ObjectType.KpiStatusExpression,
            _ => ObjectType.MeasureExpression,
        };
}
