using System.Runtime.CompilerServices;

// the editors, views and services are internal; the part's tests reach them as the program does
[assembly: InternalsVisibleTo("garvotix.Tests")]
