/*
 * Runs package searches against the registry's search route, passing the query text, skip/take
 * paging and a prerelease flag. The reply is deserialized as PackageMetadata items through
 * PackageClient's shared JSON helper.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using DaxLib.Client.Models;

namespace DaxLib.Client.Infrastructure
{
    /// <summary>
    /// Package search. The query holds free text and "packageid:&lt;id&gt;" terms, separated by spaces.
    /// </summary>
    internal sealed class QueryClient
    {
        private readonly HttpClient _httpClient;

        public QueryClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Awaited so the PackageMetadata[] converts to IReadOnlyList. A failing status throws
        /// before any parsing.
        /// </summary>
        public async Task<IReadOnlyList<PackageMetadata>> QueryPackagesAsync(string search, int skip, int take, bool prerelease, CancellationToken cancellationToken)
            => await PackageClient.GetJsonAsync<PackageMetadata[]>(_httpClient, RegistryRoutes.Search(search, skip, take, prerelease), cancellationToken).ConfigureAwait(false);
    }
}
