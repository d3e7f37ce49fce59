using System.Runtime.CompilerServices;

// The program (016), its AI module (001) and the tests use this library's internal services.
[assembly: InternalsVisibleTo("garvotix")]
[assembly: InternalsVisibleTo("GarvoTix.AI")]
[assembly: InternalsVisibleTo("WelriTia.Shared.Tests")]
[assembly: InternalsVisibleTo("garvotix.Tests")]
