using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using DaxLib.Client.Infrastructure;
using DaxLib.Client.Models;
using DaxLib.Packaging;

namespace DaxLib.Client
{
    /// <summary>
    /// An implementation of a DaxLib client.
    /// </summary>
    public class DaxLibClient : IDisposable
    {
        /// <summary>
        /// DaxLib.org API URL.
        /// </summary>
        public static readonly Uri DaxLibApiUrl = new Uri("https://api.daxlib.org");

        private readonly PackageClient _contentClient;
        private readonly QueryClient _queryClient;
        /// <summary>
        /// This instance owns the shared client, and disposing this instance ends it for both
        /// sub-clients.
        /// </summary>
        private readonly HttpClient _httpClient;
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of <see cref="DaxLibClient" />.
        /// </summary>
        /// <param name="productInformation">The product information for the <see cref="DaxLibClient" /> to include in the User-Agent.</param>
        public DaxLibClient(ProductInformation productInformation)
            : this(productInformation: productInformation, baseAddress: DaxLibApiUrl, timeout: null, handler: null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DaxLibClient" />.
        /// </summary>
        /// <param name="productInformation">The product information for the <see cref="DaxLibClient" /> to include in the User-Agent.</param>
        /// <param name="baseAddress">The base address of the server hosting the DaxLib APIs.</param>
        /// <param name="timeout">The time to wait before the request times out.</param>
        /// <param name="handler">The <see cref="HttpClientHandler" /> responsible for processing the HTTP response messages.</param>
        public DaxLibClient(ProductInformation productInformation, Uri baseAddress, TimeSpan? timeout = null, HttpClientHandler? handler = null)
        {
            // The HttpClient is created first because both sub-clients share that same instance.
            // Its settings, headers and lifetime therefore apply to every request this class
            // makes.
            _httpClient = CreateHttpClient(productInformation, baseAddress, timeout, handler);
            _contentClient = new PackageClient(_httpClient);
            _queryClient = new QueryClient(_httpClient);
        }

        /// <summary>
        /// Gets the server source that this instance connects to.
        /// </summary>
        public Uri BaseAddress => _httpClient.BaseAddress!;

        /// <summary>
        /// Gets the User-Agent header value sent by this instance of <see cref="DaxLibClient" />.
        /// </summary>
        public string UserAgent => _httpClient.DefaultRequestHeaders.UserAgent.ToString();


        /// <summary>
        /// Creates a <see cref="Stream" /> for the content of the given package name and version.
        /// </summary>
        /// <param name="packageId">The package identity.</param>
        /// <param name="packageVersion">The package version.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The task takes as a result the content <see cref="Stream" /> for a specific <see cref="PackageVersion" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="packageId" /> or <paramref name="packageVersion" /> is null.</exception>
        /// <exception cref="HttpRequestException">An error occurred during the request operation.</exception>
        /// <exception cref="TaskCanceledException">Task was canceled.</exception>
        public async Task<Stream> DownloadPackageAsync(PackageId packageId, PackageVersion packageVersion, CancellationToken cancellationToken = default)
        {
            // Because this method is async, a null argument produces a faulted task rather than an
            // exception at the call site. The check still runs before any request is sent.
            if (packageId == null)
            {
                throw new ArgumentNullException(nameof(packageId));
            }

            if (packageVersion == null)
            {
                throw new ArgumentNullException(nameof(packageVersion));
            }

            // ConfigureAwait(false) avoids resuming on the caller's synchronization context, so
            // callers that block on the task do not deadlock on that context.
            return await _contentClient.DownloadPackageAsync(packageId, packageVersion, cancellationToken)
                            .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Creates a <see cref="Stream" /> for the package icon of the given package name and version
        /// </summary>
        /// <param name="packageId">The package identity.</param>
        /// <param name="packageVersion">The package version.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The task takes as a result the package icon <see cref="Stream" /> for a specific <see cref="PackageVersion" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="packageId" /> or <paramref name="packageVersion" /> is null.</exception>
        /// <exception cref="HttpRequestException">An error occurred during the request operation.</exception>
        /// <exception cref="TaskCanceledException">Task was canceled.</exception>
        public async Task<Stream> DownloadPackageIconAsync(PackageId packageId, PackageVersion packageVersion, CancellationToken cancellationToken = default)
        {
            if (packageId == null)
            {
                throw new ArgumentNullException(nameof(packageId));
            }

            if (packageVersion == null)
            {
                throw new ArgumentNullException(nameof(packageVersion));
            }

            return await _contentClient.DownloadPackageIconAsync(packageId, packageVersion, cancellationToken)
                            .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Creates a <see cref="Stream" /> for the package README of the given package name and version.
        /// </summary>
        /// <param name="packageId">The package identity.</param>
        /// <param name="packageVersion">The package version.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The task takes as a result the package README <see cref="Stream" /> for a specific <see cref="PackageVersion" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="packageId" /> or <paramref name="packageVersion" /> is null.</exception>
        /// <exception cref="HttpRequestException">An error occurred during the request operation.</exception>
        /// <exception cref="TaskCanceledException">Task was canceled.</exception>
        public async Task<Stream> DownloadPackageReadmeAsync(PackageId packageId, PackageVersion packageVersion, CancellationToken cancellationToken = default)
        {
            if (packageId == null)
            {
                throw new ArgumentNullException(nameof(packageId));
            }

            if (packageVersion == null)
            {
                throw new ArgumentNullException(nameof(packageVersion));
            }

            return await _contentClient.DownloadPackageReadmeAsync(packageId, packageVersion, cancellationToken)
                            .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Gets <see cref="PackageMetadata" /> for a specific <see cref="PackageVersion" />.
        /// </summary>
        /// <param name="packageId">The package identity.</param>
        /// <param name="packageVersion">The package version.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The task takes as a result the <see cref="PackageMetadata" /> for a specific <see cref="PackageVersion" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="packageId" /> or <paramref name="packageVersion" /> is null.</exception>
        /// <exception cref="HttpRequestException">An error occurred during the request operation.</exception>
        /// <exception cref="TaskCanceledException">Task was canceled.</exception>
        public async Task<PackageMetadata> GetPackageMetadataAsync(PackageId packageId, PackageVersion packageVersion, CancellationToken cancellationToken = default)
        {
            if (packageId == null)
            {
                throw new ArgumentNullException(nameof(packageId));
            }

            if (packageVersion == null)
            {
                throw new ArgumentNullException(nameof(packageVersion));
            }

            return await _contentClient.GetPackageMetadataAsync(packageId, packageVersion, cancellationToken)
                            .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Gets the <see cref="PackageVersion" />s for the specified <paramref name="packageId" />.
        /// </summary>
        /// <param name="packageId">The packageId identity.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task with a list of package versions (<see cref="IReadOnlyList{T}" />).</returns>
        /// <exception cref="ArgumentNullException"><paramref name="packageId" /> is null.</exception>
        /// <exception cref="HttpRequestException">An error occurred during the request operation.</exception>
        /// <exception cref="TaskCanceledException">Task was canceled.</exception>
        public async Task<IReadOnlyList<PackageVersion>> GetPackageVersionsAsync(PackageId packageId, CancellationToken cancellationToken = default)
        {
            if (packageId == null)
            {
                throw new ArgumentNullException(nameof(packageId));
            }

            // The server returns version strings, which are parsed here. ToArray does all the
            // parsing now, so the returned list is fixed and is not re-parsed on each enumeration.
            return (await _contentClient.GetPackageVersionsAsync(packageId, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false))
                .Select(PackageVersion.Parse)
                .ToArray();
        }

        /// <summary>
        /// Searches for <see cref="PackageId" />s that match the package identity or prefix.
        /// </summary>
        /// <param name="search">The text to search for.</param>
        /// <param name="skip">The number of results to skip.</param>
        /// <param name="take">The number of results to take.</param>
        /// <param name="prerelease">Include prerelease packages in the results.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The task takes as a result the list of metadata (<see cref="PackageMetadata" />) for the matching packages</returns>
        /// <exception cref="ArgumentNullException"><paramref name="search" /> is null.</exception>
        /// <exception cref="HttpRequestException">An error occurred during the request operation.</exception>
        /// <exception cref="TaskCanceledException">Task was canceled.</exception>
        public async Task<IReadOnlyList<PackageMetadata>> SearchAsync(string search, int skip, int take, bool prerelease, CancellationToken cancellationToken = default)
        {
            // Only null is rejected. An empty string, and any values of skip and take, are passed
            // to the query unchanged.
            if (search == null)
            {
                throw new ArgumentNullException(nameof(search));
            }

            return await _queryClient.QueryPackagesAsync(search, skip, take, prerelease, cancellationToken)
                            .ConfigureAwait(false);
        }

        /// <summary>
        /// Searches for <see cref="PackageMetadata" /> from a list of <see cref="PackageId" /> and returns their <see cref="PackageMetadata" />.
        /// </summary>
        /// <param name="packages">The list of DaxLib Package identities</param>
        /// <param name="prerelease">Include prerelease packages in the results.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The task takes as a result the list of metadata (<see cref="PackageMetadata" />) for the requested packages</returns>
        /// <exception cref="ArgumentNullException"><paramref name="packages" /> is null.</exception>
        /// <exception cref="HttpRequestException">An error occurred during the request operation.</exception>
        /// <exception cref="TaskCanceledException">Task was canceled.</exception>
        public async Task<IReadOnlyList<PackageMetadata>> SearchAsync(IEnumerable<PackageId> packages, bool prerelease, CancellationToken cancellationToken = default)
        {
            // The sequence is enumerated once, by the Select and ToArray that follow.
            if (packages == null)
            {
                throw new ArgumentNullException(nameof(packages));
            }

            // Each identity becomes one "packageid:" term in its normalized lowercase form. For
            // example, two identities give "packageid:a packageid:b". Duplicates are kept as
            // separate terms.
            string[] idQueries = packages.Select(id => $"packageid:{id.ToNormalizedLowerString()}")
                .ToArray();
            // An empty identity list returns an empty result without making any request.
            if (idQueries.Length == 0)
            {
                return Array.Empty<PackageMetadata>();
            }

            // Terms are joined with single spaces into one query, so all identities are looked up
            // in a single request.
            string search = string.Join(" ", idQueries);
            int skip = 0;
            // Take equals the number of terms, so the page can hold one result per requested
            // identity. Two identities give skip 0 and take 2, and a duplicated identity counts
            // twice.
            int take = idQueries.Length;
            return await _queryClient.QueryPackagesAsync(search, skip, take, prerelease, cancellationToken)
                .ConfigureAwait(false);
        }

        private static HttpClient CreateHttpClient(ProductInformation productInformation, Uri baseAddress, TimeSpan? timeout, HttpMessageHandler? handler)
        {
            // Every constructor passes through here, so these checks also cover the one-argument
            // constructor.
            if (productInformation == null)
            {
                throw new ArgumentNullException(nameof(productInformation));
            }

            if (baseAddress == null)
            {
                throw new ArgumentNullException(nameof(baseAddress));
            }

            // Request paths are resolved against this address, so a relative base would leave them
            // with nothing to resolve against.
            if (!baseAddress.IsAbsoluteUri)
            {
                throw new ArgumentException(string.Format("The base address '{0}' must be an absolute URI.", baseAddress), nameof(baseAddress));
            }

            // A caller-supplied handler is used as it is. The gzip/deflate decompression and
            // certificate revocation checking below apply only to the default handler.
            HttpMessageHandler httpMessageHandler = handler ?? new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip,
                CheckCertificateRevocationList = true
            };
            // The client disposes the handler only when it created it. A handler passed in by the
            // caller stays the caller's to dispose, so it can be shared or reused after this
            // instance is gone.
            var client = new HttpClient(httpMessageHandler, disposeHandler: handler == null);
            // The User-Agent combines the caller's product details with a fixed product token for
            // this library. ParseAdd rejects a value that is not valid header syntax, so
            // construction fails rather than sending a malformed header.
            client.DefaultRequestHeaders.UserAgent.ParseAdd(productInformation.ToUserAgentString(new ProductHeaderValue("DaxLib.Client", "0.5.3-beta+2b5ea31bed")));
            client.BaseAddress = baseAddress;
            // A null timeout falls back to 100 seconds, which matches HttpClient's own default.
            client.Timeout = timeout ?? TimeSpan.FromSeconds(100);
            return client;
        }

        /// <summary>
        /// Releases the unmanaged resources that are used by the object and, optionally, releases the managed resources.
        /// </summary>
        /// <param name="disposing"><code>true</code> to release both managed and unmanaged resources; <code>false</code> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first one.
            if (!_disposed)
            {
                // The HttpClient is a managed object, so it is released only on the disposing path
                // and not during finalization.
                if (disposing)
                {
                    _httpClient.Dispose();
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources that are used by the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            // SuppressFinalize keeps a finalizer in a derived type from running cleanup again
            // after explicit disposal.
            GC.SuppressFinalize(this);
        }
    }
}
