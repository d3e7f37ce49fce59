/*
 * Shows a release-notes web page for the running version inside a tool view, using a WebView2
 * control when its runtime is available, otherwise a WebBrowser, and otherwise a message with a
 * link. The constructor picks the control, and InitView awaits WebView2 setup before loading; a
 * failed core initialization swaps in the WebBrowser. OpenWhatsNewPage builds the URL from the
 * skin darkness, the license type and the product version, and navigates only while pageLoaded is
 * false. Skin changes reset pageLoaded so the page reloads in the other style. Navigations away
 * from whats-new addresses are cancelled and handed to Proc.Start, and a failed WebView2
 * navigation replaces the page with the link message.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using WelriTia.Licensing.Client;
using WelriTia.Shared.Services;
using WelriTia.UI.Extensions;
using WelriTia.UI.Utils;

#endregion

namespace WelriTia.UI.Views;

public class WhatsNewView : BaseUIView, IToolView
{
    private readonly ITelemetry telemetry;
    private readonly IActivationFlow activationFlow;
    private DevExpress.XtraEditors.HyperlinkLabelControl linkLabel;
    private WebBrowser webBrowser;
    private WebView2 webView;
    /// <summary>
    /// Set once a URL has been handed to a browser control; further loads are skipped until a skin
    /// change or a WebView2 failure clears it.
    /// </summary>
    private bool pageLoaded;
    private IContainer components;

    /// <summary>
    /// IsMatch is unanchored, so a query string is accepted, and optional path segments are allowed
    /// before whats-new; for example, .../en/whats-new?style=dark passes.
    /// </summary>
    private const string WhatsNewRegEx = @"https://docs\.vendor\.example/(.+/)?whats-new";
    private const string WhatsNewBaseUrl = @"https://docs.vendor.example/whats-new";
    /// <summary>
    /// In GetWhatsNewUrl, {0} is filled with dark or light and {1} with the product version or
    /// generic.
    /// </summary>
    private const string WhatsNewUrl = @"https://docs.vendor.example/whats-new?style={0}&version={1}";

    public ToolViewType Type => ToolViewType.WhatsNew;

    public WhatsNewView()
    {
        InitializeComponent();
        this.telemetry = Program.DI<ITelemetry>();
        this.activationFlow = Program.DI<IActivationFlow>();
        CreateWebViewOrBrowser();
    }

    private void CreateWebViewOrBrowser()
    {
        if (WebView2Helper.IsWebView2RuntimeAvailable())
        {
            try
            {
                webView = new WebView2();
                webView.CreationProperties = null;
                webView.Dock = DockStyle.Fill;
                webView.DefaultBackgroundColor = System.Drawing.Color.Transparent;
                webView.TabIndex = 0;

                webView.CoreWebView2InitializationCompleted += CoreWebView2_CoreWebView2InitializationCompleted;
                webView.NavigationStarting += WebView_NavigationStarting;
                webView.NavigationCompleted += WebView_NavigationCompleted;

                // Workaround for WebView creation issue in restricted environments.
                // Use a temporary folder for user data:
                var destinationPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(destinationPath);

                // Set while still in the constructor, before InitView starts core initialization,
                // because WebView2 reads creation properties only at that point.
                webView.CreationProperties = new CoreWebView2CreationProperties() { UserDataFolder = destinationPath };

                Controls.Add(webView);
            }
            catch (Exception exc)
            {
                // Any failure while building the WebView2 control drops to the WebBrowser path
                // instead.
                telemetry.TrackException(exc, "WhatsNew:CreateWebViewOrBrowser");
                WebBrowserFallback();
            }
        }
        else
        {
            WebBrowserFallback();
        }
    }

    /// <summary>
    /// Load latest whats new layout url use when user just activate license
    /// </summary>
    private void ActivationFlow_ActivationStateChanged(object sender, EventArgs e)
    {
        // Marshals to the UI thread when needed; OpenWhatsNewPage still does nothing if a page is
        // already loaded or activation info is missing.
        this.InvokeIfRequired(() =>
        {
            OpenWhatsNewPage();
        });
    }

    private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
    {
        // Only whats-new pages stay inside the view. Any other target, such as a link clicked in
        // the page, is cancelled and passed to Proc.Start after the handler returns, through
        // BeginInvoke.
        if (Regex.IsMatch(e.Uri, WhatsNewRegEx))
            return;

        e.Cancel = true;

        BeginInvoke(new Action(() =>
            Proc.Start(e.Uri)
        ));
    }

    /// <summary>
    /// Applies the same routing rule as the WebView2 handler, for the WebBrowser fallback.
    /// </summary>
    private void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
    {
        if (Regex.IsMatch(e.Url.ToString(), WhatsNewRegEx))
            return;

        e.Cancel = true;

        BeginInvoke(new Action(() => Proc.Start(e.Url.ToString())));
    }

    [Localizable(false)]
    private string GetWhatsNewUrl()
    {
        // A null result makes OpenWhatsNewPage skip loading, so the page appears only after a
        // later call finds activation info.
        if (activationFlow?.ActivationInfo == null)
            return null;

        // Developer and Free licenses get the generic page; for example, Free on a dark skin gives
        // style=dark&version=generic, and any other type on a light skin gives the product version
        // with style=light.
        var isDevLicense = activationFlow.ActivationInfo.Type == LicenseType.Developer ||
                           activationFlow.ActivationInfo.Type == LicenseType.Free;
        string style = CurrentSkinIsDark ? "dark" : "light";
        string version =
            Application.ProductVersion;

        if (isDevLicense)
            version = "generic";

        return string.Format(WhatsNewUrl, style, version);
    }

    protected override void InitView()
    {
        base.InitView();

        // Not awaited, so InitView returns before WebView2 setup finishes, and the page opens once
        // setup completes.
        InitWebView();
    }

    private async Task InitWebView()
    {
        if (webView != null)
        {
            await WebView2Helper.InitWebView(webView);
        }

        // Also reached without a WebView2. It then navigates the WebBrowser, or does nothing if
        // neither control exists.
        OpenWhatsNewPage();
    }

    private void WebBrowserFallback()
    {
        try
        {
            webBrowser = new WebBrowser();
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.ScriptErrorsSuppressed = true;
            webBrowser.IsWebBrowserContextMenuEnabled = false;
            webBrowser.Navigating += WebBrowser_Navigating;
            webBrowser.WebBrowserShortcutsEnabled = false;

            Controls.Add(webBrowser);
        }
        catch (Exception exc)
        {
            telemetry.TrackException(exc, "WhatsNew:WebBrowserFallback");

            // when opening whats-new page throwns an exception we need to display a info message
            ShowErrorMessageFallback();
        }
    }

    private void ShowErrorMessageFallback()
    {
        // Removes any browser control so that the message label is the only content.
        Controls.Clear();

        linkLabel = new HyperlinkLabelControl();
        // The fallback link is inserted into the localized message through string.Format.
        linkLabel.Text = string.Format(Resources.Strings.WhatsNewPageLoadError, "https://link.vendor.example/whats-new");
        linkLabel.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
        linkLabel.HyperlinkClick += LinkLabel_HyperlinkClick;
        Controls.Add(linkLabel);
    }

    private void OpenWhatsNewPage()
    {
        if (pageLoaded)
            return;

        var url = GetWhatsNewUrl();
        if (string.IsNullOrEmpty(url))
            return;
        // pageLoaded is set only when a control actually received the URL, so if neither control
        // exists a later call tries again.
        this.InvokeIfRequired(() =>
        {
            if (webView != null)
            {
                webView.Source = new Uri(url);
                pageLoaded = true;
            }
            else if (webBrowser != null)
            {
                webBrowser.Navigate(url);
                pageLoaded = true;
            }
        });
    }

    private void LinkLabel_HyperlinkClick(object sender, HyperlinkClickEventArgs e)
    {
        // UseShellExecute makes the system's default handler open the link instead of treating it
        // as an executable path.
        Process.Start(new ProcessStartInfo(e.Link) { UseShellExecute = true });
    }

    internal override void RegisterView()
    {
        // Lets a license activation trigger a load while the view is registered; UnregisterView
        // detaches the same handler.
        activationFlow.ActivationStateChanged += ActivationFlow_ActivationStateChanged;
    }

    internal override void UnregisterView()
    {
        activationFlow.ActivationStateChanged -= ActivationFlow_ActivationStateChanged;
    }

    protected override void OnSkinChanged(string skinName, bool isDark)
    {
        // Clearing the guard forces a reload so that the style parameter follows the new skin.
        pageLoaded = false;
        OpenWhatsNewPage();
    }

    private void CoreWebView2_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
    {
        // On failed core creation the WebView2 control is removed and the fallback browser
        // takes its place.
        if (!e.IsSuccess)
        {
            Controls.Remove(webView);
            webView = null;
            // Cleared so that the fallback navigation in OpenWhatsNewPage below is not skipped.
            pageLoaded = false;
            WebBrowserFallback();
            OpenWhatsNewPage();
            return;
        }

        // Configuration is applied before the first navigation, which the next call starts.
        WebView2Helper.ApplyWebViewConfig(webView);

        OpenWhatsNewPage();
    }

    private void WebView_KeyDown(object sender, KeyEventArgs e)
    {
        var ignoreKeyDown =
            e.KeyCode == Keys.PageDown ||
            e.KeyCode == Keys.PageUp ||
            e.KeyCode == Keys.Up ||
            e.KeyCode == Keys.Down ||
            e.KeyCode == Keys.Right ||
            e.KeyCode == Keys.Left ||
            e.KeyCode == Keys.Home ||
            e.KeyCode == Keys.End ||
            (ModifierKeys == Keys.Control && (e.KeyCode == Keys.C || e.KeyCode == Keys.X || e.KeyCode == Keys.A));

        if (ignoreKeyDown)
            return;

        e.Handled = true;
        e.SuppressKeyPress = true;
        App.Instance.KeyPress(e.KeyData | ModifierKeys);
    }

    private void WebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
    {
        if (e.WebErrorStatus == CoreWebView2WebErrorStatus.OperationCanceled) // when user navigate out of the page
            return;

        // Only WebView2 navigations report failures here; the WebBrowser path has no completion
        // handler.
        if (!e.IsSuccess)
        {
            telemetry.TrackEvent("WhatsNew:NavigationCompleted",
                new Dictionary<string, string> { ["WebErrorStatus"] = e.WebErrorStatus.ToString() });

            // we assume the only reason of WebError is lack of internet connection so show help message
            ShowErrorMessageFallback();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        SuspendLayout();
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Name = "WhatsNewView";
        Size = new System.Drawing.Size(129, 130);
        ResumeLayout(false);
    }
}
