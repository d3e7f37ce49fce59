/*
 * RegistryFixture writes four package files into a fresh temp folder and serves them over HTTP on
 * a free loopback port. ClientTests then drive DaxLibClient against that server to cover search,
 * version lists, metadata, downloads of packages, icons and readmes, and failures. The fixture is
 * shared by every test in the class, and all tests read the same files, so none of them changes
 * registry state. Dispose stops the server before it deletes the folder the server reads from.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using DaxLib.Client;
using DaxLib.Packaging;
using DaxLibRegistry;
using Xunit;

namespace DaxLib.Tests;

/// <summary>A folder of packages served by the registry stand-in on 127.0.0.1.</summary>
public sealed class RegistryFixture : IDisposable
{
    public RegistryFixture()
    {
        // A GUID in the folder name keeps concurrent or repeated runs from sharing files.
        Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "daxlib-" + Guid.NewGuid().ToString("N"))).FullName;
        // Three Dax.Time versions, one of them a prerelease, let the tests tell the latest stable
        // 1.1.0 apart from 2.0.0-beta.
        Packages.Save(Folder, "Dax.Time", "1.0.0");
        Packages.Save(Folder, "Dax.Time", "1.1.0");
        Packages.Save(Folder, "Dax.Time", "2.0.0-beta");
        // Dax.Strings gets its own description and the tag text, so a search for calendar matches
        // only Dax.Time.
        Packages.Save(Folder, "Dax.Strings", "0.3.0", "String helpers", "text");
        // Binding to port 0 lets the OS choose a free port; the listener is stopped so that the
        // server can bind that number.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Server = new RegistryServer(Folder, port);
        Server.Start();
    }

    public string Folder { get; }
    public RegistryServer Server { get; }

    /// <summary>
    /// The product name and version given here open the client's UserAgent, which a later test
    /// checks.
    /// </summary>
    public DaxLibClient CreateClient() => new(new ProductInformation("garvotix", "3.0.0"), Server.BaseAddress);

    public void Dispose()
    {
        Server.Dispose();
        Directory.Delete(Folder, true);
    }
}

public class ClientTests(RegistryFixture registry) : IClassFixture<RegistryFixture>
{
    private static readonly PackageId Time = PackageId.Parse("Dax.Time");

    [Fact]
    public async Task Search_finds_the_latest_version_by_text_and_by_ids()
    {
        using var client = registry.CreateClient();
        var byText = await client.SearchAsync("calendar", 0, 10, prerelease: false);
        // A text search returns one entry per package, and without prerelease that entry is the
        // highest stable version, 1.1.0.
        Assert.Equal(("Dax.Time", "1.1.0"), (byText.Single().PackageId.ToString(), byText.Single().Version.ToNormalizedString()));
        // The padded and blank author entries given to the builder come back trimmed, with the
        // blank one dropped.
        Assert.Equal(new[] { "Ann", "Bob" }, byText.Single().Authors);

        var withPrerelease = await client.SearchAsync("calendar", 0, 10, prerelease: true);
        Assert.Equal("2.0.0-beta", withPrerelease.Single().Version.ToNormalizedString());

        // Ids match regardless of case, so DAX.STRINGS finds Dax.Strings.
        var byIds = await client.SearchAsync([PackageId.Parse("DAX.STRINGS"), Time], prerelease: false);
        Assert.Equal(new[] { "Dax.Strings", "Dax.Time" }, byIds.Select(m => m.PackageId.ToString()));
        // An empty id list yields an empty result.
        Assert.Empty(await client.SearchAsync(Array.Empty<PackageId>(), prerelease: false));
    }

    [Fact]
    public async Task Versions_and_metadata_are_read_for_one_package()
    {
        using var client = registry.CreateClient();
        // The version list includes the prerelease and is in ascending order.
        Assert.Equal(new[] { "1.0.0", "1.1.0", "2.0.0-beta" }, (await client.GetPackageVersionsAsync(Time)).Select(v => v.ToNormalizedString()));

        // The short version 1.1 finds the package saved as 1.1.0.
        var metadata = await client.GetPackageMetadataAsync(Time, PackageVersion.Parse("1.1"));
        Assert.Equal("Time intelligence", metadata.Description);
        Assert.Equal(new[] { "time", "calendar" }, metadata.Tags);
        Assert.Equal(new Uri("https://example.invalid/project"), metadata.ProjectUrl);
        Assert.StartsWith("garvotix/3.0.0 DaxLib.Client/", client.UserAgent);
    }

    [Fact]
    public async Task Package_icon_and_readme_are_downloaded()
    {
        using var client = registry.CreateClient();
        var version = PackageVersion.Parse("1.0.0");
        using (var package = Package.Open(await client.DownloadPackageAsync(Time, version)))
        {
            Assert.Equal(version, package.Manifest.Version);
            Assert.Single(package.GetDocuments());
        }
        // The icon stream is expected to be a MemoryStream holding exactly the Icon bytes.
        Assert.Equal(Packages.Icon, ((MemoryStream)await client.DownloadPackageIconAsync(Time, version)).ToArray());
        Assert.Equal("# Dax.Time 1.0.0", new StreamReader(await client.DownloadPackageReadmeAsync(Time, version)).ReadToEnd());
    }

    [Fact]
    public async Task Unknown_packages_and_bad_addresses_fail()
    {
        using var client = registry.CreateClient();
        // Both an unknown version of a known package and an unknown id surface as
        // HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetPackageMetadataAsync(Time, PackageVersion.Parse("9.0.0")));
        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetPackageVersionsAsync(PackageId.Parse("Nope")));
        await Assert.ThrowsAsync<ArgumentNullException>(() => client.DownloadPackageAsync(Time, null!));
        // A relative base address is refused when the client is constructed.
        Assert.Throws<ArgumentException>(() => new DaxLibClient(new ProductInformation("p", "1"), new Uri("api", UriKind.Relative)));
    }
}
