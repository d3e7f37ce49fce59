using System.Runtime.CompilerServices;

// The optional AI module (001, assembly GarvoTix.AI) uses this assembly's internal services
// (policy enforcement, product info, agent context, MCP exceptions, open-document info).
[assembly: InternalsVisibleTo("GarvoTix.AI")]
[assembly: InternalsVisibleTo("GarvoTix.AI.Tests")]
