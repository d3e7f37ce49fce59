/*
 * Declares an internal enum with three values; GrandTotal is its default.
 */
namespace Dax.Debugger
{
    internal enum PivotGridValueType
    {
        GrandTotal,
        Subtotal,
        Cell
    }
}
