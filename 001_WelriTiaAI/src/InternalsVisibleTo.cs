using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("GarvoTix.AI.Tests")]
