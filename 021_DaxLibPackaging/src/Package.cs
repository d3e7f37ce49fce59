/*
 * Read-only view over an OPC package whose manifest part "/manifest.daxlib" is parsed eagerly on
 * opening, so an instance always has a Manifest and opening fails with PackagingException if that
 * part is absent. Documents come from the parts that PackagingHelper accepts, and the icon and
 * readme are looked up by the paths the manifest names. Streams handed out are in-memory copies,
 * so they stay usable after Dispose closes the underlying package.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PackagingPackage = System.IO.Packaging.Package;
using FileMode = System.IO.FileMode;
using FileAccess = System.IO.FileAccess;
using PackUriHelper = System.IO.Packaging.PackUriHelper;
using Stream = System.IO.Stream;
using MemoryStream = System.IO.MemoryStream;

namespace DaxLib.Packaging;

public class Package : IDisposable
{
    /// <summary>
    /// The file must already exist; it is opened for reading only.
    /// </summary>
    public static Package Open(string path)
    {
        var package = PackagingPackage.Open(path, FileMode.Open, FileAccess.Read);
        return new Package(package);
    }

    public static Package Open(Stream stream)
    {
        var package = PackagingPackage.Open(stream, FileMode.Open, FileAccess.Read);
        return new Package(package);
    }

    private readonly PackagingPackage _package;
    private bool _disposed;

    private Package(PackagingPackage package)
    {
        _package = package;
        Manifest = GetManifestImpl();
    }

    public PackageManifest Manifest { get; }

    [Obsolete("Use Manifest property instead. This property will be removed in a future version.")]
    public PackageManifest GetManifest() => Manifest;

    /// <summary>
    /// Reads every accepted part fully into a new LibraryDocument on each call, using the part URI
    /// as the document path; the list is not cached.
    /// </summary>
    public IReadOnlyList<LibraryDocument> GetDocuments()
    {
        var documents = new List<LibraryDocument>();
        foreach (var part in _package.GetParts().Where(PackagingHelper.IsLibraryDocument))
        {
            using var stream = part.GetStream();
            documents.Add(LibraryDocument.Create(part.Uri.OriginalString, stream));
        }

        return documents;
    }

    /// <summary>
    /// Returns null both when the manifest names no icon and when the named part is missing; the
    /// caller owns the returned stream.
    /// </summary>
    public Stream? GetIcon()
    {
        if (Manifest.HasIcon)
        {
            return GetPartStreamIfExists(Manifest.Icon);
        }

        return null;
    }

    public Stream? GetReadme()
    {
        if (Manifest.HasReadme)
        {
            return GetPartStreamIfExists(Manifest.Readme);
        }

        return null;
    }

    private PackageManifest GetManifestImpl()
    {
        using var stream = GetPartStreamIfExists("/manifest.daxlib")
            ?? throw new PackagingException("DaxLib manifest not found in package.");
        return PackageManifest.Parse(stream);
    }

    /// <summary>
    /// Copies the part into a rewound MemoryStream, so the result does not depend on the part's own
    /// stream, which is disposed here.
    /// </summary>
    private MemoryStream? GetPartStreamIfExists(string path)
    {
        var uri = PackUriHelper.CreatePartUri(new Uri(path, UriKind.Relative));
        if (!_package.PartExists(uri))
        {
            return null;
        }

        using var sourceStream = _package.GetPart(uri).GetStream();
        var memoryStream = new MemoryStream();
        sourceStream.CopyTo(memoryStream);
        memoryStream.Position = 0;
        return memoryStream;
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                _package.Close();
            }

            _disposed = true;
        }
    }
}
