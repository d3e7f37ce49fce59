/*
 * Fetches one package's version list, metadata, package file, icon and readme from the registry
 * over the injected HttpClient, building each route with RegistryRoutes. JSON replies go through
 * the static GetJsonAsync, which QueryClient shares, and are read with web defaults (camelCase
 * names, case-insensitive matching). Downloads copy the whole body into a MemoryStream, so callers
 * read it after the response is disposed. A non-success status throws HttpRequestException from
 * EnsureSuccessStatusCode before anything is read.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using DaxLib.Client.Models;
using DaxLib.Packaging;

namespace DaxLib.Client.Infrastructure
{
    /// <summary>
    /// Package content and metadata: versions, metadata, package, icon and readme of one package.
    /// </summary>
    internal sealed class PackageClient
    {
        /// <summary>
        /// Static so every call, including QueryClient's, reuses one options instance and its
        /// cached serializer metadata.
        /// </summary>
        internal static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        private readonly HttpClient _httpClient;

        public PackageClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Awaited, not returned directly, because a Task&lt;string[]&gt; is not a
        /// Task&lt;IReadOnlyList&lt;string&gt;&gt;. Once awaited, the array converts to the list
        /// type.
        /// </summary>
        public async Task<IReadOnlyList<string>> GetPackageVersionsAsync(PackageId packageId, CancellationToken cancellationToken)
            => await GetJsonAsync<string[]>(RegistryRoutes.Versions(packageId), cancellationToken).ConfigureAwait(false);

        public Task<PackageMetadata> GetPackageMetadataAsync(PackageId packageId, PackageVersion packageVersion, CancellationToken cancellationToken)
            => GetJsonAsync<PackageMetadata>(RegistryRoutes.Package(packageId, packageVersion), cancellationToken);

        /// <summary>
        /// The download, icon and readme routes add a suffix to the metadata route, e.g.
        /// "v1/packages/x/1.0.0/download".
        /// </summary>
        public Task<Stream> DownloadPackageAsync(PackageId packageId, PackageVersion packageVersion, CancellationToken cancellationToken)
            => DownloadAsync(RegistryRoutes.Package(packageId, packageVersion) + "/download", cancellationToken);

        public Task<Stream> DownloadPackageIconAsync(PackageId packageId, PackageVersion packageVersion, CancellationToken cancellationToken)
            => DownloadAsync(RegistryRoutes.Package(packageId, packageVersion) + "/icon", cancellationToken);

        public Task<Stream> DownloadPackageReadmeAsync(PackageId packageId, PackageVersion packageVersion, CancellationToken cancellationToken)
            => DownloadAsync(RegistryRoutes.Package(packageId, packageVersion) + "/readme", cancellationToken);

        /// <summary>
        /// The whole body is read into memory, so the returned stream outlives the response.
        /// </summary>
        private async Task<Stream> DownloadAsync(string route, CancellationToken cancellationToken)
        {
            using var response = await _httpClient.GetAsync(route, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            var content = new MemoryStream();
            await response.Content.CopyToAsync(content).ConfigureAwait(false);
            // Rewound after the copy, which leaves the position at the end; without this the
            // caller would read zero bytes.
            content.Position = 0;
            return content;
        }

        internal static async Task<T> GetJsonAsync<T>(HttpClient httpClient, string route, CancellationToken cancellationToken)
        {
            using var response = await httpClient.GetAsync(route, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            return (await JsonSerializer.DeserializeAsync<T>(stream, JsonOptions, cancellationToken).ConfigureAwait(false))!;
        }

        /// <summary>
        /// Instance shortcut that passes this client's HttpClient to the shared static helper.
        /// </summary>
        private Task<T> GetJsonAsync<T>(string route, CancellationToken cancellationToken) => GetJsonAsync<T>(_httpClient, route, cancellationToken);
    }
}
