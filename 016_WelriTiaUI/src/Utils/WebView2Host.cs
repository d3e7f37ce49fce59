using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Logging;

namespace WelriTia.UI.Utils
{
    /// <summary>
    /// Creates and owns a WebView2 browser for a host control. The WebView2 browser runs in a separate
    /// msedgewebview2 process which can fail independently of WelriTia. When that browser process exits,
    /// the browser control is left dead (renders a blank panel), so this host replaces it
    /// with a fresh control and shows a message link that creates it again.
    /// </summary>
    [Localizable(false)]
    internal sealed class WebView2Host
    {
        /// <summary>
        /// Link text the message strings must use for the retry action; any other link text is
        /// opened as an external target instead.
        /// </summary>
        public const string RetryLink = "retry";

        private readonly Control parent;
        private readonly string telemetrySource;
        private readonly Func<Color> backgroundColor;
        private readonly Func<string, string> couldNotStartMessage;
        private readonly Func<CoreWebView2ProcessFailedReason, string> stoppedMessage;
        private readonly ITelemetry telemetry;

        /// <summary>
        /// The browser control is created and added to the parent right away, but it only becomes
        /// usable after Start has finished initializing it.
        /// </summary>
        public WebView2Host(Control parent, string telemetrySource, Func<Color> backgroundColor,
            Func<string, string> couldNotStartMessage, Func<CoreWebView2ProcessFailedReason, string> stoppedMessage)
        {
            this.parent = parent;
            this.telemetrySource = telemetrySource;
            this.backgroundColor = backgroundColor;
            this.couldNotStartMessage = couldNotStartMessage;
            this.stoppedMessage = stoppedMessage;
            telemetry = Program.DI<ITelemetry>();

            WebView = CreateWebView();
        }

        public WebView2 WebView { get; private set; }
        public bool IsReady { get; private set; }
        public HyperlinkLabelControl FailurePlaceholder { get; private set; }
        /// <summary>
        /// False while not ready, so callers never read the zoom of a browser that is still
        /// starting or has been replaced.
        /// </summary>
        public bool IsZoomed => IsReady && WebView.ZoomFactor != 1.0;

        public void ResetZoom()
        {
            if (IsReady)
            {
                WebView.ZoomFactor = 1.0;
            }
        }

        public event EventHandler Ready;

        /// <summary>Called after the dead browser was replaced, so its content can be reloaded.</summary>
        public event EventHandler BrowserStopped;

        /// <summary>
        /// Async void, so it returns at the first await and failures are handled inside rather than
        /// surfacing to the caller. Ready fires only after initialization succeeded and the window
        /// is still open.
        /// </summary>
        public async void Start()
        {
            IsReady = false;

            try
            {
                await WebView2Helper.InitWebView(WebView);
            }
            catch when (IsTearingDown())
            {
                // The window was closed while WebView2 was still initializing. 
                // This is a normal lifecycle event, so we just ignore it without logging a warning or sending telemetry.
                return;
            }
            catch (Exception ex)
            {
                Log.Exception(telemetrySource + ": the WebView2 browser could not be created.", ex);
                telemetry.TrackException(ex, telemetrySource + ":InitializeWebView");
                ShowFailurePlaceholder(couldNotStartMessage(ex.Message));
                return;
            }

            // Initialization can finish after the window began closing without throwing, so check
            // again before wiring events onto a browser that is going away.
            if (IsTearingDown())
            {
                return;
            }

            // Subscribed only once CoreWebView2 exists. Each replacement browser gets its own
            // subscription on its next Start.
            WebView.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
            IsReady = true;
            Ready?.Invoke(this, EventArgs.Empty);
        }

        public void Retry()
        {
            // Without a placeholder there is nothing to retry, so a second click queued before the
            // first retry ran does nothing.
            if (FailurePlaceholder is null || WebView2Helper.IsTearingDown(parent))
            {
                return;
            }

            parent.Controls.Remove(FailurePlaceholder);
            FailurePlaceholder.Dispose();
            FailurePlaceholder = null;

            // The placeholder hid the browser, and Start does not make it visible again.
            WebView.Visible = true;
            Start();
        }

        public static HyperlinkLabelControl CreateMessageLabel(string text) => new HyperlinkLabelControl
        {
            Dock = DockStyle.Fill,
            AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None,
            Text = text,
            Appearance =
            {
                TextOptions =
                {
                    HAlignment = DevExpress.Utils.HorzAlignment.Center,
                    VAlignment = DevExpress.Utils.VertAlignment.Center,
                    WordWrap = DevExpress.Utils.WordWrap.Wrap,
                },
            },
        };

        private bool IsTearingDown()
        {
            return WebView2Helper.IsTearingDown(parent) || WebView2Helper.IsTearingDown(WebView);
        }

        private WebView2 CreateWebView()
        {
            var webView = new WebView2
            {
                Dock = DockStyle.Fill,
                DefaultBackgroundColor = backgroundColor(),
            };

            // Zoom changes alter IsZoomed, so the edit commands are refreshed.
            webView.ZoomFactorChanged += (_, _) => Program.DI<IUILinker>().InvalidateEdit();
            WebViewPageFocus.Attach(webView);
            parent.Controls.Add(webView);

            return webView;
        }

        private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            // Only a browser process failure requires replacing the control. Failures of other processes,
            // such as render, GPU or utility processes, are left alone.
            if (e.ProcessFailedKind != CoreWebView2ProcessFailedKind.BrowserProcessExited)
            {
                return;
            }

            // Cleared at once so IsZoomed and ResetZoom stop touching the dead browser before the
            // deferred replacement runs.
            IsReady = false;

            telemetry.TrackEvent(telemetrySource + ":BrowserProcessExited", new Dictionary<string, string>()
            {
                ["ProcessFailedReason"] = e.Reason.ToString(),
            }, new Dictionary<string, double>()
            {
                // measurements are numeric metric values, the exit code qualifies
                ["ExitCode"] = e.ExitCode,
            });

            // ProcessFailed is a synchronous event that can fire before WebView2 had a chance to finish
            // laying out (or even initializing) this control. It dereferences internal layout state that
            // can still be null at that point, so defer replacing the control until the message pump is running.
            var deadWebView = WebView;
            // The reason is copied now rather than read from the event args later inside the
            // deferred callback.
            var reason = e.Reason;
            parent.BeginInvoke(() =>
            {
                // If the window got closed in the meantime, the browser is being disposed together with the parent.
                // Replacing it would leak a new child process nobody disposes, and attaching the failure placeholder
                // to the (soon disposed) parent would throw, crashing the application.
                if (WebView2Helper.IsTearingDown(parent) || !ReferenceEquals(WebView, deadWebView))
                {
                    return;
                }

                // The new browser is added before the dead one is removed, so the parent never
                // loses its browser child. It is not started here; Retry starts it.
                WebView = CreateWebView();
                parent.Controls.Remove(deadWebView);
                deadWebView.Dispose();

                // Raised before the placeholder is shown, so handlers can already target the new
                // WebView.
                BrowserStopped?.Invoke(this, EventArgs.Empty);
                ShowFailurePlaceholder(stoppedMessage(reason));
            });
        }

        private void ShowFailurePlaceholder(string text)
        {
            // Hide the browser and show a message panel directly over it rather than replacing its content.
            WebView.Visible = false;

            var label = CreateMessageLabel(text);
            label.HyperlinkClick += (_, e) =>
            {
                if (e.Link == RetryLink)
                {
                    // Deferred so the label is not disposed inside its own click handler.
                    parent.BeginInvoke(Retry);
                    return;
                }

                Proc.Start(e.Link);
            };

            parent.Controls.Add(label);
            label.BringToFront();
            FailurePlaceholder = label;
        }
    }
}
