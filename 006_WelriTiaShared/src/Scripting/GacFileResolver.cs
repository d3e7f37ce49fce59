using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace WelriTia.Shared.Scripting;

/// <summary>
/// Finds an assembly in the global assembly cache from its name or display name
/// ("name, Version=..., Culture=..., PublicKeyToken=..."). Roslyn's own resolver of this name is
/// not public, so the engine's GAC fallback uses this one.
/// </summary>
internal static class GacFileResolver
{
    /// <summary>The path of the highest matching version in the GAC, or null.</summary>
    public static string GetAssemblyPath(string displayName)
    {
        AssemblyName name;
        try { name = new AssemblyName(displayName); }
        catch (Exception) { return null; }
        if (string.IsNullOrEmpty(name.Name)) return null;

        var token = name.GetPublicKeyToken() is { Length: > 0 } t ? string.Concat(t.Select(b => b.ToString("x2"))) : null;
        var windir = Environment.GetEnvironmentVariable("WINDIR") ?? "";
        var roots = new[]
        {
            // Mono keeps its GAC beside the framework directory
            Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(object).Assembly.Location)) ?? "", "gac"),
            Path.Combine(windir, "Microsoft.NET", "assembly", "GAC_MSIL"),
            Path.Combine(windir, "Microsoft.NET", "assembly", Environment.Is64BitProcess ? "GAC_64" : "GAC_32"),
            Path.Combine(windir, "assembly", "GAC_MSIL"),
        };

        // Folders are named "[v4.0_]version_culture_token"
        return roots.Select(r => Path.Combine(r, name.Name)).Where(Directory.Exists)
            .SelectMany(Directory.GetDirectories)
            .Select(d => (dir: d, parts: Path.GetFileName(d).Split('_')))
            .Where(x => x.parts.Length >= 3 && Version.TryParse(x.parts[x.parts.Length - 3], out _))
            .Select(x => (x.dir, version: Version.Parse(x.parts[x.parts.Length - 3]), token: x.parts[x.parts.Length - 1]))
            .Where(x => name.Version == null || x.version == name.Version)
            .Where(x => token == null || string.Equals(x.token, token, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(x => x.version)
            .Select(x => Path.Combine(x.dir, name.Name + ".dll"))
            .FirstOrDefault(File.Exists);
    }
}
