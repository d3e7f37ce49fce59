// Stand-in for Microsoft.Web.WebView2.WinForms.WebView2: a WinForms control that shows the text of
// the page at Source in a read-only text box, in place of the Edge browser the real control hosts.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        private readonly TextBox page;
        private readonly float baseFontSize;
        private Uri source;
        private double zoomFactor = 1.0;
        private Task initialization;

        public WebView2()
        {
            page = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Fill,
            };
            baseFontSize = page.Font.Size;
            page.KeyDown += (_, e) => OnKeyDown(e);
            Controls.Add(page);
        }

        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;
        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<EventArgs> ZoomFactorChanged;

        /// <summary>Null until the control is initialized (EnsureCoreWebView2Async, or setting Source).</summary>
        [Browsable(false)]
        public CoreWebView2 CoreWebView2 { get; private set; }

        [Browsable(false)]
        public CoreWebView2CreationProperties CreationProperties { get; set; }

        public Color DefaultBackgroundColor
        {
            get => page.BackColor;
            // Any color that is not fully opaque falls back to the window color here, while the
            // real control shows a background with alpha 0 as transparent.
            set => page.BackColor = value.A == 255 ? value : SystemColors.Window;
        }

        public double ZoomFactor
        {
            get => zoomFactor;
            set
            {
                if (value <= 0) throw new ArgumentOutOfRangeException(nameof(value));
                if (value == zoomFactor) return;
                zoomFactor = value;
                page.Font = new Font(page.Font.FontFamily, (float)(baseFontSize * value), page.Font.Style);
                ZoomFactorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Setting it starts the control if needed and navigates there.</summary>
        public Uri Source
        {
            get => source;
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                source = value;
                if (CoreWebView2 != null)
                    CoreWebView2.Navigate(value.AbsoluteUri);
                else
                    _ = EnsureCoreWebView2Async();
            }
        }

        public Task EnsureCoreWebView2Async()
        {
            return initialization ??= Initialize();
        }

        private async Task Initialize()
        {
            await Task.Yield();
            var core = new CoreWebView2(Post);
            core.NavigationStarting += (s, e) => NavigationStarting?.Invoke(this, e);
            core.NavigationCompleted += (s, e) => NavigationCompleted?.Invoke(this, e);
            core.DocumentTextChanged += (s, e) => page.Text = core.DocumentText;
            CoreWebView2 = core;
            // Initialization here always reports success, while the real control reports a missing
            // runtime or a failed browser start through this event with IsSuccess false.
            CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs(null));
            if (source != null)
                core.Navigate(source.AbsoluteUri);
        }

        private void Post(Action action)
        {
            if (IsDisposed) return;
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }
    }
}
