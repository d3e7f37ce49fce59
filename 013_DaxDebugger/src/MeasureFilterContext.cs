/*
 * Outer filter context created for a measure reference. Its display text shows the bracketed
 * measure name, then " evaluation: " and the inherited filter description.
 */
using Dax.Analyzer.Ast;
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger
{
    internal class MeasureFilterContext : OuterFilterContext
    {
        internal MeasureRefNode MeasureRef { get; }

        internal MeasureFilterContext(MeasureRefNode measureRef)
        {
            MeasureRef = measureRef;
        }

        public override string ToString() => "[" + MeasureRef.GetMeasureName() + "] evaluation: " + base.ToString();
    }
}
