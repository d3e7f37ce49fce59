// Stand-in for Dax.Formatter.DaxFormatterClient: posts the requests as JSON to the formatting
// service whose address the DAX_FORMATTER_URL environment variable gives (the stand-in server in
// stubs/Dax.Formatter.Server), and reads back its responses.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dax.Formatter.Models;
using Newtonsoft.Json;

namespace Dax.Formatter
{
    public class DaxFormatterClient
    {
        public const string ServiceUrlVariable = "DAX_FORMATTER_URL";
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        private readonly string application;
        private readonly string version;

        public DaxFormatterClient(string application, string version)
        {
            this.application = application;
            this.version = version;
        }

        public Task<DaxFormatterResponse> FormatAsync(DaxFormatterSingleRequest request, CancellationToken cancellationToken = default)
        {
            return PostAsync<DaxFormatterResponse>("api/daxformatter/dax", request, cancellationToken);
        }

        public async Task<IReadOnlyList<DaxFormatterResponse>> FormatAsync(DaxFormatterMultipleRequest request, CancellationToken cancellationToken = default)
        {
            return await PostAsync<List<DaxFormatterResponse>>("api/daxformatter/daxmulti", request, cancellationToken).ConfigureAwait(false);
        }

        private async Task<T> PostAsync<T>(string path, DaxFormatterRequest request, CancellationToken cancellationToken)
        {
            // The library's client sends its requests to the public DAX formatting service at an
            // address it already knows, while this stub needs the DAX_FORMATTER_URL environment
            // variable and throws InvalidOperationException before any request when it is unset or
            // empty.
            var serviceUrl = Environment.GetEnvironmentVariable(ServiceUrlVariable);
            if (string.IsNullOrEmpty(serviceUrl))
                throw new InvalidOperationException($"No DAX formatting service is configured: set {ServiceUrlVariable} to its address.");

            request.CallerApp = application;
            request.CallerVersion = version;
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            using var response = await Http.PostAsync(new Uri(new Uri(serviceUrl.TrimEnd('/') + "/"), path), content, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
