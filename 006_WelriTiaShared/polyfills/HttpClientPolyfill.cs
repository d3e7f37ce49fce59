// Polyfill: HttpClient.DefaultProxy (.NET Core 3.0), which net48 lacks (not in the Polyfill package):
// net48's default proxy for web requests is WebRequest.DefaultWebProxy.
namespace System.Net.Http;

[Microsoft.CodeAnalysis.Embedded]
internal static class HttpClientPolyfill
{
    extension(HttpClient)
    {
        public static IWebProxy DefaultProxy => WebRequest.DefaultWebProxy;
    }
}
