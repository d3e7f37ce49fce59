/*
 * Sends every runtime API call through one path. A public or helper method builds an
 * HttpRequestMessage. SendAsync then renews the sign-in, resolves the relative path against the
 * connected environment's ServiceUri, adds the authorization and impersonation headers and turns
 * any non-success status into an exception. The caller finally reads JSON, bytes or the raw stream
 * from the successful response. ConnectAsync must run first, because it stores the environment
 * that SendAsync requires. The authentication settings object is the shared state: ConnectAsync
 * writes its Environment and each request reads its current token.
 */
#pragma warning disable 1591

namespace Dax.Optimizer.Client.Runtime.Api
{
    using Dax.Optimizer.Client.Core;
    using Dax.Optimizer.Client.Core.Authentication;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Serialization;
    using System.Net;
    using System.Net.Http.Headers;
    using System.Text;

    /// <summary>
    /// The runtime API client: signs each request in through the authentication factory, sends it to
    /// the connected environment's ServiceUri and turns error responses into ClientApiException.
    /// </summary>
    internal sealed partial class ApiClient : IApiClient
    {
        /// <summary>Header that carries the key of the account the caller acts for.</summary>
        internal const string ImpersonationKeyHeader = "X-Impersonation-Key";

        /// <summary>
        /// Used both to write request bodies and to read responses: camelCase property names, enums
        /// as their names, and null properties left out when writing and skipped when reading. A
        /// request whose Description is null therefore sends no description field at all.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSettings = new()
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new StringEnumConverter() },
        };

        /// <summary>
        /// Passed to the factory on every call; ConnectAsync sets its Environment and its
        /// CurrentToken supplies each request's Authorization header.
        /// </summary>
        private readonly IAuthenticationFactory _authenticationFactory;
        private readonly IAuthenticationSettings _authenticationSettings;
        private readonly HttpClient _httpClient;

        public ApiClient(IAuthenticationFactory authenticationFactory, IDaxOptimizerClientSettings clientSettings, HttpMessageHandler? httpMessageHandler)
        {
            _authenticationFactory = authenticationFactory;
            _authenticationSettings = new AuthenticationSettings(clientSettings);
            // With a supplied handler, disposeHandler false leaves that handler owned by the
            // caller, so disposing this client does not dispose it; without one, the HttpClient
            // creates and owns its default handler.
            _httpClient = httpMessageHandler == null ? new HttpClient() : new HttpClient(httpMessageHandler, disposeHandler: false);
        }

        /// <summary>
        /// When non-null, SendAsync adds this value to every later request as the
        /// X-Impersonation-Key header; null sends no such header.
        /// </summary>
        public string ImpersonationKey { get; set; }

        public async Task ConnectAsync(IDaxOptimizerEnvironment environment, CancellationToken cancellationToken)
        {
            // Set before authenticating, because both the sign-in and SendAsync's connected check
            // read the environment from the shared settings.
            _authenticationSettings.Environment = environment;
            await _authenticationFactory.AuthenticateAsync(_authenticationSettings, cancellationToken).ConfigureAwait(false);
        }

        public async Task DisconnectAsync()
        {
            // Passes the same settings to ChallengeAsync; Environment is not cleared here, so
            // SendAsync's connected check alone does not reject later calls.
            await _authenticationFactory.ChallengeAsync(_authenticationSettings).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns default(T), which is null for reference types, on 204 No Content. Otherwise it
        /// reads the whole body as a string and deserializes it. A JsonException becomes a
        /// ClientApiException carrying the status, raw body and headers. The response is disposed
        /// on return, after its body has been read.
        /// </summary>
        public async Task<T> GetResponseObject<T>(HttpRequestMessage request, string relativeUri, CancellationToken cancellationToken)
        {
            using var response = await SendAsync(request, relativeUri, cancellationToken).ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.NoContent)
            {
                return default!;
            }

            var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            try
            {
                return JsonConvert.DeserializeObject<T>(json, _jsonSettings)!;
            }
            catch (JsonException exception)
            {
                throw new ClientApiException("Could not deserialize the response body.", (int)response.StatusCode, json, GetHeaders(response), exception);
            }
        }

        /// <summary>
        /// Returns null when the service answers 202 Accepted (file still being prepared) and the
        /// caller allows it.
        /// </summary>
        public async Task<Stream> GetResponseStream(HttpRequestMessage request, string relativeUri, bool allowAsyncAccepted, CancellationToken cancellationToken)
        {
            using var response = await SendAsync(request, relativeUri, cancellationToken).ConfigureAwait(false);
            // 202 counts as a success status, so SendAsync returns it rather than throwing; this
            // is the only place it is checked.
            if (response.StatusCode == HttpStatusCode.Accepted)
            {
                if (allowAsyncAccepted)
                {
                    return null!;
                }

                throw new ClientApiException("The file is not ready yet.", (int)response.StatusCode, null, GetHeaders(response), null);
            }

            // Copies the whole body into a MemoryStream, so the returned stream stays readable
            // after the using above disposes the response.
            return new MemoryStream(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
        }

        private async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, string relativeUri, CancellationToken cancellationToken)
        {
            // Fails before any network call when ConnectAsync has not set an environment with a
            // ServiceUri.
            var serviceUri = _authenticationSettings.Environment?.ServiceUri
                ?? throw new InvalidOperationException("The client is not connected: call ConnectAsync first.");

            // Renews the token when it is missing or about to expire.
            await _authenticationFactory.AuthenticateAsync(_authenticationSettings, cancellationToken).ConfigureAwait(false);

            request.RequestUri = new Uri(serviceUri.TrimEnd('/') + relativeUri, UriKind.Absolute);
            // A null token leaves Authorization unset instead of throwing.
            request.Headers.Authorization = _authenticationSettings.CurrentToken?.AuthorizationHeader;
            if (ImpersonationKey != null)
            {
                request.Headers.Add(ImpersonationKeyHeader, ImpersonationKey);
            }

            // A success response goes back undisposed; the caller owns it and disposes it.
            var response = await _httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                return response;
            }

            // An error response is disposed here, once its body and headers have been copied into
            // the exception.
            using (response)
            {
                var body = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var headers = GetHeaders(response);
                ProblemDetails? problem = null;
                try
                {
                    problem = string.IsNullOrEmpty(body) ? null : JsonConvert.DeserializeObject<ProblemDetails>(body, _jsonSettings);
                }
                catch (JsonException)
                {
                    // Not a problem details body: reported as a plain ClientApiException below.
                }

                // Only a body with a title or a status counts as problem details. For example,
                // {"title":"Not found","status":404} throws ApiException<ProblemDetails> with the
                // message Not found. By contrast, {} or an HTML page ends as a ClientApiException
                // that has the status code in its message.
                if (problem != null && (problem.Title != null || problem.Status != null))
                {
                    throw new ApiException<ProblemDetails>(problem.Title ?? "A server side error occurred.", (int)response.StatusCode, body, headers, problem, null);
                }

                throw new ClientApiException($"The HTTP status code of the response was not expected ({(int)response.StatusCode}).", (int)response.StatusCode, body, headers, null);
            }
        }

        /// <summary>
        /// Merges response headers and content headers into one case-insensitive map; a content
        /// header with the same name as a response header overwrites it.
        /// </summary>
        private static IReadOnlyDictionary<string, IEnumerable<string>> GetHeaders(HttpResponseMessage response)
        {
            var headers = new Dictionary<string, IEnumerable<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (var header in response.Headers)
            {
                headers[header.Key] = header.Value;
            }

            if (response.Content != null)
            {
                foreach (var header in response.Content.Headers)
                {
                    headers[header.Key] = header.Value;
                }
            }

            return headers;
        }

        /// <summary>
        /// Escapes each segment before inserting it, so an id such as a/b becomes a%2Fb and stays
        /// one path segment. A null segment throws ArgumentNullException before any request is
        /// built.
        /// </summary>
        private static string Path(string format, params string[] segments)
            => string.Format(format, segments.Select(s => Uri.EscapeDataString(s ?? throw new ArgumentNullException(nameof(segments)))).ToArray<object>());

        /// <summary>
        /// Drops parameters whose value is null and formats the rest with the invariant culture.
        /// For example, maxRows 50 with a null continuationToken turns /v1/workspace into
        /// /v1/workspace?maxRows=50, and all-null values leave the path unchanged, with no question
        /// mark. Parameter names are not escaped.
        /// </summary>
        private static string Query(string path, params (string Name, object? Value)[] parameters)
        {
            var query = string.Join("&", parameters.Where(p => p.Value != null)
                .Select(p => p.Name + "=" + Uri.EscapeDataString(Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture))));
            return query.Length == 0 ? path : path + "?" + query;
        }

        private async Task<T> SendJsonAsync<T>(HttpMethod method, string path, object? body, CancellationToken cancellationToken)
        {
            using var request = CreateJsonRequest(method, body);
            return await GetResponseObject<T>(request, path, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// For calls whose answer carries nothing to read: SendAsync checks the status, and the
        /// response is then disposed unread.
        /// </summary>
        private async Task SendJsonAsync(HttpMethod method, string path, object? body, CancellationToken cancellationToken)
        {
            using var request = CreateJsonRequest(method, body);
            using var response = await SendAsync(request, path, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Every request asks for JSON; only a non-null body adds UTF-8 JSON content, so GET
        /// requests and bodiless DELETE requests carry no content.
        /// </summary>
        private static HttpRequestMessage CreateJsonRequest(HttpMethod method, object? body)
        {
            var request = new HttpRequestMessage { Method = method };
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body, _jsonSettings), Encoding.UTF8, "application/json");
            }

            return request;
        }

        /// <summary>
        /// The request is disposed on return, but the response is not. It is handed to FileResponse
        /// together with its content stream, so the stream stays open for the caller.
        /// </summary>
        private async Task<FileResponse> GetFileAsync(string path, CancellationToken cancellationToken)
        {
            using var request = new HttpRequestMessage { Method = HttpMethod.Get };
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/octet-stream"));
            var response = await SendAsync(request, path, cancellationToken).ConfigureAwait(false);
            var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            return new FileResponse((int)response.StatusCode, GetHeaders(response), stream, response);
        }
    }
}
