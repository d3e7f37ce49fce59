using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("WelriTia.SemanticBridge.Tests")]
