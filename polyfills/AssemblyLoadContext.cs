// Polyfill: .NET Framework 4.8 has no System.Runtime.Loader (the package's net462 build is empty). The
// default context loads through Assembly.LoadFrom, which is what the module loader needs. net48 has one
// context per AppDomain: a context of one's own is asked (through AppDomain.AssemblyResolve) for the
// assemblies the runtime does not find itself; no context is ever asked for a native library.
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace System.Runtime.Loader;

[Microsoft.CodeAnalysis.Embedded]
internal class AssemblyLoadContext
{
    public static AssemblyLoadContext Default { get; } = new();

    protected AssemblyLoadContext()
    {
        if (Default != null) AppDomain.CurrentDomain.AssemblyResolve += (_, e) => Load(new AssemblyName(e.Name));
    }

    public IEnumerable<Assembly> Assemblies => AppDomain.CurrentDomain.GetAssemblies();

    public Assembly LoadFromAssemblyPath(string assemblyPath) => Assembly.LoadFrom(assemblyPath);

    protected virtual Assembly Load(AssemblyName assemblyName) => null;

    protected virtual IntPtr LoadUnmanagedDll(string unmanagedDllName) => IntPtr.Zero;

    protected IntPtr LoadUnmanagedDllFromPath(string unmanagedDllPath) => throw new PlatformNotSupportedException();
}

/// <summary>Finds a component's dependencies beside its file (net48 reads no .deps.json).</summary>
[Microsoft.CodeAnalysis.Embedded]
internal sealed class AssemblyDependencyResolver(string componentAssemblyPath)
{
    private readonly string directory = Path.GetDirectoryName(Path.GetFullPath(componentAssemblyPath));

    public string ResolveAssemblyToPath(AssemblyName assemblyName) => Existing(assemblyName.Name + ".dll");

    public string ResolveUnmanagedDllToPath(string unmanagedDllName) => Existing(unmanagedDllName) ?? Existing(unmanagedDllName + ".dll");

    private string Existing(string fileName)
    {
        var path = Path.Combine(directory, fileName);
        return File.Exists(path) ? path : null;
    }
}
