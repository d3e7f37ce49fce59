/*
 * Sends every licensing request through one shared HttpClient, created once, that identifies
 * itself with the assembly name and version and gives up after 30 seconds. Request<T> throws
 * HttpRequestException on a non-success status and otherwise deserializes the body with
 * Newtonsoft; the untyped Request only checks the status.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace WelriTia.Licensing.Client
{
    internal class RequestHelper
    {
        public static RequestHelper Instance { get; } = new();
        private readonly HttpClient _httpClient;

        private RequestHelper()
        {
            var assemblyName = Assembly.GetExecutingAssembly().GetName();
            _httpClient = new HttpClient();
            _httpClient.DefaultRequestHeaders.Add("User-Agent", assemblyName.Name + " " + assemblyName.Version);
            // A timeout surfaces as TaskCanceledException, which LicenseService wraps like any
            // other failure.
            _httpClient.Timeout = TimeSpan.FromSeconds(30);
        }
        public async Task<T> Request<T>(string url)
        {
            var response = await _httpClient.GetAsync(url).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            var resString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<T>(resString);
        }
        public async Task Request(string url)
        {
            var response = await _httpClient.GetAsync(url).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
        }
    }
}
