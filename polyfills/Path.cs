// Polyfill: Path.IsPathFullyQualified, which net48's System.IO.Path lacks (not in the Polyfill package).
namespace System.IO;

[Microsoft.CodeAnalysis.Embedded]
internal static class PathPolyfill
{
    extension(Path)
    {
        /// <summary>
        /// True when <paramref name="path"/> is fixed to a drive or UNC root (Windows) or to "/" (elsewhere),
        /// so it cannot resolve against the current directory or drive.
        /// </summary>
        public static bool IsPathFullyQualified(string path)
        {
            if (path is null)
                throw new ArgumentNullException(nameof(path));
            if (Path.DirectorySeparatorChar == '/')
                return path.StartsWith("/", StringComparison.Ordinal);
            static bool IsSeparator(char c) => c == '\\' || c == '/';
            if (path.Length >= 2 && IsSeparator(path[0]) && IsSeparator(path[1]))
                return true; // UNC or device path
            return path.Length >= 3 && char.IsLetter(path[0]) && path[1] == ':' && IsSeparator(path[2]);
        }
    }
}
