using System.Runtime.CompilerServices;

// The program and the parts built on the wrapper use its internal settings and handler members.
[assembly: InternalsVisibleTo("garvotix")]
[assembly: InternalsVisibleTo("WelriTia.Shared")]
[assembly: InternalsVisibleTo("Dax.Debugger")]
[assembly: InternalsVisibleTo("Dax.Debugger.Tests")]
[assembly: InternalsVisibleTo("WelriTia.TOMWrapper.Tests")]
[assembly: InternalsVisibleTo("WelriTia.SemanticBridge.Tests")]
[assembly: InternalsVisibleTo("WelriTia.Shared.Tests")]
[assembly: InternalsVisibleTo("garvotix.Tests")]
