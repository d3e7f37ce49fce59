/*
 * Maps the optimizer's object type onto this code's measure expression kind and onto the TOM
 * wrapper's expression property, so a KPI status, target or trend result points at the matching
 * KPI expression.
 */
using WelriTia.TOMWrapper;
using ObjectType = Dax.Optimizer.Contracts.ObjectType;


namespace WelriTia.Shared.Services.DaxOptimizer;

/// <summary>
/// Any type other than the three KPI kinds falls back to the plain measure expression in both
/// methods, so calculation items and role filters also map to Expression.
/// </summary>
internal static class ObjectTypeExtensions
{
    /// <summary>
    /// Convert from type 'ObjectType' to 'MeasureExpression'.
    /// </summary>
    public static MeasureExpression ToMeasureExpression(this ObjectType objectType)
        => objectType switch
        {
            ObjectType.KpiStatusExpression => MeasureExpression.KpiStatus,
            ObjectType.KpiTargetExpression => MeasureExpression.KpiTarget,
            ObjectType.KpiTrendExpression => MeasureExpression.KpiTrend,
            _ => MeasureExpression.Expression,
        };

    /// <summary>
    /// Convert from type 'ObjectType' to 'ExpressionProperty'.
    /// </summary>
    public static ExpressionProperty ToExpressionProperty(this ObjectType objectType)
        => objectType switch
        {
            ObjectType.KpiStatusExpression => ExpressionProperty.StatusExpression,
            ObjectType.KpiTargetExpression => ExpressionProperty.TargetExpression,
            ObjectType.KpiTrendExpression => ExpressionProperty.TrendExpression,
            _ => ExpressionProperty.Expression,
        };

}
