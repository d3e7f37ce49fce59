/*
 * Lists the kinds of model objects whose DAX expressions are analyzed, each with a fixed number: 0
 * for Unknown, 1 to 9 for measure, calculation item, table, column and role filter expressions,
 * and 21 to 23 for KPI expressions.
 */
namespace Dax.Optimizer.Contracts
{
    /// <summary>
    /// Specifies the type of object analyzed.
    /// </summary>
    public enum ObjectType
    {
        Unknown = 0,

        //
        // 1..20
        //
        MeasureExpression = 1,

        MeasureDetailRowsExpression = 2,

        CalculationItemExpression = 3,

        CalculationItemFormatStringExpression = 4,

        CalculatedTableExpression = 5,

        CalculatedColumnExpression = 6,

        TableDefaultDetailRowsExpression = 7,

        RoleFilterExpression = 8,

        MeasureFormatStringExpression = 9,

        //
        // 21..40
        //
        KpiStatusExpression = 21,

        KpiTargetExpression = 22,

        KpiTrendExpression = 23,
    }
}
