using System.Runtime.CompilerServices;

// The program (016) holds the debugger's internal types (IDebugSessionProvider, DebugEntryPoint,
// IDebugStepper, ...) through its debug service; the tests drive them too.
[assembly: InternalsVisibleTo("garvotix")]
[assembly: InternalsVisibleTo("Dax.Debugger.Tests")]
