using System.Runtime.CompilerServices;

// The runtime and licensing clients build their API clients on the internal sign-in types.
[assembly: InternalsVisibleTo("Dax.Optimizer.Client.Runtime")]
[assembly: InternalsVisibleTo("Dax.Optimizer.Client.Licensing")]
