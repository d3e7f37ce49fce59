/*
 * Labels outer filter context text as coming from a SummarizeColumns query.
 */
using WelriTia.TOMWrapper;

namespace Dax.Debugger
{
	internal class SummarizeColumnsFilterContext : OuterFilterContext
    {
        public override string ToString()
        {
            // Only adds a prefix; the base description follows unchanged.
            return "SummarizeColumns query: " + base.ToString();
        }
    }
}
