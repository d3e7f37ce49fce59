// Polyfill: .NET Framework 4.8 has no System.Runtime.Loader (the package's net462 build is empty). The
// default context loads through Assembly.LoadFrom, which is what the module loader needs.
using System.Reflection;

namespace System.Runtime.Loader;

[Microsoft.CodeAnalysis.Embedded]
internal class AssemblyLoadContext
{
    public static AssemblyLoadContext Default { get; } = new();

    public Assembly LoadFromAssemblyPath(string assemblyPath) => Assembly.LoadFrom(assemblyPath);
}
