/*
 * Pairs a name with DAX text, and defines a class constructed from a debug session.
 */
using Microsoft.AnalysisServices.Tabular;


namespace Dax.Debugger
{
    class NamedScalar
    {
        public string Name { get; set; }
        public string Dax { get; set; }
    }

    class LocalsDaxGenerator
    {
        public LocalsDaxGenerator(IDebugSession debugSession)
        {
        }
    }
}
