/*
 * Outer filter context for a pivot grid value. Its display text states whether the value is a
 * grand total, subtotal or cell, then adds the inherited filter description.
 */
using System.Text;

namespace Dax.Debugger
{
    internal class PivotGridFilterContext : OuterFilterContext
    {
        public PivotGridValueType ValueType { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Any other ValueType adds no prefix, leaving only the filter description.
            switch (ValueType)
            {
                case PivotGridValueType.GrandTotal:
                    sb.Append("Pivot Grid, grand total: ");
                    break;
                case PivotGridValueType.Subtotal:
                    sb.Append("Pivot Grid, subtotal: ");
                    break;
                case PivotGridValueType.Cell:
                    sb.Append("Pivot Grid, cell value: ");
                    break;
            }
            sb.Append(base.ToString());
            return sb.ToString();
        }
    }
}
