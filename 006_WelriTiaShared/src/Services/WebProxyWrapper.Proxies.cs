using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace WelriTia.Shared.Services
{
    internal sealed partial class WebProxyWrapper
    {
        /// <summary>
        /// Turns host patterns such as "*.contoso.com" into the regular expressions that
        /// <see cref="System.Net.WebProxy"/> expects in its bypass list: each entry is matched whole
        /// and '*' stands for any characters.
        /// </summary>
        internal static string[] GetSafeBypassList(string[] bypassList, bool includeLoopback)
        {
            var rules = bypassList
                .Where(entry => !string.IsNullOrWhiteSpace(entry))
                .Select(entry => "^" + Regex.Escape(entry.Trim()).Replace(@"\*", ".*") + "$");
            if (includeLoopback) rules = rules.Append(LoopbackProxyBypassRule);
            return rules.ToArray();
        }

        /// <summary>The system's proxy, as found when the wrapper was built.</summary>
        private sealed class HttpSystemProxy : IWebProxy
        {
            private readonly IWebProxy inner;

            public HttpSystemProxy(IWebProxy inner)
            {
                this.inner = inner;
            }

            public ICredentials Credentials
            {
                get => inner?.Credentials;
                set { if (inner != null) inner.Credentials = value; }
            }

            // With no system proxy every request goes direct.
            public Uri GetProxy(Uri destination) => inner?.GetProxy(destination) ?? destination;

            public bool IsBypassed(Uri host) => inner?.IsBypassed(host) ?? true;
        }

        /// <summary>No proxy: every request goes direct.</summary>
        private sealed class HttpNoProxy : IWebProxy
        {
            public ICredentials Credentials { get; set; }

            public Uri GetProxy(Uri destination) => destination;

            public bool IsBypassed(Uri host) => true;
        }
    }
}
