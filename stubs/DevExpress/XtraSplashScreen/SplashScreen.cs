// Stands in for DevExpress: splash screens (DevExpress.XtraSplashScreen) and the wizard control (DevExpress.XtraWizard).
// The manager shows a splash form on its own UI thread and closes it; the fluent splash draws its logo,
// title, footers and an animated points indicator; the wizard steps through its pages with Back/Next/Finish.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Animation;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;

namespace DevExpress.XtraSplashScreen
{
    public enum FluentLoadingIndicatorType { Dots, Ring, PointsScale, None }
    public enum SplashFormStartPosition { Default, Manual }

    /// <summary>Base of splash forms: borderless, centred, topmost.</summary>
    public class SplashScreen : XtraForm
    {
        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            Size = new Size(640, 400);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }
        public virtual void ProcessCommand(Enum cmd, object arg) { }

        private int deviceDpi;
        /// <summary>
        /// The screen's DPI read from the form's graphics (Mono's WinForms has no Control.DeviceDpi, so
        /// splash drawing code binds to this one).
        /// </summary>
        public new int DeviceDpi
        {
            get
            {
                if (deviceDpi == 0)
                    using (var g = CreateGraphics()) deviceDpi = (int)Math.Round(g.DpiX);
                return deviceDpi;
            }
        }
    }

    public class FluentSplashScreenOptions
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string LeftFooter { get; set; }
        public string RightFooter { get; set; }
        public ImageOptions LogoImageOptions { get; } = new ImageOptions();
        public AppearanceObject AppearanceTitle { get; } = new AppearanceObject();
        public AppearanceObject AppearanceSubtitle { get; } = new AppearanceObject();
        public AppearanceObject AppearanceLeftFooter { get; } = new AppearanceObject();
        public AppearanceObject AppearanceRightFooter { get; } = new AppearanceObject();
        public FluentLoadingIndicatorType LoadingIndicatorType { get; set; } = FluentLoadingIndicatorType.Dots;
        /// <summary>
        /// Opacity is stored but never read: DrawCore clears the background with OpacityColor at
        /// full alpha, whereas DevExpress uses Opacity to make the splash background see-through.
        /// </summary>
        public int Opacity { get; set; } = 230;
        public Color OpacityColor { get; set; } = Color.FromArgb(32, 32, 32);
    }

    public class FluentSplashScreenViewInfo
    {
        public FluentSplashScreenViewInfo(FluentSplashScreen owner) { Owner = owner; }
        public FluentSplashScreen Owner { get; }
        public Rectangle Bounds { get; set; }
        public Rectangle LogoBounds { get; set; }
        public Rectangle TitleBounds { get; set; }
        public Rectangle SubtitleBounds { get; set; }
        public Rectangle LoadingIndicatorBounds { get; set; }
        public Rectangle LeftFooterBounds { get; set; }
        public Rectangle RightFooterBounds { get; set; }

        /// <summary>Default layout: logo and titles stacked in the upper half, indicator below, footers in the bottom corners.</summary>
        public virtual void Calc(Graphics g, FluentSplashScreenOptions o, Font font)
        {
            Bounds = new Rectangle(Point.Empty, Owner.ClientSize);
            var logo = o.LogoImageOptions.SvgImageSize.IsEmpty ? new Size(Bounds.Width / 2, Bounds.Height / 6) : o.LogoImageOptions.SvgImageSize;
            LogoBounds = new Rectangle((Bounds.Width - logo.Width) / 2, Bounds.Height / 5, logo.Width, logo.Height);
            TitleBounds = new Rectangle(20, LogoBounds.Bottom + 8, Bounds.Width - 40, font.Height * 2);
            SubtitleBounds = new Rectangle(20, TitleBounds.Bottom, Bounds.Width - 40, font.Height + 4);
            LoadingIndicatorBounds = new Rectangle(Bounds.Width / 2 - 60, SubtitleBounds.Bottom + 20, 120, 20);
            Size Measure(string s) => Size.Ceiling(g.MeasureString(s ?? "", font));
            var l = Measure(o.LeftFooter); var r = Measure(o.RightFooter);
            LeftFooterBounds = new Rectangle(12, Bounds.Height - l.Height - 12, l.Width, l.Height);
            RightFooterBounds = new Rectangle(Bounds.Width - r.Width - 12, Bounds.Height - r.Height - 12, r.Width, r.Height);
        }
    }

    /// <summary>A splash screen that draws its options: logo, title, subtitle, footers and the loading indicator.</summary>
    public class FluentSplashScreen : SplashScreen
    {
        private FluentPointAnimator animator = new FluentPointAnimator(5, 8, new Size(8, 8));
        private FluentSplashScreenOptions options;
        private FluentSplashScreenViewInfo viewInfo;

        public FluentSplashScreen() { }

        public FluentSplashScreenOptions Options => options ??= CreateFluentSplashScreenOptions();
        protected FluentSplashScreenViewInfo ViewInfo => viewInfo ??= CreateViewInfo();
        protected virtual FluentSplashScreenOptions CreateFluentSplashScreenOptions() => new FluentSplashScreenOptions();
        protected virtual FluentSplashScreenViewInfo CreateViewInfo() => new FluentSplashScreenViewInfo(this);

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (animator != null) { animator.Invalidate -= Repaint; animator.Invalidate += Repaint; animator.Start(); }
        }

        private void Repaint(object sender, EventArgs e) => Invalidate();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ViewInfo.Calc(e.Graphics, Options, Font);
            using var cache = new GraphicsCache(e.Graphics);
            DrawCore(cache);
        }

        protected virtual void DrawCore(GraphicsCache cache)
        {
            var g = cache.Graphics;
            var o = Options;
            g.Clear(Color.FromArgb(255, o.OpacityColor));
            if (o.LogoImageOptions.SvgImage != null) cache.DrawImage(o.LogoImageOptions.SvgImage.Render(ViewInfo.LogoBounds.Size), ViewInfo.LogoBounds);
            else if (o.LogoImageOptions.Image != null) cache.DrawImage(o.LogoImageOptions.Image, ViewInfo.LogoBounds);
            void Text(string s, AppearanceObject a, Rectangle r, Font f)
            {
                if (string.IsNullOrEmpty(s)) return;
                var color = a.ForeColor.IsEmpty ? Color.White : a.ForeColor;
                cache.DrawString(s, a.IsFontSet ? a.Font : f, color, r, new StringFormat { Alignment = StringAlignment.Center });
            }
            using (var titleFont = new Font(Font.FontFamily, Font.Size * 2))
                Text(o.Title, o.AppearanceTitle, ViewInfo.TitleBounds, titleFont);
            Text(o.Subtitle, o.AppearanceSubtitle, ViewInfo.SubtitleBounds, Font);
            Text(o.LeftFooter, o.AppearanceLeftFooter, ViewInfo.LeftFooterBounds, Font);
            Text(o.RightFooter, o.AppearanceRightFooter, ViewInfo.RightFooterBounds, Font);
            // Dots, Ring and PointsScale all draw the same animated points here, whereas
            // DevExpress draws a different indicator for each type.
            if (o.LoadingIndicatorType != FluentLoadingIndicatorType.None && animator != null)
                animator.Draw(g, ViewInfo.LoadingIndicatorBounds, Color.White);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) animator?.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Shows a splash form on a separate UI thread (so it stays live while the caller works) and closes it.</summary>
    public class SplashScreenManager : Component
    {
        private static Form form;
        private static Thread thread;
        private static readonly ManualResetEvent shown = new ManualResetEvent(false);

        public static SplashScreenManager Default { get; private set; }
        public static bool IsSplashFormVisible => form != null;
        public Form ParentForm { get; }
        public SplashScreenManager() { }
        public SplashScreenManager(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut) { ParentForm = parentForm; SplashFormType = splashFormType; }
        public Type SplashFormType { get; }

        public static void ShowForm(Type type) => ShowForm(null, type, false, false, false);
        public static void ShowForm(Form parentForm, Type type) => ShowForm(parentForm, type, false, false, false);
        /// <summary>
        /// useFadeIn and useFadeOut are ignored here, so the splash appears and closes at once,
        /// unlike DevExpress, which fades it in and out when they are set.
        /// </summary>
        public static void ShowForm(Form parentForm, Type type, bool useFadeIn, bool useFadeOut, bool throwExceptionIfAlreadyOpened)
        {
            if (form != null)
            {
                if (throwExceptionIfAlreadyOpened) throw new InvalidOperationException("A splash form is already shown.");
                return;
            }
            Default = new SplashScreenManager(parentForm, type, useFadeIn, useFadeOut);
            shown.Reset();
            // Mono's WinForms posts every await continuation to one control it makes on the thread
            // that first creates a control: that must be the caller's UI thread, not this splash
            // thread, which ends with the splash.
            _ = WindowsFormsSynchronizationContext.AutoInstall;
            thread = new Thread(() =>
            {
                var f = (Form)Activator.CreateInstance(type);
                form = f;
                f.Shown += (s, e) => shown.Set();
                Application.Run(f);
                shown.Set();
            }) { IsBackground = true, Name = "Splash screen" };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.WaitOne(10000);
        }

        public static void CloseForm() => CloseForm(false);
        public static void CloseForm(bool throwExceptionIfAlreadyClosed)
        {
            var f = form;
            if (f == null)
            {
                if (throwExceptionIfAlreadyClosed) throw new InvalidOperationException("No splash form is shown.");
                return;
            }
            form = null;
            try { if (f.IsHandleCreated) f.Invoke(new Action(f.Close)); } catch (ObjectDisposedException) { } catch (InvalidOperationException) { }
            thread?.Join(5000);
            thread = null;
            Default = null;
        }

        public void SendCommand(Enum cmd, object arg)
        {
            if (form is SplashScreen s && s.IsHandleCreated) s.BeginInvoke(new Action(() => s.ProcessCommand(cmd, arg)));
        }
    }
}

namespace DevExpress.XtraWizard
{
    public class WizardAppearanceCollection
    {
        public AppearanceObject ExteriorPageTitle { get; } = new AppearanceObject();
        public AppearanceObject PageTitle { get; } = new AppearanceObject();
        public AppearanceObject Page { get; } = new AppearanceObject();
    }

    public class BaseWizardPage : Panel
    {
        public BaseWizardPage() { Dock = DockStyle.Fill; }
        public new string Text { get; set; }
        public string DescriptionText { get; set; }
        public bool AllowNext { get; set; } = true;
        public bool AllowBack { get; set; } = true;
        public bool AllowFinish { get; set; } = true;
        public event EventHandler<WizardPageValidatingEventArgs> PageValidating;
        internal bool Validate(WizardPage direction) { var e = new WizardPageValidatingEventArgs(direction); PageValidating?.Invoke(this, e); return e.Valid; }
    }
    public class WizardPage : BaseWizardPage { }
    public class WelcomeWizardPage : BaseWizardPage { }
    public class CompletionWizardPage : BaseWizardPage { }

    public class WizardPageValidatingEventArgs : EventArgs
    {
        public WizardPageValidatingEventArgs(WizardPage direction) { Direction = direction; }
        public WizardPage Direction { get; }
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; }
    }

    public class WizardPageChangedEventArgs : EventArgs
    {
        public WizardPageChangedEventArgs(BaseWizardPage prev, BaseWizardPage page) { PrevPage = prev; Page = page; }
        public BaseWizardPage PrevPage { get; }
        public BaseWizardPage Page { get; }
    }

    /// <summary>Shows one page at a time with a title band and Back / Next / Finish / Cancel buttons.</summary>
    public class WizardControl : Control
    {
        private readonly Panel header = new Panel { Dock = DockStyle.Top, Height = 48 };
        private readonly Panel host = new Panel { Dock = DockStyle.Fill };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
        private readonly Button back = new Button { Text = "< Back" }, next = new Button { Text = "Next >" }, cancel = new Button { Text = "Cancel" };
        private BaseWizardPage selected;

        public WizardControl()
        {
            Pages = new WizardPageCollection(this);
            buttons.Controls.AddRange(new Control[] { cancel, next, back });
            Controls.Add(host); Controls.Add(header); Controls.Add(buttons);
            header.Paint += (s, e) =>
            {
                if (selected == null) return;
                var titleFont = Appearance.PageTitle.IsFontSet ? Appearance.PageTitle.Font : new Font(Font, FontStyle.Bold);
                e.Graphics.DrawString(selected.Text ?? "", titleFont, SystemBrushes.ControlText, 8, 6);
                e.Graphics.DrawString(selected.DescriptionText ?? "", Font, SystemBrushes.ControlText, 16, 8 + titleFont.Height);
            };
            back.Click += (s, e) => GoTo(-1);
            next.Click += (s, e) => { if (IsLast) Finish(); else GoTo(+1); };
            cancel.Click += (s, e) => CancelClick?.Invoke(this, new CancelEventArgs());
            Dock = DockStyle.Fill;
        }

        public WizardAppearanceCollection Appearance { get; } = new WizardAppearanceCollection();
        public WizardPageCollection Pages { get; }
        public event EventHandler<WizardPageChangedEventArgs> SelectedPageChanged;
        public event CancelEventHandler FinishClick;
        public event CancelEventHandler CancelClick;
        public event EventHandler<WizardCommandButtonClickEventArgs> NextClick;
        public event EventHandler<WizardCommandButtonClickEventArgs> PrevClick;

        private bool IsLast => selected != null && Pages.IndexOf(selected) == Pages.Count - 1;

        public BaseWizardPage SelectedPage
        {
            get => selected;
            set
            {
                if (value == selected || (value != null && !Pages.Contains(value))) return;
                var prev = selected;
                selected = value;
                host.Controls.Clear();
                if (value != null) host.Controls.Add(value);
                back.Enabled = value != null && Pages.IndexOf(value) > 0 && value.AllowBack;
                UpdateNext();
                header.Invalidate();
                SelectedPageChanged?.Invoke(this, new WizardPageChangedEventArgs(prev, value));
            }
        }

        public int SelectedPageIndex { get => selected == null ? -1 : Pages.IndexOf(selected); set => SelectedPage = value >= 0 && value < Pages.Count ? Pages[value] : null; }

        private void GoTo(int delta)
        {
            if (selected == null) return;
            var args = new WizardCommandButtonClickEventArgs(selected);
            (delta > 0 ? NextClick : PrevClick)?.Invoke(this, args);
            if (args.Handled) return;
            if (delta > 0 && !selected.Validate(null)) return;
            SelectedPageIndex = Math.Max(0, Math.Min(Pages.Count - 1, SelectedPageIndex + delta));
        }

        private void Finish()
        {
            if (!selected.Validate(null)) return;
            var e = new CancelEventArgs();
            FinishClick?.Invoke(this, e);
            if (!e.Cancel && FindForm() is Form f && f.Modal) f.DialogResult = DialogResult.OK;
        }

        /// <summary>Next reads Finish on the last page only (a page added after the first one makes it Next again).</summary>
        private void UpdateNext()
        {
            next.Text = IsLast ? "Finish" : "Next >";
            next.Enabled = selected != null && (IsLast ? selected.AllowFinish : selected.AllowNext);
        }

        internal void PagesChanged() { if (selected == null && Pages.Count > 0) SelectedPage = Pages[0]; else UpdateNext(); }
    }

    public class WizardCommandButtonClickEventArgs : EventArgs
    {
        public WizardCommandButtonClickEventArgs(BaseWizardPage page) { Page = page; }
        public BaseWizardPage Page { get; }
        public bool Handled { get; set; }
    }

    public class WizardPageCollection : Collection<BaseWizardPage>
    {
        private readonly WizardControl owner;
        internal WizardPageCollection(WizardControl owner) { this.owner = owner; }
        protected override void InsertItem(int index, BaseWizardPage item) { base.InsertItem(index, item); owner.PagesChanged(); }
        public void AddRange(BaseWizardPage[] pages) { foreach (var p in pages) Add(p); }
    }
}
