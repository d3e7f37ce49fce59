// Stand-in for the DAX package registry (the public server DaxLib.Client talks to, which can't be
// had here). Serves the packages (built with DaxLib.Packaging) found in one folder, on 127.0.0.1,
// through the routes DaxLib.Client calls:
//   GET /v1/search?q=&skip=&take=&prerelease=     latest matching version of each package
//   GET /v1/packages/{id}/versions                 all versions, oldest first
//   GET /v1/packages/{id}/{version}                metadata
//   GET /v1/packages/{id}/{version}/download|icon|readme
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using DaxLib.Packaging;

namespace DaxLibRegistry;

public sealed class RegistryServer : IDisposable
{
    private readonly string _folder;
    private readonly HttpListener _listener = new();
    private readonly ConcurrentDictionary<string, long> _downloads = new(StringComparer.OrdinalIgnoreCase);

    public RegistryServer(string folder, int port)
    {
        _folder = folder;
        BaseAddress = new Uri($"http://127.0.0.1:{port}/");
        _listener.Prefixes.Add(BaseAddress.ToString());
    }

    public Uri BaseAddress { get; }

    public void Start()
    {
        _listener.Start();
        Task.Run(AcceptLoop);
    }

    public void Dispose() => _listener.Close();

    private async Task AcceptLoop()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync().ConfigureAwait(false); }
            catch (Exception) when (!_listener.IsListening) { return; }
            catch (ObjectDisposedException) { return; }
            _ = Task.Run(() => Handle(context));
        }
    }

    private sealed record Entry(string File, PackageManifest Manifest, DateTime Published);

    /// <summary>The folder is read on every request, so packages dropped in while running are served.</summary>
    private List<Entry> LoadPackages()
    {
        var entries = new List<Entry>();
        foreach (string file in Directory.GetFiles(_folder))
        {
            try
            {
                using var stream = OpenRead(file);
                using var package = Package.Open(stream);
                entries.Add(new Entry(file, package.Manifest, File.GetLastWriteTimeUtc(file)));
            }
            catch (Exception)
            {
                // Not a package: skipped.
            }
        }
        return entries;
    }

    /// <summary>
    /// A package file, read while other requests read it too (Package.Open(path) takes the file for
    /// itself: a request beside it was refused and left that package out of its answer).
    /// </summary>
    private static FileStream OpenRead(string file) => new(file, FileMode.Open, FileAccess.Read, FileShare.Read);

    private void Handle(HttpListenerContext context)
    {
        var response = context.Response;
        try
        {
            string[] segments = context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            List<Entry> packages = LoadPackages();
            if (context.Request.HttpMethod != "GET" || segments.Length < 2 || segments[0] != "v1")
            {
                response.StatusCode = 404;
            }
            else if (segments[1] == "search" && segments.Length == 2)
            {
                var query = context.Request.QueryString;
                WriteJson(response, Search(packages, query["q"] ?? string.Empty, int.Parse(query["skip"] ?? "0"),
                    int.Parse(query["take"] ?? "20"), query["prerelease"] == "true"));
            }
            else if (segments[1] == "packages" && segments.Length == 4 && segments[3] == "versions")
            {
                var versions = packages.Where(p => IdMatches(p, segments[2])).Select(p => p.Manifest.Version).OrderBy(v => v).ToList();
                if (versions.Count == 0) response.StatusCode = 404;
                else WriteJson(response, versions.Select(v => v.ToNormalizedString()));
            }
            else if (segments[1] == "packages" && segments.Length is 4 or 5
                && PackageVersion.TryParse(segments[3], out var version)
                && packages.FirstOrDefault(p => IdMatches(p, segments[2]) && p.Manifest.Version.Equals(version)) is { } entry)
            {
                if (segments.Length == 4)
                {
                    WriteJson(response, Metadata(entry));
                }
                else
                {
                    WritePart(response, entry, segments[4]);
                }
            }
            else
            {
                response.StatusCode = 404;
            }
        }
        catch (Exception e) when (e is FormatException or ArgumentException)
        {
            response.StatusCode = 400;
        }
        finally
        {
            response.Close();
        }
    }

    private void WritePart(HttpListenerResponse response, Entry entry, string part)
    {
        byte[]? body;
        if (part == "download")
        {
            body = File.ReadAllBytes(entry.File);
            _downloads.AddOrUpdate(entry.Manifest.PackageId.ToNormalizedLowerString(), 1, (_, n) => n + 1);
        }
        else
        {
            using var file = OpenRead(entry.File);
            using var package = Package.Open(file);
            using var stream = part switch { "icon" => package.GetIcon(), "readme" => package.GetReadme(), _ => null };
            body = stream is null ? null : ((MemoryStream)stream).ToArray();
        }

        if (body is null)
        {
            response.StatusCode = 404;
            return;
        }

        response.ContentType = part == "readme" ? "text/plain; charset=utf-8" : "application/octet-stream";
        response.OutputStream.Write(body, 0, body.Length);
    }

    /// <summary>
    /// Terms are separated by spaces. "packageid:x" terms pick packages by exact id (any of them);
    /// every other term must occur in the id, description, tags or authors.
    /// </summary>
    private IEnumerable<Dictionary<string, object?>> Search(List<Entry> packages, string q, int skip, int take, bool prerelease)
    {
        string[] terms = q.Split([' '], StringSplitOptions.RemoveEmptyEntries);
        var ids = terms.Where(t => t.StartsWith("packageid:", StringComparison.OrdinalIgnoreCase)).Select(t => t.Substring("packageid:".Length)).ToList();
        var words = terms.Where(t => !t.StartsWith("packageid:", StringComparison.OrdinalIgnoreCase)).ToList();
        return packages
            .Where(p => prerelease || !p.Manifest.Version.IsPrerelease)
            .Where(p => ids.Count == 0 || ids.Any(id => IdMatches(p, id)))
            .Where(p => words.All(w => Contains(p.Manifest, w)))
            .GroupBy(p => p.Manifest.PackageId)
            .Select(g => g.OrderByDescending(p => p.Manifest.Version).First())
            .OrderBy(p => p.Manifest.PackageId.ToNormalizedLowerString(), StringComparer.Ordinal)
            .Skip(skip).Take(take)
            .Select(Metadata)
            .ToList();
    }

    private static bool Contains(PackageManifest m, string word)
        => new[] { m.PackageId.ToString(), m.Description }.Concat(m.Tags).Concat(m.Authors)
            .Any(s => s.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);

    private static bool IdMatches(Entry entry, string id) => entry.Manifest.PackageId.ToString().Equals(id, StringComparison.OrdinalIgnoreCase);

    private Dictionary<string, object?> Metadata(Entry entry)
    {
        var m = entry.Manifest;
        return new()
        {
            ["packageId"] = m.PackageId.ToString(),
            ["version"] = m.Version.ToNormalizedString(),
            ["description"] = m.Description,
            ["authors"] = m.Authors,
            ["owners"] = Array.Empty<string>(), // the stand-in has no registry accounts
            ["tags"] = m.Tags,
            ["releaseNotes"] = m.ReleaseNotes,
            ["projectUrl"] = m.ProjectUrl?.ToString(),
            ["repositoryUrl"] = m.RepositoryUrl?.ToString(),
            ["downloads"] = _downloads.TryGetValue(m.PackageId.ToNormalizedLowerString(), out long n) ? n : 0L,
            ["published"] = new DateTimeOffset(entry.Published),
        };
    }

    private static void WriteJson(HttpListenerResponse response, object value)
    {
        byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value));
        response.ContentType = "application/json; charset=utf-8";
        response.OutputStream.Write(body, 0, body.Length);
    }
}
