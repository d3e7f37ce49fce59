using System;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.AI.KbSearcher;

/// <summary>
/// Downloads the latest shared AI knowledge base (SQLite) from the CDN
/// into the user data directory.
/// The installed KB is left untouched.
/// </summary>
internal sealed class KbUpdateService : IKbUpdateService
{
    /// <summary>
    /// Throttles online checks to once per day, using LastCheck stored in the user copy's version
    /// file.
    /// </summary>
    private static readonly TimeSpan MinCheckInterval = TimeSpan.FromDays(1);
    private static readonly JsonSerializerOptions _jsonOptions = new() { PropertyNameCaseInsensitive = true };
    internal const int MaxSupportedSchemaVersion = 1;

    private const string VersionEndpoint = "https://cdn.kbvendor.example/files/ai/kb.sqlite.version.json";
    private const string DownloadEndpoint = "https://cdn.kbvendor.example/files/ai/kb.sqlite";
    private readonly HttpClient? _httpClient;

    public KbUpdateService()
        : this(null) { }

    internal KbUpdateService(HttpClient? httpClient)
    {
        _httpClient = httpClient;
    }

    /// <summary>
    /// Checks for a newer KB online and downloads it to <paramref name="userKbPath"/>.
    /// Skips the check entirely if the last check was less than the minimum check interval ago.
    /// </summary>
    public async Task<KbUpdateResult> CheckAndUpdateAsync(
        string userKbPath,
        string? installedKbPath,
        CancellationToken cancellationToken)
    {
        // Skip the online check if we checked recently
        var existingInfo = ReadVersionInfo(userKbPath);
        // LastCheck is written in UTC, so it is compared against UtcNow.
        if (existingInfo?.LastCheck is { } lastCheck && DateTime.UtcNow - lastCheck < MinCheckInterval)
            return KbUpdateResult.CheckSkipped;

        HttpClient? ownedClient = null;

        try
        {
            var httpClient = _httpClient;
            if (httpClient == null)
            {
                // Only a client created here is disposed in finally; an injected client belongs to
                // the caller.
                httpClient = ownedClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            }

            // Fetch the remote version info
            var json = await httpClient.GetStringAsync(VersionEndpoint, cancellationToken);
            var remoteInfo = JsonSerializer.Deserialize<KbVersionInfo>(json, _jsonOptions);
            // LastCheck is not updated here, so the next call checks again instead of waiting a
            // day.
            if (remoteInfo == null || remoteInfo.Version <= 0)
                return KbUpdateResult.Failed;

            // A remote file without schemaVersion deserializes to MaxSupportedSchemaVersion and so
            // counts as supported.
            if (remoteInfo.SchemaVersion > MaxSupportedSchemaVersion)
            {
                // Update the last-check timestamp even when we can't act on the result
                TouchLastCheck(userKbPath, existingInfo);
                return KbUpdateResult.UnsupportedSchema;
            }

            var localVersion = existingInfo?.Version ?? 0;
            var installedVersion = installedKbPath is not null
                ? ReadVersionInfo(installedKbPath)?.Version ?? 0
                : 0;

            // Already up to date if either local KB matches or exceeds the remote version.
            var highestLocal = Math.Max(localVersion, installedVersion);
            if (highestLocal >= remoteInfo.Version)
            {
                TouchLastCheck(userKbPath, existingInfo);
                return KbUpdateResult.UpToDate;
            }

            // Download the updated KB
            Directory.CreateDirectory(Path.GetDirectoryName(userKbPath)!);

            // Downloading to a temp file and then moving keeps a partial download from replacing
            // the user KB.
            var tempPath = userKbPath + ".tmp";
            // net48's streams have no DisposeAsync, so they are disposed synchronously.
            using (var stream = await httpClient.GetStreamAsync(DownloadEndpoint, cancellationToken))
            using (var fileStream = File.Create(tempPath))
            {
                await stream.CopyToAsync(fileStream, cancellationToken);
            }

            // Atomic replace
            File.Move(tempPath, userKbPath, overwrite: true);

            // Save version info with version and check timestamp
            WriteVersionInfo(userKbPath, remoteInfo.Version, lastCheck: DateTime.UtcNow);

            return KbUpdateResult.Updated;
        }
        catch (Exception) when (!cancellationToken.IsCancellationRequested)
        {
            return KbUpdateResult.Failed;
        }
        finally
        {
            ownedClient?.Dispose();
        }
    }

    internal static KbVersionInfo? ReadVersionInfo(string kbPath)
    {
        // The version file sits beside the KB, e.g. kb.sqlite.version.json.
        var infoPath = kbPath + ".version.json";
        if (!File.Exists(infoPath)) return null;
        try
        {
            return JsonSerializer.Deserialize<KbVersionInfo>(File.ReadAllText(infoPath), _jsonOptions);
        }
        catch
        {
            // A malformed or unreadable file yields null, which callers treat as version 0.
            return null;
        }
    }

    internal static int GetLocalKbVersion(string kbPath)
    {
        return ReadVersionInfo(kbPath)?.Version ?? 0;
    }

    internal static void WriteVersionInfo(string kbPath, int version, DateTime? lastCheck)
    {
        var infoPath = kbPath + ".version.json";
        Directory.CreateDirectory(Path.GetDirectoryName(infoPath)!);
        // SchemaVersion is written with its default, MaxSupportedSchemaVersion.
        var info = new KbVersionInfo { Version = version, LastCheck = lastCheck };
        File.WriteAllText(infoPath, JsonSerializer.Serialize(info, _jsonOptions));
    }

    private static void TouchLastCheck(string userKbPath, KbVersionInfo? existingInfo)
    {
        // Keeps the existing version, or 0 if none, and only refreshes the timestamp.
        WriteVersionInfo(userKbPath, existingInfo?.Version ?? 0, DateTime.UtcNow);
    }
}
