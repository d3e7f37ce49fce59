/*
 * Fetches a catalog of AI models over HTTPS, keeps it in memory and in a JSON cache file, and
 * answers model-list and token-limit queries for OpenAI and Anthropic only. The synchronous
 * getters only read the in-memory dictionary under _gate. The async getters first either load the
 * cache file once (EnsureCacheLoadedAsync) or make sure the catalog is fresh (EnsureCatalogAsync),
 * which starts at most one RefreshAsync at a time. RefreshAsync loads the file, downloads only
 * when the catalog is missing or stale and requests are allowed, and then stores the result with
 * its timestamp or sets a cooldown. Exceptions from reading, downloading and writing are caught,
 * so callers get empty or default results instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services.AI;

[Localizable(false)]
internal sealed class ModelCatalogService : IModelCatalogService
{
    /// <summary>
    /// DownloadAndParseAsync uses this only if it parses as an absolute https URI.
    /// </summary>
    private const string MODELCATALOG_URL = "https://api.modelcatalog.example/AiModels";

    /// <summary>
    /// Serves as HttpClient.Timeout for a client created here and as the CancellationTokenSource
    /// delay that covers both the send and the body read.
    /// </summary>
    internal static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(8);
    /// <summary>
    /// 1,048,576 bytes, checked against Content-Length and again while the body streams.
    /// </summary>
    internal const int MaxResponseBytes = 1024 * 1024;
    /// <summary>
    /// After a failed download, no new request starts until this has passed; callers already
    /// waiting on a running refresh are not affected.
    /// </summary>
    internal static readonly TimeSpan FailureCooldown = TimeSpan.FromSeconds(60);

    internal const string CacheFileName = "AiModels.json";
    internal static readonly TimeSpan CacheLifetime = TimeSpan.FromHours(24);
    /// <summary>
    /// Used by IsStale so that a fetch time up to five minutes in the future still counts as fresh.
    /// </summary>
    internal static readonly TimeSpan ClockSkewTolerance = TimeSpan.FromMinutes(5);
    internal const int CacheFormatVersion = 1;
    /// <summary>
    /// The file wraps the response body with the version and fetchedUtc fields, so it gets 4096
    /// bytes of headroom over the response limit.
    /// </summary>
    internal const int MaxCacheFileBytes = MaxResponseBytes + 4096;

    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNameCaseInsensitive = true };

    private readonly IPolicies _policies;
    private readonly HttpClient _httpClient;
    private readonly string _cacheDirectory;

    /// <summary>
    /// Null until the file load or a download succeeds, and then replaced as a whole; its lists are
    /// never changed after publishing, so readers copy the reference under the lock and iterate
    /// outside it.
    /// </summary>
    private Dictionary<AIProvider, List<CatalogModel>> _catalog;
    /// <summary>
    /// Set to true after the first load attempt even when the file is missing or unusable, and
    /// never reset.
    /// </summary>
    private bool _cacheFileRead;
    private Task _cacheLoad;
    /// <summary>
    /// The running refresh, if any; RefreshAsync clears it in its finally block.
    /// </summary>
    private Task _inFlight;

    /// <summary>
    /// Passing a null client makes each download create and dispose its own HttpClient.
    /// </summary>
    public ModelCatalogService(IPolicies policies)
        : this(policies, null, PreferencesService.TE3AppDataPath) { }

    internal ModelCatalogService(IPolicies policies, HttpClient httpClient, string cacheDirectory)
    {
        _policies = policies;
        _httpClient = httpClient;
        _cacheDirectory = cacheDirectory;
    }

    internal string CacheFilePath => Path.Combine(_cacheDirectory, CacheFileName);

    /// <summary>
    /// Only these two providers are ever projected, stored or looked up.
    /// </summary>
    private static bool SupportsCatalog(AIProvider provider) => provider is AIProvider.OpenAI or AIProvider.Anthropic;

    /// <summary>
    /// Never loads or fetches anything: it returns the ids currently in memory, defaults first as
    /// Project ordered them, as a new list on each call.
    /// </summary>
    public IReadOnlyList<string> GetModelsForProvider(AIProvider provider)
    {
        if (!SupportsCatalog(provider)) return Array.Empty<string>();

        Dictionary<AIProvider, List<CatalogModel>> catalog;
        lock (_gate) { catalog = _catalog; }
        if (catalog is not null && catalog.TryGetValue(provider, out var models) && models.Count > 0)
            return models.Select(m => m.Id).ToList();
        return Array.Empty<string>();
    }

    /// <summary>
    /// May start or join a network refresh; if cancelled, it stops waiting and returns whatever is
    /// in memory.
    /// </summary>
    public async Task<IReadOnlyList<string>> GetModelsForProviderAsync(AIProvider provider,
        CancellationToken cancellationToken = default)
    {
        if (SupportsCatalog(provider))
            await EnsureCatalogAsync(cancellationToken).ConfigureAwait(false);
        return GetModelsForProvider(provider);
    }

    /// <summary>
    /// Reads at most the cache file, once for the service's lifetime, and never the network.
    /// </summary>
    public async Task<IReadOnlyList<string>> GetCachedModelsForProviderAsync(AIProvider provider,
        CancellationToken cancellationToken = default)
    {
        if (SupportsCatalog(provider))
            await EnsureCacheLoadedAsync(cancellationToken).ConfigureAwait(false);
        return GetModelsForProvider(provider);
    }

    /// <summary>
    /// Ids match case-insensitively. A blank id, an unsupported provider, no catalog or no match
    /// all yield default, and limits the catalog omitted come back as null.
    /// </summary>
    public ModelLimits GetModelLimits(AIProvider provider, string modelId)
    {
        if (string.IsNullOrWhiteSpace(modelId) || !SupportsCatalog(provider))
            return default;

        Dictionary<AIProvider, List<CatalogModel>> catalog;
        lock (_gate) { catalog = _catalog; }

        if (catalog is null || !catalog.TryGetValue(provider, out var models))
            return default;

        foreach (var m in models)
            if (string.Equals(m.Id, modelId, StringComparison.OrdinalIgnoreCase))
                return new ModelLimits(m.ContextWindow, m.MaxOutputTokens);

        return default;
    }

    // ─── Fetch ─────────────────────────────────────────────────────────────

    private readonly object _gate = new();
    /// <summary>
    /// MinValue gives an age far beyond CacheLifetime, so a never-fetched catalog counts as stale.
    /// </summary>
    private DateTime _catalogFetchedUtc = DateTime.MinValue;
    private DateTime _cooldownUntilUtc = DateTime.MinValue;

    /// <summary>
    /// The cooldown applies only after the file has been read: on a cold start a refresh still runs
    /// so the file can load, and RefreshAsync checks CanRequest again before downloading.
    /// </summary>
    private async Task EnsureCatalogAsync(CancellationToken cancellationToken)
    {
        Task inFlight;
        lock (_gate)
        {
            if (_catalog is not null && !IsStale(_catalogFetchedUtc))
                return;
            // Another caller is already refreshing; coalesce onto its task. Bypasses the cooldown —
            // piggybacking adds no extra load on the server.
            if (_inFlight is not null)
            {
                inFlight = _inFlight;
            }
            else
            {
                // The cache file has been read and had no usable entry — don't re-hit the network while
                // backing off.
                if (_cacheFileRead && !CanRequest())
                    return;
                // Assigned under the lock so a concurrent caller finds it and waits on it instead
                // of starting a second refresh.
                inFlight = _inFlight = Task.Run(RefreshAsync);
            }
        }

        try
        {
            await inFlight.WaitAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // Cancelling a wait must not cancel the shared refresh task.
        }
    }

    // Cooldown and updates-disabled checks gate *new* requests only — reading the
    // cache file (EnsureCacheLoadedAsync) is independent.
    private bool CanRequest()
    {
        // Null policies, or DisableUpdates not set to true, leave requests allowed.
        return DateTime.UtcNow >= _cooldownUntilUtc && _policies?.DisableUpdates != true;
    }

    private static bool IsStale(DateTime fetchedUtc)
    {
        // For example, a fetch 25 hours ago is stale (over 24 h), one 10 minutes ahead is stale
        // (under -5 min), and one 3 minutes ahead is fresh.
        var age = DateTime.UtcNow - fetchedUtc;
        return age > CacheLifetime || age < -ClockSkewTolerance;
    }

    private async Task RefreshAsync()
    {
        try
        {
            // Load the file cache first. Only cold-start requests (no in-memory catalog) benefit; the
            // EnsureCatalogAsync fast path already returns when the in-memory cache is fresh.
            await EnsureCacheLoadedAsync(CancellationToken.None).ConfigureAwait(false);

            // Checked again after the file load, because the file may have supplied a fresh
            // catalog.
            lock (_gate)
            {
                if (_catalog is not null && !IsStale(_catalogFetchedUtc))
                    return;
                if (!CanRequest())
                    return;
            }

            // Runs outside the lock so readers are never blocked by the network.
            var (parsed, body) = await DownloadAndParseAsync().ConfigureAwait(false);
            // The same timestamp goes into memory and into the file, so both give the same age.
            var fetchedUtc = DateTime.UtcNow;
            lock (_gate)
            {
                // On failure the previous catalog, even a stale one, stays in place.
                if (parsed is not null)
                    (_catalog, _catalogFetchedUtc) = (parsed, fetchedUtc);
                else
                    _cooldownUntilUtc = DateTime.UtcNow + FailureCooldown;
            }

            // Only bodies that projected to a usable catalog are saved, and the file is written
            // outside the lock.
            if (parsed is not null && body is not null)
                WriteCacheFile(body, fetchedUtc);
        }
        catch (Exception)
        {
            // Best effort.
        }
        finally
        {
            // Cleared on every path, early returns included, so a later stale check can start a
            // new refresh.
            lock (_gate) { _inFlight = null; }
        }
    }

    // ─── File cache ────────────────────────────────────────────────────────

    private async Task EnsureCacheLoadedAsync(CancellationToken cancellationToken)
    {
        Task pending;
        lock (_gate)
        {
            if (_cacheFileRead) return;
            // _cacheFileRead becomes true only at the end of LoadCacheFile, so callers arriving
            // during the load share this one task.
            pending = _cacheLoad ?? (_cacheLoad = Task.Run(LoadCacheFile));
        }

        try
        {
            await pending.WaitAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
        }
    }

    private void LoadCacheFile()
    {
        CachedCatalog cached = null;
        try { cached = ReadCacheFile(); }
        catch (Exception) { /* best effort */ }

        lock (_gate)
        {
            _cacheFileRead = true;
            // File data fills only an empty catalog, so it never replaces a catalog that a
            // download stored first.
            if (cached is not null && _catalog is null)
                (_catalog, _catalogFetchedUtc) = (cached.Catalog, cached.FetchedUtc);
        }
    }

    // Malformed / oversized files are treated as a cache miss, not failures. A wrong clock is irrelevant
    // here on purpose — it only matters in EnsureCatalogAsync.
    private CachedCatalog ReadCacheFile()
    {
        try
        {
            var path = CacheFilePath;
            var info = new FileInfo(path);
            // Checked before opening and again on the stream, since the file may change in
            // between.
            if (!info.Exists || info.Length == 0 || info.Length > MaxCacheFileBytes)
                return null;

            byte[] bytes;
            // These share flags let another process rewrite or replace the file while it is being
            // read.
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                if (fs.Length > MaxCacheFileBytes)
                    return null;

                using (var ms = new MemoryStream())
                {
                    fs.CopyTo(ms);
                    bytes = ms.ToArray();
                }
            }

            using var document = JsonDocument.Parse(bytes);
            var root = document.RootElement;
            if (root.ValueKind != JsonValueKind.Object)
                return null;

            // The version must be the integer CacheFormatVersion; anything else is a cache miss.
            if (!root.TryGetProperty("version", out var version) || version.ValueKind != JsonValueKind.Number
                || !version.TryGetInt32(out var fileVersion) || fileVersion != CacheFormatVersion)
                return null;

            // The stored time is parsed as a DateTimeOffset and converted to UTC below.
            if (!root.TryGetProperty("fetchedUtc", out var fetched) || fetched.ValueKind != JsonValueKind.String
                || !fetched.TryGetDateTimeOffset(out var fetchedAt))
                return null;

            if (!root.TryGetProperty("catalog", out var catalog))
                return null;

            // Goes through the same DTO and Project as a download, so cached data gets the same
            // filtering.
            var dto = JsonSerializer.Deserialize<ModelCatalogDto>(catalog, JsonOptions);
            var projected = Project(dto);
            return projected is null ? null : new CachedCatalog(projected, fetchedAt.UtcDateTime);
        }
        catch (Exception) // JsonException, DecoderFallbackException, IOException, ArithmeticException
        {
            return null;
        }
    }

    // Atomic write, best effort. A torn file fails to parse and is ignored on read.
    private void WriteCacheFile(byte[] body, DateTime fetchedUtc)
    {
        string tempPath = null;
        try
        {
            Directory.CreateDirectory(_cacheDirectory);
            // The process id in the temp name keeps two processes writing at once from sharing a
            // temp file.
            tempPath = CacheFilePath + "." + Environment.ProcessId + ".tmp";
            using (var fs = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
            using (var writer = new Utf8JsonWriter(fs))
            {
                writer.WriteStartObject();
                writer.WriteNumber("version", CacheFormatVersion);
                // DateTime is written as an ISO 8601 string, which TryGetDateTimeOffset reads back
                // in ReadCacheFile.
                writer.WriteString("fetchedUtc", fetchedUtc);
                writer.WritePropertyName("catalog");
                // The body is inserted unchanged; it has already parsed as a catalog.
                writer.WriteRawValue(body);
                writer.WriteEndObject();
            }
            // The move replaces the whole file, so readers see either the old file or the new one.
            File.Move(tempPath, CacheFilePath, overwrite: true);
            // Cleared so the finally block does not delete a file that has already been moved.
            tempPath = null;
        }
        catch (Exception) // UnauthorizedAccessException, IOException, DirectoryNotFoundException, PathTooLongException
        {
            // Best effort.
        }
        finally
        {
            if (tempPath is not null)
            {
                try { File.Delete(tempPath); } catch { } // best-effort temp-file cleanup
            }
        }
    }

    // ─── Shared download/parse ─────────────────────────────────────────────

    private async Task<(Dictionary<AIProvider, List<CatalogModel>> catalog, byte[] body)> DownloadAndParseAsync()
    {
        // No request at all when updates are disabled — this is the only network caller
        // on this service.
        if (_policies?.DisableUpdates == true)
            return default;

        // HTTPS only.
        if (!Uri.TryCreate(MODELCATALOG_URL, UriKind.Absolute, out var uri) || uri.Scheme != Uri.UriSchemeHttps)
            return default;

        // A client is created only when none was injected, and it is disposed in the finally
        // block; an injected client is left open.
        HttpClient ownedClient = null;
        // One token covers the send and the whole body read.
        using var cts = new CancellationTokenSource(RequestTimeout);

        try
        {
            var client = _httpClient ?? (ownedClient = new HttpClient { Timeout = RequestTimeout });

            using var request = new HttpRequestMessage(HttpMethod.Get, uri);
            // ResponseHeadersRead lets the status code and Content-Length be checked before any of
            // the body is buffered.
            using var response = await client.SendAsync(request,
                HttpCompletionOption.ResponseHeadersRead, cts.Token).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode) return default;

            // Early skip on an oversized Content-Length; unknown or header-less responses fall to the read loop.
            if (response.Content.Headers.ContentLength is > MaxResponseBytes)
                return default;

            using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            // Null means the body went over the limit.
            var bytes = await ReadLimitedAsync(stream, MaxResponseBytes, cts.Token).ConfigureAwait(false);
            if (bytes is null) return default;

            var dto = JsonSerializer.Deserialize<ModelCatalogDto>(bytes, JsonOptions);
            var parsed = Project(dto);
            // The raw bytes are returned only together with a usable catalog, so the caller writes
            // the file only on success.
            return parsed is not null ? (parsed, bytes) : default;
        }
        catch (Exception) // HttpRequestException, TaskCanceledException/OperationCanceledException,
                          // JsonException, IOException, ArgumentOutOfRangeException
        {
            // Best effort.
            return default;
        }
        finally
        {
            ownedClient?.Dispose();
        }
    }

    // Returns null once the limit is exceeded so a chunked/headerless response can't run unbounded.
    private static async Task<byte[]> ReadLimitedAsync(Stream stream, int maxBytes, CancellationToken cancellationToken)
    {
        // Reads in 8 KB chunks.
        var buffer = new byte[8192];
        using var ms = new MemoryStream();
        int read;
        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
        {
            // Checked before each write: with 1,048,000 bytes held, a further 8192 would make
            // 1,056,192 > 1,048,576 and return null; exactly reaching the limit is allowed.
            if (ms.Length + read > maxBytes)
                return null;
            ms.Write(buffer, 0, read);
        }
        return ms.ToArray();
    }

    /// <summary>
    /// Returns null when nothing usable remains, which callers treat as a failed parse.
    /// </summary>
    private static Dictionary<AIProvider, List<CatalogModel>> Project(ModelCatalogDto dto)
    {
        var providers = dto?.Providers;
        if (providers is null || providers.Count == 0) return null;

        var projected = new Dictionary<AIProvider, List<CatalogModel>>();
        foreach (var p in providers)
        {
            var models = p?.Models;
            if (models is null || models.Count == 0) continue;

            // Unknown or blank names map to None and are dropped; when a provider appears twice,
            // the later entry replaces the earlier one.
            var provider = ParseProvider(p.Name);
            if (!SupportsCatalog(provider)) continue;

            var list = new List<CatalogModel>(models.Count);
            foreach (var m in models)
            {
                // Null entries, blank ids and deprecated models are skipped; ids are trimmed, and
                // duplicates are kept.
                if (m is null || string.IsNullOrWhiteSpace(m.Id) || m.Deprecated) continue;
                list.Add(new CatalogModel(m.Id.Trim(), m.Default, m.ContextWindow, m.MaxOutputTokens));
            }

            if (list.Count == 0) continue;

            // No "default" in the catalog means no pre-selection; picking is never blocked.
            projected[provider] = list.Where(m => m.IsDefault).Concat(list.Where(m => !m.IsDefault)).ToList();
        }

        // A null result keeps an empty catalog from being stored.
        return projected.Count > 0 ? projected : null;
    }

    /// <summary>
    /// Compares the trimmed name case-insensitively with the enum names, so " openai " gives
    /// AIProvider.OpenAI, and anything that matches no name gives None.
    /// </summary>
    private static AIProvider ParseProvider(string name)
    {
        if (string.IsNullOrWhiteSpace(name)) return AIProvider.None;
        foreach (AIProvider v in Enum.GetValues<AIProvider>())
            if (string.Equals(v.ToString(), name.Trim(), StringComparison.OrdinalIgnoreCase))
                return v;
        return AIProvider.None;
    }

    private sealed record CatalogModel(string Id, bool IsDefault, int? ContextWindow, int? MaxOutputTokens);
    /// <summary>
    /// Pairs a catalog read from the file with the fetch time stored in that file.
    /// </summary>
    private sealed record CachedCatalog(Dictionary<AIProvider, List<CatalogModel>> Catalog, DateTime FetchedUtc);
}
