/*
 * Tests the packaging library directly, without a server: building and reopening a package,
 * version parsing and ordering, the rules for package ids, manifest parsing, part paths, and
 * refusing a package that has no manifest. Most checks state the rule through paired valid and
 * invalid inputs.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using DaxLib.Packaging;
using Xunit;

namespace DaxLib.Tests;

public class PackagingTests
{
    [Fact]
    public void Built_package_opens_with_its_manifest_documents_icon_and_readme()
    {
        // The version 1.2 is normalized to 1.2.0, as a later assertion shows.
        using var package = Package.Open(Packages.Build("Dax.Time", "1.2"));

        var manifest = package.Manifest;
        // The id compares equal to a lowercase parse, so id equality ignores case.
        Assert.Equal(PackageId.Parse("dax.time"), manifest.PackageId);
        Assert.Equal("1.2.0", manifest.Version.ToNormalizedString());
        Assert.Equal(new[] { "Ann", "Bob" }, manifest.Authors);
        Assert.Equal(new[] { "time", "calendar" }, manifest.Tags);
        Assert.Equal(new Uri("https://example.invalid/project"), manifest.ProjectUrl);
        var document = package.GetDocuments().Single();
        // A document created as functions.tmdl is stored under /lib/.
        Assert.Equal("/lib/functions.tmdl", document.Path);
        Assert.StartsWith("createOrReplace", document.Content);
        Assert.Equal(Packages.Icon, ((MemoryStream)package.GetIcon()!).ToArray());
        Assert.Equal("# Dax.Time 1.2", new StreamReader(package.GetReadme()!).ReadToEnd());
    }

    [Fact]
    public void Versions_compare_and_order_as_nuget_does()
    {
        // A missing patch number counts as 0, and build metadata after + is ignored for equality.
        Assert.Equal(PackageVersion.Parse("1.0"), PackageVersion.Parse("1.0.0+build"));
        Assert.True(PackageVersion.Parse("1.0.0-beta") < PackageVersion.Parse("1.0.0"));
        // Numeric prerelease parts compare as numbers, so beta.2 sorts before beta.10.
        Assert.True(PackageVersion.Parse("1.0.0-beta.2") < PackageVersion.Parse("1.0.0-beta.10"));
        // Version parts compare as numbers, not as text, so 9 sorts before 10.
        Assert.True(PackageVersion.Parse("1.9.0") < PackageVersion.Parse("1.10.0"));
        Assert.Throws<ArgumentException>(() => PackageVersion.Parse("one"));
        Assert.Throws<ArgumentException>(() => PackageVersion.Parse(""));
    }

    [Theory]
    [InlineData("Dax.Time-Lib", true)]
    [InlineData("dax_time", true)]
    [InlineData(".Dax", false)]
    [InlineData("a..b", false)]
    [InlineData("a-", false)]
    [InlineData("a b", false)]
    public void Package_ids_are_word_segments_joined_by_dot_or_dash(string id, bool valid)
    {
        Assert.Equal(valid, PackageId.TryParse(id, out _));
        // Even an id of 129 plain letters is refused, so length is limited apart from the segment
        // rules.
        Assert.False(PackageId.TryParse(new string('a', 129), out _));
    }

    [Fact]
    public void Manifest_parse_requires_id_and_version_and_string_values()
    {
        // Authors may be one comma-separated string with empty entries, and the icon path gets a
        // leading slash.
        var manifest = PackageManifest.Parse("{\"id\":\"A.B\",\"version\":\"2.0\",\"authors\":\"a, b,,c\",\"icon\":\"icon.png\"}");
        Assert.Equal(new[] { "a", "b", "c" }, manifest.Authors);
        Assert.Equal("/icon.png", manifest.Icon);
        Assert.False(manifest.HasReadme);

        Assert.Throws<PackagingException>(() => PackageManifest.Parse("{\"version\":\"1.0\"}"));
        Assert.Throws<PackagingException>(() => PackageManifest.Parse("{\"id\":\"A\"}"));
        // A tags value given as a JSON array is refused; manifest values must be strings.
        Assert.Throws<PackagingException>(() => PackageManifest.Parse("{\"id\":\"A\",\"version\":\"1.0\",\"tags\":[\"x\"]}"));
        // A projectUrl with no host is refused.
        Assert.Throws<PackagingException>(() => PackageManifest.Parse("{\"id\":\"A\",\"version\":\"1.0\",\"projectUrl\":\"http://\"}"));
        // A malformed id fails in id parsing with ArgumentException rather than
        // PackagingException.
        Assert.Throws<ArgumentException>(() => PackageManifest.Parse("{\"id\":\"a..b\",\"version\":\"1.0\"}"));
    }

    [Fact]
    public void Part_paths_keep_documents_apart_from_manifest_icon_and_readme()
    {
        // Backslashes become forward slashes and the path is placed under /lib/.
        Assert.Equal("/lib/sub/x.tmdl", LibraryDocument.Create("lib\\sub\\x.tmdl", "").Path);
        // An icon under lib/ would collide with the documents there, and a readme may not take the
        // manifest's own path.
        Assert.Throws<PackagingException>(() => new PackageManifest(PackageId.Parse("A"), PackageVersion.Parse("1.0"), icon: "lib/icon.png"));
        Assert.Throws<PackagingException>(() => new PackageManifest(PackageId.Parse("A"), PackageVersion.Parse("1.0"), readme: "/manifest.daxlib"));
        var builder = PackageBuilder.Create("A", "1.0").AddDocument(LibraryDocument.Create("x.tmdl", ""));
        // Document paths are compared without regard to case, so X.TMDL duplicates x.tmdl.
        Assert.Throws<ArgumentException>(() => builder.AddDocument(LibraryDocument.Create("X.TMDL", "")));
    }

    [Fact]
    public void Package_without_manifest_is_refused()
    {
        var stream = new MemoryStream();
        // System.IO.Packaging writes a plain package here, so the only part is the document and
        // there is no manifest.
        using (var package = System.IO.Packaging.Package.Open(stream, FileMode.Create))
        {
            var part = package.CreatePart(new Uri("/lib/x.tmdl", UriKind.Relative), "text/plain");
            using var writer = new StreamWriter(part.GetStream());
            writer.Write("x");
        }
        // The stream is rewound so that Package.Open reads it from the start.
        stream.Position = 0;
        Assert.Throws<PackagingException>(() => Package.Open(stream));
    }
}
