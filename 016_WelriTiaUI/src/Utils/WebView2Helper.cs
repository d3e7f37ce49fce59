using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace WelriTia.UI.Utils
{
    /// <summary>
    /// What the views hosting a WebView2 browser share: whether the browser runtime is installed,
    /// starting the browser, the settings each browser gets, and whether its window is going away.
    /// </summary>
    internal static class WebView2Helper
    {
        public static bool IsWebView2RuntimeAvailable()
        {
            try
            {
                return !string.IsNullOrEmpty(CoreWebView2Environment.GetAvailableBrowserVersionString());
            }
            catch (WebView2RuntimeNotFoundException)
            {
                return false;
            }
        }

        /// <summary>Creates the browser (with the control's CreationProperties); throws when it can't start.</summary>
        public static Task InitWebView(WebView2 webView) => webView.EnsureCoreWebView2Async();

        /// <summary>The embedded pages are the program's own: no developer tools, browser menus or status bar.</summary>
        public static void ApplyWebViewConfig(WebView2 webView)
        {
            var settings = webView.CoreWebView2.Settings;
            settings.AreDevToolsEnabled = false;
            settings.AreDefaultContextMenusEnabled = false;
            settings.IsStatusBarEnabled = false;
        }

        /// <summary>True once the control or the form holding it is being disposed.</summary>
        public static bool IsTearingDown(Control control)
        {
            if (control == null || control.IsDisposed || control.Disposing) return true;
            var form = control.FindForm();
            return form != null && (form.IsDisposed || form.Disposing);
        }
    }
}
