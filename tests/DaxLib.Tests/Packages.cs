/*
 * Builds the test packages used both by RegistryFixture and by the packaging tests. Each one
 * carries the given id and version, fixed padded authors, tags split from a comma string, the Icon
 * bytes, a readme whose text names the id and version, and one function document. Save writes the
 * built stream to a file named id.version.daxlib.
 */
using System;
using System.IO;
using System.Text;
using DaxLib.Packaging;

namespace DaxLib.Tests;

internal static class Packages
{
    /// <summary>
    /// These bytes are compared byte for byte with the icon read back from a package or a download.
    /// </summary>
    public static readonly byte[] Icon = [0x89, 0x50, 0x4E, 0x47];

    /// <summary>A package with one document, an icon and a readme, built by <see cref="PackageBuilder"/>.</summary>
    public static Stream Build(string id, string version, string description = "Time intelligence", string tags = "time, calendar") =>
        PackageBuilder.Create(id, version)
            .WithAuthors([" Ann ", "Bob", " "])
            .WithDescription(description)
            .WithTags(tags.Split(','))
            .WithProjectUrl(new Uri("https://example.invalid/project"))
            .WithIcon("images/icon.png", new MemoryStream(Icon))
            .WithReadme("README.md", new MemoryStream(Encoding.UTF8.GetBytes($"# {id} {version}")))
            .AddDocument(LibraryDocument.Create("functions.tmdl", "createOrReplace\n\tfunction Add = (a, b) => a + b\n"))
            .Build();

    /// <summary>
    /// The description and tags defaults match Build, so Save can change only what a caller passes
    /// in.
    /// </summary>
    public static void Save(string folder, string id, string version, string description = "Time intelligence", string tags = "time, calendar")
    {
        using var package = Build(id, version, description, tags);
        using var file = File.Create(Path.Combine(folder, $"{id}.{version}.daxlib"));
        package.CopyTo(file);
    }
}
