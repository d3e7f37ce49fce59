/*
 * Picks a measure's main expression or its KPI status, target or trend expression.
 */
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services.DaxOptimizer;

internal enum MeasureExpression
{
    Expression,
    KpiStatus,
    KpiTarget,
    KpiTrend
}
