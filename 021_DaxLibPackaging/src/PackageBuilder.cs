/*
 * Collects library documents and manifest metadata through chained setters, then writes them into
 * a new in-memory OPC package. Build creates the manifest from the stored values, so the
 * manifest's trimming and path parsing decide the part names used for the icon and readme. Parts
 * are written in the order manifest, documents, icon, readme. The id and version are fixed at
 * creation; every other value is optional, and the last call to a setter wins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using PackagingPackage = System.IO.Packaging.Package;
using CompressionOption = System.IO.Packaging.CompressionOption;
using FileAccess = System.IO.FileAccess;
using FileMode = System.IO.FileMode;
using PackUriHelper = System.IO.Packaging.PackUriHelper;
using Stream = System.IO.Stream;
using MemoryStream = System.IO.MemoryStream;

namespace DaxLib.Packaging;

public class PackageBuilder
{
    /// <summary>
    /// The string overload parses both values, so an invalid id throws ArgumentException before a
    /// builder exists.
    /// </summary>
    public static PackageBuilder Create(string packageId, string version)
        => new(PackageId.Parse(packageId), PackageVersion.Parse(version));

    public static PackageBuilder Create(PackageId packageId, PackageVersion version)
        => new(packageId, version);

    /// <summary>
    /// Keyed by each document's parsed path, ignoring case, so two documents whose paths differ
    /// only in case collide.
    /// </summary>
    private readonly Dictionary<string, LibraryDocument> _documents = new(StringComparer.OrdinalIgnoreCase);
    private readonly PackageId _packageId;
    private readonly PackageVersion _version;
    private string[]? _authors;
    private string? _description;
    private string[]? _tags;
    private string? _releaseNotes;
    private Uri? _projectUrl;
    private Uri? _repositoryUrl;
    private string? _icon;
    /// <summary>
    /// Held, not copied: the stream must stay open until Build, which reads it from its current
    /// position and does not dispose it.
    /// </summary>
    private Stream? _iconStream;
    private string? _readme;
    /// <summary>
    /// Unlike the icon, the readme is read into text immediately, so its stream may be closed once
    /// WithReadme returns.
    /// </summary>
    private string? _readmeContent;

    private PackageBuilder(PackageId packageId, PackageVersion version)
    {
        _packageId = packageId ?? throw new ArgumentNullException(nameof(packageId));
        _version = version ?? throw new ArgumentNullException(nameof(version));
    }

    public PackageBuilder AddDocuments(IEnumerable<LibraryDocument> documents)
    {
        if (documents is null)
            throw new ArgumentNullException(nameof(documents));

        foreach (var document in documents)
        {
            AddDocument(document);
        }

        return this;
    }

    public PackageBuilder AddDocument(LibraryDocument document)
    {
        if (document is null)
            throw new ArgumentNullException(nameof(document));

        // Dictionary.Add throws ArgumentException on a duplicate path instead of replacing the
        // earlier document.
        _documents.Add(document.Path, document);
        return this;
    }

    public PackageBuilder WithAuthors(IEnumerable<string> authors)
    {
        // ToArray takes a snapshot, so later changes to the caller's sequence do not reach the
        // build.
        _authors = authors?.ToArray() ?? throw new ArgumentNullException(nameof(authors));
        return this;
    }

    public PackageBuilder WithDescription(string description)
    {
        _description = description ?? throw new ArgumentNullException(nameof(description));
        return this;
    }

    public PackageBuilder WithTags(IEnumerable<string> tags)
    {
        _tags = tags?.ToArray() ?? throw new ArgumentNullException(nameof(tags));
        return this;
    }

    public PackageBuilder WithReleaseNotes(string releaseNotes)
    {
        _releaseNotes = releaseNotes ?? throw new ArgumentNullException(nameof(releaseNotes));
        return this;
    }

    public PackageBuilder WithProjectUrl(Uri projectUrl)
    {
        _projectUrl = projectUrl ?? throw new ArgumentNullException(nameof(projectUrl));
        return this;
    }

    public PackageBuilder WithRepositoryUrl(Uri repositoryUrl)
    {
        _repositoryUrl = repositoryUrl ?? throw new ArgumentNullException(nameof(repositoryUrl));
        return this;
    }

    public PackageBuilder WithIcon(string icon, Stream stream)
    {
        _icon = icon ?? throw new ArgumentNullException(nameof(icon));
        _iconStream = stream ?? throw new ArgumentNullException(nameof(stream));
        return this;
    }

    public PackageBuilder WithReadme(string readme, Stream stream, Encoding? encoding = null)
    {
        _readme = readme ?? throw new ArgumentNullException(nameof(readme));
        // Decodes from the stream's current position and leaves the stream open for the caller.
        _readmeContent = EncodingHelper.ReadText(stream, encoding);
        return this;
    }

    /// <summary>
    /// Each call builds a fresh package from the current state and returns a new MemoryStream that
    /// the caller owns; the icon stream is read from wherever its position currently is.
    /// </summary>
    public Stream Build()
    {
        var stream = new MemoryStream();
        // FileMode.Create on the empty MemoryStream starts a new package, and ReadWrite is needed
        // to add parts.
        using var package = PackagingPackage.Open(stream, FileMode.Create, FileAccess.ReadWrite);

        var manifest = new PackageManifest(_packageId, _version,
            authors: _authors, description: _description, tags: _tags,
            releaseNotes: _releaseNotes, projectUrl: _projectUrl, repositoryUrl: _repositoryUrl,
            icon: _icon, readme: _readme);

        using (var manifestStream = CreateStream(package, "/manifest.daxlib", "application/json"))
        {
            manifest.WriteTo(manifestStream);
        }

        foreach (var document in _documents.Values)
        {
            using var documentStream = CreateStream(package, document.Path, "text/plain");
            document.WriteTo(documentStream);
        }

        // Build refuses to produce a manifest that names an icon without a stream to fill that
        // part.
        if (manifest.HasIcon)
        {
            if (_iconStream is null)
            {
                throw new InvalidOperationException("Icon has been specified in the manifest, but stream is null.");
            }

            using var icon = CreateStream(package, manifest.Icon, "application/octet-stream");
            _iconStream.CopyTo(icon);
        }

        if (manifest.HasReadme)
        {
            if (_readmeContent is null)
            {
                throw new InvalidOperationException("Readme has been specified in the manifest, but content is null.");
            }

            using var readmeStream = CreateStream(package, manifest.Readme, "text/plain");
            // The writer is disposed before the part stream, flushing the text as UTF-8 without
            // BOM, the StreamWriter default.
            using var writer = new StreamWriter(readmeStream);
            writer.Write(_readmeContent);
        }

        package.Close();
        // Close has already written the archive into stream, so rewinding lets the caller read the
        // whole package from the start.
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// Maps a relative path such as "/manifest.daxlib" to a part URI and creates the part with
    /// maximum compression. Creating a part whose URI already exists throws, so a document path
    /// equal to the manifest path fails the build.
    /// </summary>
    internal static Stream CreateStream(PackagingPackage package, string path, string contentType)
    {
        var uri = PackUriHelper.CreatePartUri(new Uri(path, UriKind.Relative));
        var part = package.CreatePart(uri, contentType, CompressionOption.Maximum);
        return part.GetStream();
    }
}
