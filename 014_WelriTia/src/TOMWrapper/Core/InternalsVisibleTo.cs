using System.Runtime.CompilerServices;

// The program and the parts built on the wrapper use its internal settings and handler members.
[assembly: InternalsVisibleTo("garvotix")]
[assembly: InternalsVisibleTo("WelriTia.Shared")]
[assembly: InternalsVisibleTo("WelriTia.TOMWrapper.Tests")]
[assembly: InternalsVisibleTo("WelriTia.SemanticBridge.Tests")]
