/*
 * Classifies object types: IsMeasureOrKpi is true for measure expressions and the KPI status,
 * target and trend expressions, and false for every other value.
 */
namespace Dax.Optimizer.Contracts
{
    public static class ObjectTypeExtensions
    {
        public static bool IsMeasureOrKpi(this ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.MeasureExpression:
                case ObjectType.KpiStatusExpression:
                case ObjectType.KpiTargetExpression:
                case ObjectType.KpiTrendExpression:
                    return true;
            }

            return false;
        }
    }
}
