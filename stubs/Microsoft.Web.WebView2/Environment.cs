// Stand-in for Microsoft.Web.WebView2.Core's runtime environment and browser settings: the stand-in
// browser (see CoreWebView2.cs) is part of this assembly, so its "runtime" is always installed; the
// settings are kept (the text view has no developer tools, menus or status bar to switch).
using System;

namespace Microsoft.Web.WebView2.Core
{
    public static class CoreWebView2Environment
    {
        /// <summary>The version of the installed browser runtime: this stand-in's assembly version.</summary>
        public static string GetAvailableBrowserVersionString() => typeof(CoreWebView2).Assembly.GetName().Version.ToString();
    }

    public class WebView2RuntimeNotFoundException : Exception
    {
        public WebView2RuntimeNotFoundException(string message) : base(message) { }
    }

    public class CoreWebView2Settings
    {
        public bool AreDevToolsEnabled { get; set; } = true;
        public bool AreDefaultContextMenusEnabled { get; set; } = true;
        public bool IsStatusBarEnabled { get; set; } = true;
    }
}
