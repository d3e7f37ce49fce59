// Stand-in for Microsoft.Web.WebView2.Core.CoreWebView2: instead of an Edge browser process, it
// downloads the page (http, https or file) and turns its HTML into plain text, raising the
// navigation events the browser would raise.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Action<Action> post;
        private int navigation;

        /// <param name="post">Runs a callback on the thread that owns the view.</param>
        internal CoreWebView2(Action<Action> post)
        {
            this.post = post;
        }

        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<CoreWebView2ProcessFailedEventArgs> ProcessFailed;

        public string Source { get; private set; } = "about:blank";

        public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();

        /// <summary>The text of the page last loaded.</summary>
        internal string DocumentText { get; private set; } = "";

        internal event EventHandler DocumentTextChanged;

        public void Navigate(string uri)
        {
            var starting = new CoreWebView2NavigationStartingEventArgs(uri);
            NavigationStarting?.Invoke(this, starting);
            var id = ++navigation;
            if (starting.Cancel)
            {
                NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(false, CoreWebView2WebErrorStatus.OperationCanceled));
                return;
            }

            Source = uri;
            Task.Run(() => LoadAsync(uri)).ContinueWith(t => post(() =>
            {
                // A newer navigation replaced this one while it loaded.
                if (id != navigation) return;
                if (t.Status == TaskStatus.RanToCompletion)
                {
                    DocumentText = t.Result;
                    DocumentTextChanged?.Invoke(this, EventArgs.Empty);
                    NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(true, CoreWebView2WebErrorStatus.Unknown));
                }
                else
                {
                    NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(false, ErrorStatus(t.Exception?.InnerException)));
                }
            }));
        }

        private static async Task<string> LoadAsync(string uri)
        {
            var address = new Uri(uri);
            string html;
            if (address.IsFile)
                html = File.ReadAllText(address.LocalPath);
            else if (address.Scheme == "about")
                html = "";
            else
            {
                using var response = await Http.GetAsync(address).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    throw new WebException(((int)response.StatusCode) + " " + response.ReasonPhrase, WebExceptionStatus.ProtocolError);
                html = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            return ToText(html);
        }

        /// <summary>Plain text of an HTML page: scripts and styles dropped, block ends as line breaks.</summary>
        internal static string ToText(string html)
        {
            var text = Regex.Replace(html, @"<(script|style|head)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<!--.*?-->", "", RegexOptions.Singleline);
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<(br|/p|/div|/li|/h[1-6]|/tr|/title)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<li\b[^>]*>", "• ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]+>", "");
            text = WebUtility.HtmlDecode(text);
            text = Regex.Replace(text, @"[ \t]*\n[ \t]*", "\n");
            text = Regex.Replace(text, @"\n{3,}", "\n\n");
            return text.Trim().Replace("\n", Environment.NewLine);
        }

        private static CoreWebView2WebErrorStatus ErrorStatus(Exception error)
        {
            for (var e = error; e != null; e = e.InnerException)
            {
                switch (e)
                {
                    case TaskCanceledException _: return CoreWebView2WebErrorStatus.Timeout;
                    case FileNotFoundException _:
                    case DirectoryNotFoundException _: return CoreWebView2WebErrorStatus.CannotConnect;
                    case System.Net.Sockets.SocketException socket:
                        return socket.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound || socket.SocketErrorCode == System.Net.Sockets.SocketError.NoData
                            ? CoreWebView2WebErrorStatus.HostNameNotResolved
                            : CoreWebView2WebErrorStatus.CannotConnect;
                    case WebException web when web.Status == WebExceptionStatus.NameResolutionFailure: return CoreWebView2WebErrorStatus.HostNameNotResolved;
                    case WebException web when web.Status == WebExceptionStatus.ConnectFailure: return CoreWebView2WebErrorStatus.CannotConnect;
                    case WebException web when web.Status == WebExceptionStatus.Timeout: return CoreWebView2WebErrorStatus.Timeout;
                    case WebException web when web.Status == WebExceptionStatus.ConnectionClosed: return CoreWebView2WebErrorStatus.ConnectionAborted;
                    case WebException web when web.Status == WebExceptionStatus.ProtocolError: return CoreWebView2WebErrorStatus.ErrorHttpInvalidServerResponse;
                }
            }
            return CoreWebView2WebErrorStatus.Unknown;
        }
    }
}
