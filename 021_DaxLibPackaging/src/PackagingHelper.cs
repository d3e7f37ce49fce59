using System;
using System.IO.Packaging;

namespace DaxLib.Packaging;

/// <summary>
/// The layout of a package: the manifest at "/manifest.daxlib", library documents under "/lib/",
/// icon and readme anywhere outside "/lib/". Paths are part names: '/'-separated and rooted.
/// </summary>
internal static class PackagingHelper
{
    private const string LibraryFolder = "/lib/";
    private const string ManifestPath = "/manifest.daxlib";

    public static bool IsLibraryDocument(PackagePart part)
        => part.Uri.OriginalString.StartsWith(LibraryFolder, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// A document path rooted in "/lib/": "functions.tmdl" and "lib\functions.tmdl" both give "/lib/functions.tmdl".
    /// </summary>
    public static string ParseLibraryDocumentPath(string path)
    {
        string partName = ToPartName(path);
        if (!partName.StartsWith(LibraryFolder, StringComparison.OrdinalIgnoreCase))
        {
            partName = LibraryFolder.TrimEnd('/') + partName;
        }

        if (partName.Length == LibraryFolder.Length)
        {
            throw new PackagingException($"Invalid document path '{path}'.");
        }

        return partName;
    }

    public static string ParseIconPath(string path) => ParseFilePath(path, "icon");

    public static string ParseReadmePath(string path) => ParseFilePath(path, "readme");

    /// <summary>
    /// Empty stays empty (no file). Otherwise the rooted part name, which must not be the manifest
    /// or lie among the library documents.
    /// </summary>
    private static string ParseFilePath(string path, string kind)
    {
        if (path.Length == 0)
        {
            return path;
        }

        string partName = ToPartName(path);
        if (partName.Length == 1
            || partName.Equals(ManifestPath, StringComparison.OrdinalIgnoreCase)
            || partName.StartsWith(LibraryFolder, StringComparison.OrdinalIgnoreCase))
        {
            throw new PackagingException($"Invalid {kind} path '{path}'.");
        }

        return partName;
    }

    private static string ToPartName(string path)
    {
        string partName = path.Trim().Replace('\\', '/');
        return partName.StartsWith("/", StringComparison.Ordinal) ? partName : "/" + partName;
    }
}
